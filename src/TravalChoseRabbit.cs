/*
 * Panel for picking up to MaxCount rabbits for a trip, either the player's own or friends'. Init
 * builds one TravalChoseItem per info and gives each item CheckCanAdd as its limit check.
 * Confirming copies every item's pending state into Info.CurState and hands the On ones to the
 * callback. Closing through the background or the back button keeps the old CurState and calls
 * OnOffAction(true) instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TravalChoseRabbit : MonoBehaviour
{
    public int MaxCount = 2;
    [HideInInspector]
    public bool Inited;
    public GameObject Prefab;
    public SingleUIResponse OkBtn;
    public UnityEngine.Events.UnityAction<bool> OnOffAction; //为true时是显示主界面
    public Button Black;
    public GameObject NoFriendTip;
    public Material grayMat;

    private bool itsMe;
    List<TravalChoseItem> _Items = new List<TravalChoseItem>();
    TravalRabbitSlot slot;

    Action<List<TravalFrdInfo>, bool> ChoseFinishAction;

    void Awake()
    {
        if (!grayMat)
        {
            // Falls back to loading the grayscale material from Resources when none is assigned in
            // the Inspector.
            grayMat = Resources.Load("iShader/UIGrayScale") as Material;
        }
        OkBtn.AddEvent(ChoseFinish);

        Black.AddEvent(ClosePanel);
    }

    void OnEnable()
    {
        // While the panel is active the device back button closes it; OnDisable restores the
        // default handler.
        LuaCmdSender.SendLuaCommander(LuaCmdType.SetBackBtnCallback, new UnityEngine.Events.UnityAction(ClosePanel));
    }

    void OnDisable()
    {
        LuaCmdSender.SendLuaCommander(LuaCmdType.SetBackBtnDefault);
    }

    //参数用黑箱的方式传进来，使得界面中不能发现model相关类
    //模型和界面理论上要金量解藕，以后都要尽量这样
    public void Init(List<TravalFrdInfo> list, int MaxCount, bool itsMe, System.Action<List<TravalFrdInfo>, bool> action, UnityAction<bool> OnAct)
    {
        this.MaxCount = MaxCount;
        this.ChoseFinishAction = action;
        OnOffAction = OnAct;
        this.itsMe = itsMe;
        ShowNoFriend(list.Count);
        Create(list);
    }

    void ShowNoFriend(int num)
    {
        if (!NoFriendTip) return;
        // The empty-list tip is shown only for friends' rabbits.
        NoFriendTip.Visible(!itsMe && num <= 0);
    }

    void Create(List<TravalFrdInfo> list)
    {
        // grayMat is the extra argument that TravalChoseItem.Init expects in obj[0].
        uGUIPlayTool.SyncDynamicScrList(_Items, list, Prefab, null, true, grayMat);

        foreach (var item in _Items)
        {
            item.CheckAction = CheckCanAdd;
        }
        Inited = true;
    }

    public bool CheckCanAdd()
    {
        var count = 0;

        // Counts items already On; the clicked item is not among them, since On items deselect
        // without calling this. Example: with MaxCount 2, one item On returns true; with two On
        // the count reaches 2, the tip shows and false is returned.
        for (int i = 0; i < _Items.Count; i++)
        {
            if (_Items[i].State == TravalRabbitType.On)
            {
                count++;

                if(count >= MaxCount)
                {
                    GameManager.DynamicWin.ShowTips("达到选择上限！",2f);
                    return false;
                }
            }
        }

        return true;
    }

    List<TravalFrdInfo> CheckChose()
    {
        List<TravalFrdInfo> list = new List<TravalFrdInfo>();

        for (int i = 0; i < _Items.Count; i++)
        {
            // Written back for every item, so unselected ones lose an earlier On and reopening
            // shows the confirmed choice.
            _Items[i].Info.CurState = _Items[i].State;
            if (_Items[i].State == TravalRabbitType.On)
            {
                list.Add(_Items[i].Info);
            }
        }

        return list;
    }

    void ChoseFinish()
    {
        if (ChoseFinishAction != null)
        {
            ChoseFinishAction(CheckChose(), itsMe);
        }

        // Confirming only hides the panel and does not invoke OnOffAction.
        gameObject.SetActive(false);
    }

    private void ClosePanel()
    {
        if (OnOffAction != null)
        {
            OnOffAction(true);
        }

        this.Visible(false);
    }
}
