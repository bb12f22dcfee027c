/// <summary>
/// Mode the pre-race screen was opened for: sent to the server as sourceType, the start item mode
/// (start_item_mode) of its items and the key of its treasure price. Endless is mode 1 as in
/// EndlessView and RaceType.Endless; Pvp and Ladder take the numbers after the treasure space modes
/// (TreasureSpaceType 1 to 3), which share that list.
/// </summary>
public enum RaceOriginType
{
    Endless = 1,
    Pvp = 4,
    Ladder = 5,
}
