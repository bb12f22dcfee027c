/// <summary>
/// Message kinds 1 to 3, with no zero member.
/// </summary>
public enum LuaMessageType
{
    Error = 1,
    Normal = 2,
    Tip = 3,
}
