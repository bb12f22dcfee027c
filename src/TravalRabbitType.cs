/// <summary>
/// A travel pet's state. None (0) is free to choose, the default for the player's own pets; the
/// server sends 0 or Done for friends' pets. On (chosen) and Lock (not owned) are set on the client.
/// </summary>
public enum TravalRabbitType
{
    None = 0,
    Done = 1,
    On = 2,
    Lock = 3,
}
