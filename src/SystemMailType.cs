/// <summary>
/// A system mail's kind; the server sends 1 for a notice and 2 for a mail with rewards.
/// </summary>
public enum SystemMailType
{
    Notice = 1,
    Reward = 2,
}
