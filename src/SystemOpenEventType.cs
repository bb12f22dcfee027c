/// <summary>
/// System unlock ids, as the server and the unlock config send them. Known from the code: Rabbit 1,
/// Endless (cake) 3, Equip 5, Ladder 6, Core 8, Travel 9 and Transfer (the portal) 10 (see MenuEvent,
/// UIRaceResult_Stronger and UIPopGuideExcute). 12-14 are the treasure spaces and 15-17 the piece
/// systems, which have no member here. Quest, Pvp, Rank and CheckIn take the free ids 2, 4, 7, 11.
/// </summary>
public enum SystemOpenEventType
{
    None = 0,
    Rabbit = 1,
    Quest = 2,
    Endless = 3,
    Pvp = 4,
    Equip = 5,
    Ladder = 6,
    Rank = 7,
    Core = 8,
    Travel = 9,
    Transfer = 10,
    CheckIn = 11,
}
