/// <summary>
/// None is 0: CoreView treats a zero parameter as no treasure space. Gold, Energy and Box follow in
/// the order the server sends their blocks; the number is sent in place of a level id in treasure
/// races.
/// </summary>
public enum TreasureSpaceType
{
    None = 0,
    Gold = 1,
    Energy = 2,
    Box = 3,
}
