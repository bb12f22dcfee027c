/*
 * Describes one equipment instance: its config id, instance string, level, skills, sell price, and
 * the attribute lists for its current and next level. Setting Id also loads BaseProp from config,
 * so an object made with the parameterless constructor has no BaseProp until Id is assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipInfo
{
    private int id;
    private RewardLocalCollection sellPrice;
    private List<AttributeReveal> nowAttributes = new List<AttributeReveal>();
    private List<AttributeReveal> nextAttributes = new List<AttributeReveal>();


    public EquipInfo(int id)
    {
        Id = id;
    }

    public EquipInfo()
    {

    }

    public bool IsNew { get; set; }

    public string Inst { get; set; }

    public bool IsOwned
    {
        // True when Inst is neither null nor empty.
        get { return !string.IsNullOrEmpty(Inst);}
    }

    public DataEquipBase BaseProp { get; private set; }

    public int Id
    {
        get { return id; }
        set
        {
            id = value;
            BaseProp = ConfigDataModel.getInstance().GetEquipinfo(Id);
        }
    }

    public int NowLv { get; set; }

    public int AttachSkill { get; set; }

    public int UniqueSkill { get; set; }

    public bool IsMaxLv { get; set; }

   
    #region Sell

    public void SetSellPrice(SpawnBase[] mats)
    {
        // Each material becomes a reward item of type 5, with the material id and its para as the
        // amount.
        var rewardItem = new RewardItem[mats.Length];
        for (int i = 0; i < rewardItem.Length; i++)
        {
            rewardItem[i].rewardType = 5;
            rewardItem[i].rewardId = mats[i].id;
            rewardItem[i].rewardNum = mats[i].para;
        }
        sellPrice = new RewardLocalCollection(rewardItem);
    }

    public RewardLocalCollection GetSellPrice()
    {
        return sellPrice;
    }

    #endregion

    #region Attr
    /// <summary>
    /// Both getters hand out the held lists themselves, so changes made by SetAttributes are
    /// visible through them.
    /// </summary>
    public List<AttributeReveal> GetNowAttributes()
    {
        return nowAttributes;
    }

    public List<AttributeReveal> GetNextAttributes()
    {
        return nextAttributes;
    }

    public string CalcAttributeLerp(int index)
    {
        // Pairs the current and next attribute at the same index, which must exist in both lists.
        return uGUIPlayTool.CalcAttributeLerp(nowAttributes[index], nextAttributes[index]);
    }

    public void SetAttributes(SpawnBase[] sp, bool isNow)
    {
        // Clears the chosen list first, so each call replaces its contents.
        List<AttributeReveal> resList = isNow ? nowAttributes : nextAttributes;
        resList.Clear();
        for (int i = 0; i < sp.Length; i++)
        {
            resList.Add(new AttributeReveal(sp[i].id, sp[i].para));
        }
    }

    #endregion

    #region Upgrade
    public EquipUpgradeRes UgrRes { get; private set; }
    public void SetUpgradeRes(EquipUpgradeRes resInfo)
    {
        UgrRes = resInfo;
    }

    #endregion


}
