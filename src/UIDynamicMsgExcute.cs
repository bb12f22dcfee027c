/*
 * Owns the four message modules (server error, loading spinners, info popup and top tips) and
 * forwards show and close requests to them. Showing a server error makes that module visible,
 * enables GameManager.CurrEvent, and passes this instance along so the module's button can call
 * OnServerModuleClose. Reward popups are mapped by reward type to a preview object. That object is
 * passed through GameManager.DynamicWin to the preview overload of ShowPopInfoModule, which drives
 * infoPopModule.
 */
using UnityEngine;

/// <summary>
/// UI消息【执行者】cs(页面缓存隔离)
/// </summary>
public class UIDynamicMsgExcute : UGUIBase
{
    /// <summary>
    /// 服务器错误信息
    /// </summary>
    public UIDynamicMsg_server serverModule;
    /// <summary>
    /// 加载界面
    /// </summary>
    public UIDynamicMsg_Loading loadingModule;
    /// <summary>
    /// 信息浮层cs
    /// </summary>
    public UIDynamicMsg_InfoPop infoPopModule;
    /// <summary>
    /// 顶部弹出信息
    /// </summary>
    public UIDynamicMsg_Tips tipsModule;

    public void ShowServerModule(MessageServerError serverError)
    {
        serverModule.Visible = true;
        // GameManager.CurrEvent is enabled every time an error is shown, whatever state it was
        // left in.
        GameManager.CurrEvent.enabled = true;
        serverModule.Implent(serverError, this);
    }

    /// <summary>
    /// Called from the close step that UIDynamicMsg_server appends to the error callback.
    /// </summary>
    public void OnServerModuleClose()
    {
        serverModule.Visible = false;
    }

    public void CloseLoadingModule()
    {
        loadingModule.CloseLoadingModule();
    }

    /// <summary>
    /// 显示第一层转菊花
    /// </summary>
    /// <param name="vis"></param>
    public void DisplayFirstLayer(bool vis)
    {
        loadingModule.DisplayFirstLayer(vis);
    }

    /// <summary>
    /// 显示第二层转菊花
    /// </summary>
    /// <param name="vis"></param>
    public void DisplaySecondLayer(bool vis = true)
    {
        loadingModule.DisplaySecondLayer(vis);
    }

    public void CloseInfoPopModule()
    {
        infoPopModule.Close();
    }

    /// <summary>
    /// 显示信息弹窗
    /// </summary>
    /// <param name="args">Arguments.</param>
    public void ShowPopInfoModule(MessageInfoArgBase args)
    {
        infoPopModule.Implent(args);
    }

    public void ShowPopInfoModule(MessageInfoPreviewModule args)
    {
        infoPopModule.Implent(args);
    }
    public void ShowPopInfoTextModule(MessageInfoPreviewModule args)
    {
        infoPopModule.TextShow(args);
    }

    /// <summary>
    /// Shows the pop info module.
    /// </summary>
    /// <param name="local">Local.</param>
    /// <param name="target">奖励所在位置.</param>
    public void ShowPopInfoModule(RewardLocalBase local, Transform target)
    {
        // Most reward types share the normal item preview, while Item, Avatar and Rabbit each get
        // their own preview class. Reward types not listed here show nothing.
        switch (local.type)
        {
            case BpRewardType.None:
            case BpRewardType.Gold:
            case BpRewardType.Diamond:            
            case BpRewardType.Exp:
            case BpRewardType.ActionPoint:
            case BpRewardType.Equip:
            case BpRewardType.Carrot:
            case BpRewardType.StartItem:
            case BpRewardType.EquipSplit:
            case BpRewardType.NitroCore:
            case BpRewardType.EquipStone:
            case BpRewardType.Energy:
            case BpRewardType.ExchangeTicket:
            case BpRewardType.VipShip:
            case BpRewardType.VirtualReward:
            case BpRewardType.EndlessKey:
                GameManager.DynamicWin.ShowPopInfoModule(new NomalItemInfoPreview(local, target));
                break;
            case BpRewardType.Item:
                GameManager.DynamicWin.ShowPopInfoModule(new CoreSplitInfoPreview(local, target));
                break;
            case BpRewardType.Avatar:
                GameManager.DynamicWin.ShowPopInfoModule(new RabbitAvatarInfoPreview(local, target));
                break;
            case BpRewardType.Rabbit:
                GameManager.DynamicWin.ShowPopInfoModule(new RabbitInfoPreview(local, target));
                break;
            case BpRewardType.Gift:
                // For a gift, the config is looked up by rewardId and all of its rewards are
                // previewed together. When no gift config exists, nothing is shown.
                DataGift giftData = ConfigDataModel.getInstance().GetGiftInfo(local.rewardId);
                if (giftData != null)
                {
                    GameManager.DynamicWin.ShowPopInfoModule(new GfitInfoPreview(giftData.GetRewardLocalBases(), target));
                }
                break;
        }
    }
    #region 顶部弹窗
    public void ShowTips(string content, float duration = 2f)
    {
        // The 220 is passed unchanged through tipsModule.Init to FadeTips.SetImgTips.
        float img_Difference = 220;
        tipsModule.Visible = true;
        // The fade bar object is activated as well as the module, so a bar left inactive by an
        // earlier tip is shown again.
        tipsModule._FadeTips.gameObject.SetActive(true);
        tipsModule.Init(content, img_Difference, duration);
    }
    #endregion
}
