/// <summary>
/// Kind of race. PVE, Level, Normal and Race are one value: a level is entered as PVE and the race
/// code tests it under all four names. Endless 1 is also the start item mode of endless races
/// (GetRaceItemBufferList((int)RaceType.Endless), EndlessView's GetStartItemInfo(1)).
/// </summary>
public enum RaceType
{
    PVE = 0,
    Level = 0,
    Normal = 0,
    Race = 0,
    Endless = 1,
    PVP = 2,
    Ladder = 3,
    Treasure = 4,
    ShowLevel = 5,
    NextLevel = 6,
}
