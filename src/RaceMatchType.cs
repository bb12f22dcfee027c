/// <summary>
/// Match hall type. Sent to the server as an int and read back from it; League 1 and Friend 2 are
/// the server values, and the value minus one is the CakeView tab index.
/// </summary>
public enum RaceMatchType
{
    None = 0,
    League = 1,
    Friend = 2,
    Facebook = 3,
}
