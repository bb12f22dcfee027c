/*
 * Specialises the canvas for an equipment screen. Widget searches addressed to FindInCav are
 * parsed from an underscore-separated name and sent to dedicated Lua search functions, and every
 * other search goes to the base command. Awake repeats the base setup but skips the pop animation
 * lookup and the initial show.
 */
using System;
using UnityEngine;
using DG.Tweening;
using iLua;

public class LuaUIEquipCav:LuaUICanvas
{
    public LuaUIEquipCav()
    {

    }

    public override void FindWidget(string panelName, string widgetName)
    {
        if (panelName == "FindInCav")
        {
            // Splitting selectEquip_1024 gives instance id 1024, and selectSplit_3 gives slot 3;
            // int.Parse throws when the second part is missing or not numeric, and unknown
            // prefixes do nothing.
            string[] strs = widgetName.Split('_');
            switch (strs[0])
            {
                case "selectEquip":
                    {
                        int equipInstId = int.Parse(strs[1]);
                        // The instance id is mapped to an equipment id before Lua is asked for the
                        // first matching widget.
                        string equipId = EquipInfoController.Instance.GetEquipInstById(equipInstId);
                        LuaUnityInteraction.func("SearchFirstEquipWidget", this, new object[] { equipId });
                        break;
                    }
                case "selectSplit":
                    {
                        int slot = int.Parse(strs[1]);
                        LuaUnityInteraction.func("SearchFirstEquipSpitWidget", this, new object[] { slot });
                        break;
                    }
            }
        }
        else
        {
            base.FindWidget(panelName, widgetName);
        }
    }
    //↓↓↓要由此初始化, 不继承base.awake();
    public override void Awake()
    {
        Initialize();
        //↓↓↓这两句是收集Lua中相关的控件信息↓↓↓
        this.collectArgs<LuaUIPanel>('p', this.name);
        if (haveLuaFile)
        {
            //↓↓↓下边这句是（在C#中调用Lua的OnCreate方法）↑↑↑
            LuaUnityInteraction.func("OnCreate", this, this);
        }
        else
        {
            Debug.LogWarning("Canvas reflect no lua asset");
        }
    }
}
