/// <summary>
/// Values 0 to 4 index PlayerManager's five rank slots and GlobalConstant.RankMetalSpritePath
/// (friend, world, ladder, ...), and are sent to the server as the rank list type. The rank
/// screen has tabs for 0 to 3; Like (4) is reached from the endless board's switch.
/// </summary>
public enum RankType
{
    Friend = 0,
    Endless = 1,
    Ladder = 2,
    Nation = 3,
    Like = 4,
}
