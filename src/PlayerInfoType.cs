/// <summary>
/// The first byte of the player info reply: the player's own record or someone else's.
/// </summary>
public enum PlayerInfoType
{
    Self = 0,
    Stranger = 1,
}
