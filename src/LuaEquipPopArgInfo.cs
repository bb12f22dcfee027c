/// <summary>
/// 这个结构用于传递装备进入服务器之后MC的参数，全部参数都是可选，
/// 所以NEW方法只提供弹出类型参数
/// </summary>
public struct LuaEquipPopArgInfo
{
    public int popShowType;
    public EquipInfo info1A;
    public RabbitInfo info1B;
    public int info2;
    public DataEquipBase info3;

    /// <summary>
    /// Only the show type is given. The other fields start as null or 0, because a struct
    /// constructor assigns every field.
    /// </summary>
    public LuaEquipPopArgInfo(int showType)
    {
        popShowType = showType;
        info1A = null;
        info1B = null;
        info2 = 0;
        info3 = null;
    }

}
