/// <summary>
/// Carrot and Gold tell which kind of start item purchase the server confirmed; Treasure and
/// Normal are the RacePrepareManager actions fired for them.
/// </summary>
public enum RaceItemBoughtType
{
    Carrot = 0,
    Gold = 1,
    Treasure = 2,
    Normal = 3,
}
