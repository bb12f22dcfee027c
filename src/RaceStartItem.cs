/*
 * One purchasable start item before an endless race. Init shows the price after the VIP adjustment
 * (the treasure price for type 3, otherwise the item's own), plus the icon, frames and owned
 * count, and may preselect the item. Clicks toggle selection or, when none are owned, buy one.
 * Selection lives in DataStartItem.isChoosen and is mirrored by _Hook. AdSendBuy buys the same way
 * and then enters a treasure level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RaceStartItem : MonoBehaviour, IItems<DataStartItem>
{
    public uGUICommonIcon _CommonIcon;

    public SingleUIResponse _IconBtn;

    public Text _ItemNumsText;

    public GameObject _Hook;

    public Image _PriceIcon;

    public Text _CostText;

    public DataStartItem Info;

    RaceOriginType raceType = RaceOriginType.Endless;//目前暂时这样定义

    /// <summary>
    /// The setter does nothing while Info is null; otherwise it updates the data flag and the hook
    /// together.
    /// </summary>
    public bool IsChoosen
    {
        get { return Info.isChoosen; }
        set
        {
            if (Info != null)
            {
                Info.isChoosen = value;
                _Hook.Visible( value);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        _IconBtn.AddEvent(OnClick, EventTriggerType.PointerClick);
    }

    public void Init(DataStartItem info, int index, params object[] objs)
    {
        Info = info;
        name = "raceItem_" + info.startItemId;

        // objs[0] must be a boxed bool; any other value makes the cast throw.
        bool firstChoose = (bool)objs[0];
        //商城道具和人民币价格物品按钮逻辑相同 只图片和数量显示不同
        bool isMoney = (info.startItemType == 3);
        SpawnBase price = isMoney ? RacePrepareManager.Instance.GetTreasurePrice((int)raceType) : info.itemPrice;
        // price is passed by ref, so the VIP sale may adjust the amount shown below.
        float saleRate = GameManager._Player.CaclVipRaceItemSale(ref price);

        // With an id of 0 or below, the price icon and cost text keep their previous content.
        if (price.id > 0)
        {
            uGUIPlayTool.LoadResPrefab((int)price.id, _PriceIcon);
            _CostText.text = price.para.ToString();
        }

        uGUIPlayTool.LoadTextruePrefab(info.startItemIcon, _CommonIcon._icon, true);

        if (info.startItemIsHighLayer == 1)
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItemBg", _CommonIcon._bg, true);
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_normal", _CommonIcon._frame, true);
        }
        else
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItemBg1", _CommonIcon._bg, true);
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItem", _CommonIcon._frame, true);
        }

        int prepareNum = RacePrepareManager.Instance.GetEndlessItemNum(info.startItemId);
        ShowNum(prepareNum);

        // Auto-selects only when firstChoose is set and at least one item is owned.
        if (firstChoose && prepareNum > 0)
        {
            IsChoosen = true;
        }
    }

    void OnClick()
    {
        int prepareNum = RacePrepareManager.Instance.GetEndlessItemNum(Info.startItemId);

        // There are three cases. A selected item is deselected. An unselected one with none owned
        // triggers a purchase. One in stock is selected and reported to the guide.
        if (IsChoosen)
        {
            IsChoosen = false;
        }
        else if (prepareNum <= 0)
        {
            SendBuy();
        }
        else
        {
            GuideEventSender.SendBuyRaceItemEvt(Info.startItemId);
            IsChoosen = true;
        }
    }

    private void SendBuy()
    {
        SpawnBase price = Info.startItemType == 3 ? RacePrepareManager.Instance.GetTreasurePrice((int)raceType) : Info.itemPrice;
        // Without enough of the price resource nothing is sent. On success BuyOk selects the item
        // and redraws the owned count.
        if (ResourceManager.HaveEnoughRes(price.id, price.para))
        {
            Message_Rank.SendRaceItemPurchaseMessage(Info.startItemId, raceType, BuyOk);
        }
    }

    public void AdSendBuy(TreasureSpaceInfo info)
    {
        SpawnBase price = Info.startItemType == 3 ? RacePrepareManager.Instance.GetTreasurePrice((int)raceType) : Info.itemPrice;
        if (ResourceManager.HaveEnoughRes(price.id, price.para))
        {
            Message_Rank.SendRaceItemPurchaseMessage(Info.startItemId, raceType, ()=>{
                AdBuyOk(info);
            });
        }
    }

    void AdBuyOk(TreasureSpaceInfo info)
    {
        StartCoroutine(EnterDelay(info));
    }

    /// <summary>
    /// Selects and counts like BuyOk, waits 1 s, then enters the treasure level given by
    /// info.tsType.
    /// </summary>
    System.Collections.IEnumerator EnterDelay(TreasureSpaceInfo info)
    {
        IsChoosen = true;
        ShowNum(RacePrepareManager.Instance.GetPrepareTotalOwnSimple(Info.startItemId, raceType));
        GuideEventSender.SendBuyRaceItemEvt(Info.startItemId);

        yield return new WaitForSeconds(1f);

        Message_Level.SendLevelEnterMessage((int)info.tsType, RaceType.Treasure, 0);
    }

    void BuyOk()
    {
        IsChoosen = true;
        ShowNum(RacePrepareManager.Instance.GetPrepareTotalOwnSimple(Info.startItemId, raceType));
        GuideEventSender.SendBuyRaceItemEvt(Info.startItemId);
    }
    /// <summary>
    /// A count of 0 or less hides both the count text and the hook, but leaves Info.isChoosen
    /// unchanged.
    /// </summary>
    private void ShowNum(int num)
    {
        if (num > 0)
        {
            _ItemNumsText.text = "x" + num;
            _ItemNumsText.gameObject.Visible( true);
        }
        else
        {
            _ItemNumsText.gameObject.Visible( false);
            _Hook.Visible( false);
        }
    }

    private void Rest()
    {
        _Hook.Visible( false);
    }
}
