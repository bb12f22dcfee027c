/*
 * Holds one ladder store entry from XML and, right after loading, prepares its unlock text and the
 * reward item it sells. initWithXml reads the attributes, and then Init resolves the condition
 * wording through ConfigDataModel and packs the item through ResourceManager.
 */
using System;
using System.Security;

public class DataLadderStore
{
    #region Properties
    public int ladderStoreId { get; set; }
    public string ladderConverItem { get; set; }
    public string unlockCondition { get; set; }
    public int ladderItemPrice { get; set; }
    public string ladderItemUiName { get; set; }
    #endregion
    public string conditionStr;
    public RewardLocalBase itemBase;
    private void Init()
    {
        if (!string.IsNullOrEmpty(unlockCondition))
        {
            var splitStr = unlockCondition.Split('_');
            // unlockCondition has the form conditionId_number. For example, "4_10" looks up word 4
            // and, since 10 > 0, formats it with 10 as {0}. A number of 0 or less leaves the raw
            // word unformatted.
            var num = int.Parse(splitStr[1]);
            conditionStr = ConfigDataModel.getInstance().GetConditionWord(int.Parse(splitStr[0]));
            if (num > 0)
                conditionStr = string.Format(conditionStr, num);
        }
        // Runs even when unlockCondition is empty, so every entry gets an itemBase built from
        // ladderConverItem.
        var item = ResourceManager.GetRewardFormatItemSimple(ladderConverItem);
        itemBase = ResourceManager.PackRewardBasePara(item);
    }
    #region Methods

    public void initWithXml(SecurityElement child)
    {
        ladderStoreId = int.Parse(child.Attribute("ladder_store_id"));
        ladderConverItem = child.Attribute("ladder_conver_item");
        unlockCondition = child.Attribute("unlock_condition");
        ladderItemPrice = int.Parse(child.Attribute("ladder_item_price"));
        ladderItemUiName = child.Attribute("ladder_item_ui_name");
        Init();
    }

    /// <summary>
    /// Copies the five properties only; conditionStr and itemBase stay null on the clone.
    /// </summary>
    public static DataLadderStore DeepClone(DataLadderStore srcData)
    {
        DataLadderStore cloneData = new DataLadderStore()
        {
            ladderStoreId = srcData.ladderStoreId,
            ladderConverItem = srcData.ladderConverItem,
            unlockCondition = srcData.unlockCondition,
            ladderItemPrice = srcData.ladderItemPrice,
            ladderItemUiName = srcData.ladderItemUiName
        };
        return cloneData;
    }

    #endregion
}
