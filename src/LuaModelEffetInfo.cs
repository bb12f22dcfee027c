/// <summary>
/// Pairs an id with a Lua callback, both held as untyped objects.
/// </summary>
public class LuaModelEffetInfo
{
    public object id;
    public object onLua;

    public LuaModelEffetInfo() { }

    public LuaModelEffetInfo(object id, object luaFunc)
    {
        this.id = id;
        onLua = luaFunc;
    }
}
