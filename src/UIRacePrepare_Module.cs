/*
 * Drives the pre-race screen for ladder, PvP and endless runs. The script parameter picks the
 * origin type, with null meaning PvP, and both the buff row and the item row are rebuilt from
 * RacePrepareManager for that type. Item entries call back into OnItemBought, OnItemUsage and
 * OnItemUnSelected. Purchase results arrive through the two actions registered once in Initialize;
 * these update counts and selections, rebuild the buffs and play the usage effect. Child objects
 * are reached by SendMessage with method names, so SetIcon, PlayAniEffect, Play and Close must
 * keep those names. The start button checks stamina, asks for confirmation, then sends the match
 * or level message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// 负责提供比赛前的界面，主体
/// </summary>
public class UIRacePrepare_Module : UIScriptModule
{
    //道具模版
    public GameObject templateItem;

    //buff模版
    public GameObject templateBuff;
    public SingleUIResponse matchResponse;


    public SingleUIResponse rbtExchangeResponse;

    public GameObject usageEffectGo;

    public Text matchTxt;
    public Text matchTxt1;

    public GameObject pvpGo;
    public GameObject otherGo;

    [HideInInspector]
    public RaceOriginType originType;

    UIRacePrepare_RaceItem treasureCmp;

    //道具列表
    List<GameObject> mItemList = new List<GameObject>();
    //道具列表
    List<UIRacePrepare_RaceItem> mItemCompList = new List<UIRacePrepare_RaceItem>();

    //增益列表
    List<GameObject> mBuffList = new List<GameObject>();

    protected override void Initialize(UIScriptBase script)
    {
        // The guard keeps the click handler and the two purchase actions from being registered
        // more than once.
        if (mInit)
            return;
        mInit = true;

        matchResponse.AddEvent(OnDelayMatchStart, EventTriggerType.PointerClick);
     
        RacePrepareManager.Instance.ResisterPrepareAction(RaceItemBoughtType.Treasure, OnItemTreasureBought);
        RacePrepareManager.Instance.ResisterPrepareAction(RaceItemBoughtType.Normal, OnItemNoramlBought);

        base.Initialize(script);
    }

    public override void FindWidget(string path)
    {
        // Guide paths look like raceItem_1001. Splitting on '_' gives raceItem and 1001, the id is
        // parsed, and the guide is pointed at that item's buy button. A buffItem path does
        // nothing, paths without an underscore go to the base lookup, and a non-numeric id makes
        // int.Parse throw.
        string[] sArray = path.Split(new[] { '_' });
        if (sArray.Length > 1)
        {            
            switch (sArray[0])
            {
                case "raceItem":
                    int raceItemId = int.Parse(sArray[1]);
                    foreach (UIRacePrepare_RaceItem com in mItemCompList)
                    {
                        if (com.raceItemId == raceItemId)
                        {
                            GuideEventSender.SendGuideWidgetSettleEvt(com.buyResponse.transform);
                            break;
                        }
                    }
                    break;
                case "buffItem":
                    break;
                default:
                    break;
            }
        }
        else
        {
            base.FindWidget(path);
        }
    }

    Transform GetFirstRaceItem()
    {
        foreach (UIRacePrepare_RaceItem com in mItemCompList)
        {
            if (com.raceItemId == 1001)
            {
                return com.buyResponse.transform;
            }
        }

        return null;
    }

    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);

        // A null parameter defaults to PvP; anything else must be a boxed RaceOriginType or the
        // cast throws.
        object obj = script.GetPara();
        if (obj == null)
            originType = RaceOriginType.Pvp;
        else
            originType = (RaceOriginType)obj;

        // Hides any usage banner still showing from an earlier visit before the screen is filled.
        usageEffectGo.SendMessage("Close");
        if (originType == RaceOriginType.Endless)
        {
            matchTxt.text = GetLangConstant(LanguageConstantType.btn_level_start);
            matchTxt1.text = GetLangConstant(LanguageConstantType.btn_level_start);
        }
        else
        {
            matchTxt.text = GetLangConstant(LanguageConstantType.btn_ladderstart);
            matchTxt1.text = GetLangConstant(LanguageConstantType.btn_ladderstart);
        }
        pvpGo.SetActive(originType == RaceOriginType.Pvp);
        otherGo.SetActive(originType != RaceOriginType.Pvp);

        RefreshRaceEffectPart();
        RefreshRaceItemPart();

		GuideEventSender.SendCanvasOpenEvt ( UIRootType.Endless );

        ShowButtonEffect();

        // Staggered fade-in: the first item waits 0.1, the next waits 0.1 plus ItemFadeDelta, and
        // so on. The loop stops at the first hidden entry, so later entries get no fade.
        float inx = 0.1f;
        for (int t = 0; t < mItemCompList.Count; t++)
        {            
            if (!mItemCompList[t].Visible)
                break;

            mItemCompList[t].ShowFadeInEffect(800, inx, GlobalConstant.ItemDefaultEaseType, GlobalConstant.ItemFadeDuration);
            inx += GlobalConstant.ItemFadeDelta;
        }
    }

    public override void OnUpdate(UIScriptBase script)
    {
        object obj = script.GetPara();
        if (obj == null)
            originType = RaceOriginType.Pvp;
        else
            originType = (RaceOriginType)obj;

        usageEffectGo.SendMessage("Close");
        if (originType == RaceOriginType.Endless)
            matchTxt.text = GetLangConstant(LanguageConstantType.btn_level_start);
        else
            matchTxt.text = GetLangConstant(LanguageConstantType.btn_ladderstart);

        RefreshRaceEffectPart();
        RefreshRaceItemPart();
    }

    /// <summary>
    /// 刷新增益效果那一部分
    /// </summary>
    void RefreshRaceEffectPart()
    {
        // A null result from the manager syncs the buff list to zero entries; otherwise there is
        // one buff entry per id, and each is told its id through SetIcon.
        List<int> overrideList = RacePrepareManager.Instance.GetPrepareEffectOverrideResult(originType);
        if (overrideList == null)
            mBuffList.SyncDynamicScrList(templateBuff, templateBuff.transform.parent, 0);
        else
        {
            mBuffList.SyncDynamicScrList(templateBuff, templateBuff.transform.parent, overrideList.Count);

            for (int i = 0; i < overrideList.Count; i++)
            {
                mBuffList[i].SendMessage("SetIcon", overrideList[i]);
            }
        }
    }

    void PlayNewItemEffect(int id)
    {
        // Only active buff entries get the message, and each one plays only if its own stored id
        // equals the given id.
        foreach (var over in mBuffList)
        {
            if (over.activeSelf)
                over.SendMessage("PlayAniEffect", id);
        }
    }

    UIRacePrepare_BuffItem GetBuffItem(GameObject go)
    {
        return go.GetComponent<UIRacePrepare_BuffItem>();
    }

    /// <summary>
    /// 刷新相关道具那一部份
    /// </summary>
    void RefreshRaceItemPart()
    {
        Dictionary<int, int> allItemDict = RacePrepareManager.Instance.GetPrepareTotalOwnItemDict(originType);

        //索引排序，显示的时候，保证隐藏用的道具排在前面
        List<int> indexList = new List<int>();
        // Ids are sorted ascending so every refresh lists items in the same order; for example,
        // keys 1003, 1001 and 1002 give 1001, 1002, 1003.
        foreach (var item in allItemDict)
        {
            indexList.Add(item.Key);
        }
        indexList.Sort();

        mItemList.SyncDynamicScrList(templateItem, templateItem.transform.parent, indexList.Count);
        // mItemCompList is filled from mItemList, so index t in both lists and in indexList refers
        // to the same entry.
        mItemList.SyncComponentList(mItemCompList);
        for (int t = 0; t < indexList.Count; t++)
        {
            int raceItemId = indexList[t];
            DataStartItem itemInfo = ConfigDataModel.getInstance().GetRaceItem(raceItemId);

            //设置比赛道具显示
            mItemCompList[t].SetContent(itemInfo, this);
            mItemCompList[t].RefreshItemNum(allItemDict[raceItemId]);

            // For type 2 the selection toggle is shown, then the buy button is hidden. This order
            // matters because RefreshItemSelectedState always shows the buy button again.
            if (itemInfo.startItemType == 2)
            {
                mItemCompList[t].RefreshItemSelectedState(true);
                mItemCompList[t].HideItemSelection();
            }
            else if (itemInfo.startItemType == 3)
            {
                // For type 3 there is no toggle and the count is set to 0, which hides the number.
                mItemCompList[t].RefreshItemSelectedState(false);
                mItemCompList[t].RefreshItemNum(0);
            }
            else
                mItemCompList[t].RefreshItemSelectedState(RacePrepareManager.Instance.HaveItemSelectedOption(raceItemId));
        }
    }

    public void OnItemBought(int raceItemId)
    {
        DataStartItem itemInfo = ConfigDataModel.getInstance().GetRaceItem(raceItemId);
        // The type 3 price comes from the manager for the current origin, while other items use
        // their configured price. The VIP sale call adjusts sb in place. The purchase is sent only
        // when the player holds enough of that resource; otherwise nothing happens.
        SpawnBase sb = itemInfo.startItemType == 3 ? RacePrepareManager.Instance.GetTreasurePrice((int)originType) : itemInfo.itemPrice;
        GameManager._Player.CaclVipRaceItemSale(ref sb);
        if (ResourceManager.HaveEnoughRes(sb.id, sb.para))
            Message_Rank.SendRaceItemPurchaseMessage(raceItemId, originType, null);
    }

    public void OnItemUnSelected(int raceItemId)
    {
        // The manager state changes before the buff row is rebuilt, so the rebuild already lacks
        // the unselected item.
        RacePrepareManager.Instance.OnItemUnSelectAck(raceItemId);

        RefreshRaceEffectPart();
    }

    public void OnItemUsage(int raceItemId)
    {
        // Once the manager records the use, the buff row is rebuilt, the buff entry for this id
        // animates, and the banner shows the item.
        RacePrepareManager.Instance.OnItemUsageAck(raceItemId);

        RefreshRaceEffectPart();

        PlayNewItemEffect(raceItemId);

        usageEffectGo.SendMessage("Play", raceItemId);
    }

    void OnItemTreasureBought(int newItemId)
    {
        //刷新一下所有面板可用、拥有的情况
        for (int t = 0; t < mItemCompList.Count; t++)
        {
            // Every entry gets the call, but only the one whose id matches updates its count.
            mItemCompList[t].RefreshItemNum(newItemId, RacePrepareManager.Instance.GetPrepareTotalOwnSimple(newItemId, originType));
        }

        RefreshRaceEffectPart();

        PlayNewItemEffect(newItemId);

        usageEffectGo.SendMessage("Play", newItemId);
        int originInt = (int)originType;
        // After a type 3 buy, the first entry in sorted order gets the recomputed price for the
        // current origin.
        mItemCompList[0].RefreshTreasurePrice(RacePrepareManager.Instance.GetTreasurePrice(originInt));
    }

    void OnItemNoramlBought(int raceItemId)
    {
        // Computed once before the loop; it is true when the manager has no usage selection for
        // this item yet. Turning the matching toggle on fires its onValueChanged, which calls
        // OnItemUsage; a toggle that is already on does not fire again.
        bool vis = !RacePrepareManager.Instance.HaveUsageSelection(raceItemId);
        for (int t = 0; t < mItemCompList.Count; t++)
        {
            mItemCompList[t].RefreshItemNum(raceItemId, RacePrepareManager.Instance.GetPrepareTotalOwnSimple(raceItemId,originType));
            mItemCompList[t].RefreshItemSelectedState(raceItemId, RacePrepareManager.Instance.HaveItemSelectedOption(raceItemId));
            //将新加入的道具自动选择
            if (vis)
                mItemCompList[t].AutoSelectOption(raceItemId);
        }
    }

    /// <summary>
    /// 延迟开始比赛
    /// </summary>
    void OnDelayMatchStart()
    {
        bool check = false;
        // Ladder and endless need enough stamina while PvP needs none; any other origin leaves
        // check false and nothing happens.
        switch (originType)
        {
            case RaceOriginType.Ladder:
                check = ResourceManager.HaveEnoughRes(ResType.Stamina, GlobalConstant.LADDER_STAMINA_COST);
                break;
            case RaceOriginType.Pvp:
                check = true;
                break;
            case RaceOriginType.Endless:
                check = ResourceManager.HaveEnoughRes(ResType.Stamina, GlobalConstant.ENDLESS_STAMINA_COST);
                break;
        }
        if (!check)
            return;

        // The match coroutine starts only from the callback passed to SendNitroBrokenAsk.
        Message_Core.SendNitroBrokenAsk(() => StartCoroutine(OnMacthStart()));
    }

    IEnumerator OnMacthStart()
    {
        //关闭tips界面，其他人超时会返回
        LuaCavManager.PopCavNode(UIRootType.TipMessage);

        // Non-PvP runs play the stamina effect at the start button and wait 1.8 seconds before any
        // match message is sent.
        if (originType != RaceOriginType.Pvp)
        {
            LuaCmdSender.SendLuaCommander(LuaCmdType.TriggerStaminaEffect, matchResponse.transform.position);
            yield return new WaitForSeconds(1.8f);
        }

        LuaCmdSender.SendLuaCommander(LuaCmdType.EndStaminaEffect, matchResponse.transform.position);        

        // The list is collected once here. Ladder sends it only when it is not null, PvP sends it
        // as is, and endless caches it on the player before entering the level.
        List<int> raceEffectList = RacePrepareManager.Instance.GetPrepareEffectToSrv(originType);
        switch (originType)
        {
            case RaceOriginType.Ladder:
                LuaCavManager.PushCavNode(UIRootType.Ladder, 2);

				GuideEventSender.SendEnterLadderEvt();

                if (raceEffectList == null)
                    Message_Rank.SendLadderMatchMessage();
                else
                    Message_Rank.SendLadderMatchMessage(raceEffectList);
                break;
            case RaceOriginType.Pvp:
                LuaCavManager.PushCavNode(UIRootType.Pvp, 1);

                Message_Pvp.SendPvpMatchMessage(GameManager._Player.PvpEnterCode, raceEffectList);
                break;
            case RaceOriginType.Endless:
				GuideEventSender.SendEnterEndlessEvt();

                GameManager._Player.CacheItemListForSrv(raceEffectList);
                Message_Level.SendLevelEnterMessage(999, RaceType.Endless, 0);
                break;
        }
    }

    void OnRabbitExchange()
    {

    }
}
