/// <summary>
/// Grade of a QTE. The numbers go to the server and into replays. None is 0 (an obstacle's cool_type
/// of 0 means no trick), and better grades are lower: RacePlayerInfo keeps the lowest result reported
/// for an obstacle, starting from Bad.
/// </summary>
public enum QTEResult
{
    None = 0,
    Perfect = 1,
    Good = 2,
    Bad = 3,
    Miss = 4,
}
