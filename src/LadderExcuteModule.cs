/// <summary>
/// Module indices of the ladder screen for OnModuleToggle, the same as LadderModuleType's
/// LadderList and LadderShop.
/// </summary>
public enum LadderExcuteModule
{
    LIST_RANK = 0,
    SHOP = 1,
}
