/// <summary>
/// The rank_type of the endless rank rewards: 0 is the world list, 1 the friend list.
/// </summary>
public enum WorldOrFriend
{
    World = 0,
    Friend = 1,
}
