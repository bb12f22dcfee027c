/// <summary>
/// Reads an equipment upgrade cost from a message as stone, coin and gem counts, and keeps a single
/// currency: coin if its count is above zero, otherwise gem. For example, coin 0 and gem 30 give
/// RType 2 with 30. Spend deducts both costs with no check, so it depends on IsEnough having passed
/// first.
/// </summary>
public struct EquipUpgradeRes
{
    public EquipUpgradeRes(ByteMessage bm)
    {
        NeedStone = bm.readInt();
        int coin = bm.readInt();
        int gem = bm.readInt();
        RType = coin > 0 ? 1 : 2;
        NeedResNum = coin > 0 ? coin : gem;
    }

    public int NeedResNum { get; private set; }
    public int NeedStone { get; private set; }
    public int RType { get; private set; }

    public string GetStoneResWord()
    {
        return string.Format("{0}/{1}", GameManager._Player.GetStone(), NeedStone);
    }
    /// <summary> 判断所需的资源是否足够 </summary>
    public bool IsEnough
    {
        get { return ResourceManager.HaveEnoughRes(RType, NeedResNum) && ResourceManager.HaveEnoughRes(ResType.EquipStone, NeedStone); }
    }

    /// <summary> 花费资源 </summary>
    public void Spend()
    {
        ResourceManager.SpendNoCheck(RType, NeedResNum);
        ResourceManager.SpendNoCheck(ResType.EquipStone, NeedStone);
    }
}
