/*
 * Shows one race item on the pre-race screen with its icon, price, owned count, buy button and use
 * toggle. SetContent runs on every refresh: price and discount are recomputed each time, while
 * texts, images and the buy and toggle handlers are set only when the entry gets a different id
 * than it holds. The module broadcasts id-tagged refresh calls to all entries, and each entry acts
 * only when the id is its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 表示一个比赛道具的展示
/// </summary>
public class UIRacePrepare_RaceItem : UIScriptItem
{
    public Image iconImg;

    public Image iconPath;

    public Text desc;

    public Text price;

    public Image priceIcon;

    public Text itemNum;

    //点击则使用该道具
    public Toggle itemSelection;

    public SingleUIResponse buyResponse;

    public Text itemUsageTxt;

    public Text itemBoughtTxt;

    public GameObject treasureGo;
    public GameObject normalGo;

    public Text desc1;

    public Image frame;

    public GameObject saleGo;

    public Text saleText;

    [HideInInspector]
    public int raceItemId;

    void Awake()
    {
        itemUsageTxt.text = GetLangConstant(LanguageConstantType.btn_ladder_use);
    }

    public void SetContent(DataStartItem itemInfo, UIRacePrepare_Module module)
    {
        bool isTreasure = itemInfo.startItemType == 3;
        SpawnBase sb = isTreasure ? RacePrepareManager.Instance.GetTreasurePrice((int)module.originType) : itemInfo.itemPrice;
        //vip闲置折扣
        float sale = GameManager._Player.CaclVipRaceItemSale(ref sb);
        saleGo.SetActive(sale < 1);
        if (sale < 1)
        {
            saleText.text = GetLangConstant(LanguageConstantType.tip_discount, sale * 10);
        }        

        // The price icon and text are filled only for a positive resource id; otherwise both are
        // hidden when the entry is first filled.
        if (sb.id > 0)
        {
            uGUIPlayTool.LoadResPrefab(sb.id, priceIcon);
            price.text = sb.para.ToString();          
        }
        
        if (raceItemId == itemInfo.startItemId)
            return;

        raceItemId = itemInfo.startItemId;
        itemBoughtTxt.text = isTreasure ? GetLangConstant(LanguageConstantType.tip_bless) : GetLangConstant(LanguageConstantType.btn_buy);
        treasureGo.ToggleVisible(isTreasure);
        normalGo.ToggleVisible(!isTreasure);
        desc.text = GetLangConstant(itemInfo.startItemDesc);
        desc1.text = GetLangConstant(itemInfo.startItemDesc);
        priceIcon.ToggleVisible(sb.id > 0);
        price.ToggleVisible(sb.id > 0);
        uGUIPlayTool.LoadTextruePrefab(itemInfo.startItemIcon, iconImg, true);
        if (itemInfo.startItemIsHighLayer == 1)
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItemBg", iconPath, true);
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_normal", frame, true);
        }
        else
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItemBg1", iconPath, true);
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItem", frame, true);
        }

        int itemId = itemInfo.startItemId;
        buyResponse.AddArgEvent<int>(module.OnItemBought, itemId);
        // Toggle on calls OnItemUsage and toggle off calls OnItemUnSelected; itemId is copied so
        // the closure keeps this entry's id.
        itemSelection.onValueChanged.AddListener((val) =>
        {
            if (val)
                module.OnItemUsage(itemId);
            else
                module.OnItemUnSelected(itemId);
        });
    }

    public void RefreshItemSelectedState(bool vis)
    {
        itemSelection.ToggleVisible(vis);
        // Always shows the buy button again, undoing HideItemSelection, so that call must come
        // after this one.
        buyResponse.ToggleVisible(true);
        
    }

    public void AutoSelectOption(int id)
    {
        if (raceItemId == id)
            itemSelection.isOn = true;
    }

    public void HideItemSelection()
    {
        buyResponse.ToggleVisible(false);
    }

    public void RefreshItemSelectedState(int id, bool vis)
    {
        if (raceItemId == id)
            RefreshItemSelectedState(vis);
    }

    public void RefreshItemNum(int ownNum)
    {
        // Zero or negative counts hide the number, though the text is still set.
        itemNum.ToggleVisible(ownNum > 0);
        itemNum.text = ownNum.ToString();
    }

    public void RefreshItemNum(int id, int ownNum)
    {
        if (raceItemId == id)
            RefreshItemNum(ownNum);
    }

    public void RefreshTreasurePrice(SpawnBase sb)
    {
        float sale = GameManager._Player.CaclVipRaceItemSale(ref sb);
        uGUIPlayTool.LoadResPrefab(sb.id, priceIcon);
        price.text = sb.para.ToString();
    }
}
