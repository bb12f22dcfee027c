/// <summary>
/// Which script drives a window root: a LuaUICanvas or a C# UIScriptBase.
/// </summary>
public enum WinComponentType
{
    Lua,
    CSharp,
}
