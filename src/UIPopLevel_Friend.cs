/*
 * Module listing friends who can be asked for level-star help. Initialize runs once, binding the
 * back and request buttons and the language texts. OnImplent rebuilds one row per requestable
 * friend, ticks every visible row and shows the helped count against the region limit.
 * OnFriendRequest collects the ids of the ticked visible rows and sends them with the region id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopLevel_Friend : UIScriptModule
{
    public Text tittle;
	
    public Text requestTxt;
    public Text alreadyGet;
    public GameObject template;
    public Transform parent;
    public Text requestNumTxt; //已助力的好友数量
	
    public SingleUIResponse backBtn;
    public SingleUIResponse requestBtn;

    private List<GameObject> friendGoList;
    private readonly List<UIPlayerFriendItem> friendCmpList = new List<UIPlayerFriendItem>();
    public ToggleGroup friendToggleGrp;

    public GameObject noFriendGo;

    protected override void Initialize(UIScriptBase script)
    {
		// mInit stops the button events from being bound a second time when Initialize runs again.
		if (mInit) {
			return;
		}
        mInit = true;
        friendGoList = new List<GameObject>();

        backBtn.AddEvent(() => {
			script.OnModuleToggle(0,false);
		});
        requestBtn.AddEvent(OnFriendRequest);

        //lenSet
        tittle.text = GetLangConstant(LanguageConstantType.tip_star_request);
        alreadyGet.text = GetLangConstant(LanguageConstantType.tip_already_get);
        requestTxt.text = GetLangConstant(LanguageConstantType.tip_send_request);
        base.Awake();
    }
    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);
        LevelInfoController levelCtr = LevelInfoController.Instance;
        LinkedList<FriendBriefInfo> friendList = levelCtr.GetRequestFriendList();
        // Row objects are built from template under parent to match the friend count, and the
        // component list is then synced from those objects.
        uGUIPlayTool.SyncDynamicScrList(friendGoList, template, parent, friendList.Count);
        uGUIPlayTool.SyncComponentList(friendGoList, friendCmpList);

        IEnumerator<UIPlayerFriendItem> itor = friendCmpList.GetEnumerator();
        noFriendGo.SetActive(friendList.Count == 0);
        // Every visible row starts ticked, so pressing request without changes asks all listed
        // friends.
        while (itor.MoveNext())
        {
            if (itor.Current.Visible)
            {
                itor.Current.tg.isOn = true;
            }
        }
        int i = 0;
        // friendCmpList is indexed alongside the linked list, so it needs at least
        // friendList.Count entries after the sync.
        foreach (FriendBriefInfo friendFBInfo in friendList)
        {
            friendCmpList[i].SetContent(friendFBInfo);
            i++;
        }
        int helpLimitNum = levelCtr.curChapter.regionData.regionFriendStar;
        // Shown as helped/limit, for example 2/5.
        requestNumTxt.text = string.Format("{0}/{1}", levelCtr.PlayerHelpedNum, helpLimitNum);

    }


    void OnFriendRequest()
    {
        List<string> idArr = new List<string>();
        IEnumerator<UIPlayerFriendItem> itor = friendCmpList.GetEnumerator();
        while (itor.MoveNext())
        {
            if (itor.Current.Visible && itor.Current.tg.isOn)
            {
                idArr.Add(itor.Current.playerId);
            }
        }
        // When nothing is ticked, no message is sent and a select-friend tip appears instead.
        if (idArr.Count > 0)
        {
            Message_Level.SendLevelStarFriendRequestMessage(LevelInfoController.Instance.curChapter.regionData.regionId, idArr);
			GameManager.DynamicWin.ShowTips(GetLangConstant(LanguageConstantType.tip_unlock_request), 2f);	
        }
        else
        {
            GameManager.DynamicWin.ShowTips(GetLangConstant(LanguageConstantType.tip_select_friend), 2f);
        }
    }
}
