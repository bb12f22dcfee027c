/*
 * Implicit numbering from 0, TriggerModelUnlockEffect, to 17, ShowTopBar, 18 members in all.
 */
using UnityEngine;

public enum LuaCmdType
{
    TriggerModelUnlockEffect,
    TriggerFunctionUnlockEffect,
    TriggerStaminaEffect,
    EndStaminaEffect,
    TickBgStamina,
    ToggleBackgroundViewStatus,
    ShieldBackBtn,
    SearchWidget,
    TriggerSkillEffect,

    //装备解锁
    TriggerEquipEffect,

    //回调设置
    SetBackBtnCallback,
    /// <summary>
    /// Members placed after comment lines still follow on: SetBackBtnDefault is 11.
    /// </summary>
    SetBackBtnDefault,

    //核心镜头
    TriggerCoreCamera,
    StopCoreCamera,
    //更新LobbyTsx的玩家名字
    UpdatePlayerName,
    UpdatePlayerIcon,
    HideTopBar,
    ShowTopBar,

}
