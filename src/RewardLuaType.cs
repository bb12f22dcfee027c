/// <summary>
/// The kind of reward popup LuaRewardInfo asks Lua for; Lua reads it as an int through GetType().
/// </summary>
public enum RewardLuaType
{
    Other = 0,
    Equip = 1,
    Core = 2,
}
