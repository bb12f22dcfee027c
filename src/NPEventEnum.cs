/// <summary>
/// Analytics event names, sent as the member's name.
/// </summary>
public enum NPEventEnum
{
    ROLE_CREATE = 0,
}
