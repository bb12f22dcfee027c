/// <summary>
/// What the travel model tells the travel view after a reply.
/// </summary>
public enum TravalViewActType
{
    GetTraval = 0,
    GetFriend = 1,
    GetPostcard = 2,
    Begin = 3,
}
