// Stand-in for uLua's LuaInterface (LuaState, LuaFunction, LuaTable, LuaStatic, LoadLuaFile, NoToLua), handing the
// work on to NLua (Lua 5.4). Scripts are read through LuaStatic.LoadLua (DoFile and require); print goes to
// Debug.Log; the game's, the engine's and the plug-ins' assemblies (in Unity all the project's scripts) are loaded so
// that luanet.import_type and import reach them.
// Lua functions and tables reaching C# as `object` arrive as LuaInterface.LuaFunction / LuaTable.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;
using LuaRegistry = KeraLua.LuaRegistry;
using NLua;

namespace LuaInterface
{
    public delegate byte[] LoadLuaFile(string name);

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class)]
    public sealed class NoToLua : Attribute { }

    public static class LuaStatic
    {
        public static LoadLuaFile LoadLua;

        internal static string Load(string name)
        {
            if (LoadLua == null) throw new LuaScriptException("no Lua loader set", name);
            byte[] bytes = LoadLua(name);
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }
    }

    public class LuaScriptException : Exception
    {
        public LuaScriptException(string message, string source) : base(message + (source == null ? "" : " (" + source + ")")) { }
    }

    public class LuaFunction : NLua.LuaFunction
    {
        internal LuaFunction(int reference, Lua interpreter) : base(reference, interpreter) { }

        public new object[] Call(params object[] args)
        {
            return LuaState.Wrap(Owner, base.Call(args));
        }

        internal Lua Owner { get { Lua lua; TryGet(out lua); return lua; } }
    }

    public class LuaTable : NLua.LuaTable
    {
        internal LuaTable(int reference, Lua interpreter) : base(reference, interpreter) { }
    }

    public class LuaState : IDisposable
    {
        private readonly Lua _lua;

        public LuaState()
        {
            _lua = new Lua();
            _lua.State.Encoding = Encoding.UTF8;    // strings keep their non-ASCII text through Lua
            _lua.LoadCLRPackage();
            HookObjectArguments(_lua);
            _lua.RegisterFunction("__luastate_print", typeof(LuaState).GetMethod("Print", BindingFlags.Static | BindingFlags.NonPublic));
            _lua.RegisterFunction("__luastate_load", typeof(LuaStatic).GetMethod("Load", BindingFlags.Static | BindingFlags.NonPublic));
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Game" || a.GetName().Name == "UnityEngine" || a.GetName().Name == "Plugins"))
                _lua.DoString("luanet.load_assembly('" + a.GetName().Name + "')");
            _lua.DoString(@"
                print = function(...) local t = {} for i = 1, select('#', ...) do t[#t + 1] = tostring((select(i, ...))) end __luastate_print(table.concat(t, '\t')) end
                table.insert(package.searchers, 2, function(name)
                    local src = __luastate_load(name)
                    if src == nil then return nil end
                    return assert(load(src, '@' .. name))
                end)", "LuaState");
        }

        private static void Print(string line) { UnityEngine.Debug.Log("[lua] " + line); }

        public object[] DoString(string chunk) { return DoString(chunk, "chunk"); }

        public object[] DoString(string chunk, string chunkName)
        {
            try { return Wrap(_lua, _lua.DoString(chunk, chunkName)); }
            catch (NLua.Exceptions.LuaException e) { throw new LuaScriptException(e.Message, chunkName); }
        }

        public object[] DoFile(string fileName)
        {
            string text = LuaStatic.Load(fileName);
            if (text == null) throw new LuaScriptException("cannot open " + fileName, fileName);
            return DoString(text, "@" + fileName);
        }

        public LuaFunction GetFunction(string fullPath)
        {
            return Wrap(_lua, FromPath(fullPath)) as LuaFunction;
        }

        public object this[string fullPath]
        {
            get { return Wrap(_lua, FromPath(fullPath)); }
            set { _lua.SetObjectToPath(fullPath, value); }
        }

        // A path through a missing table gives null, as uLua's getObject does (NLua's GetObjectFromPath raises a Lua
        // error outside any protected call there, which ends the program).
        private object FromPath(string fullPath)
        {
            string[] names = fullPath.Split('.');
            object value = _lua.GetObjectFromPath(names[0]);
            for (int i = 1; i < names.Length && value != null; i++)
                value = value is NLua.LuaTable table ? table[names[i]] : null;
            return value;
        }

        public void Close() { _lua.Dispose(); }
        public void Dispose() { Close(); }

        // ---- NLua values -> LuaInterface values ----
        internal static object[] Wrap(Lua lua, object[] values)
        {
            if (values == null) return null;
            for (int i = 0; i < values.Length; i++) values[i] = Wrap(lua, values[i]);
            return values;
        }

        internal static object Wrap(Lua lua, object value)
        {
            if (lua == null || value is LuaFunction || value is LuaTable) return value;
            if (value is NLua.LuaFunction)
            {
                lua.Push(value);
                return new LuaFunction(lua.State.Ref(LuaRegistry.Index), lua);
            }
            if (value is NLua.LuaTable)
            {
                lua.Push(value);
                return new LuaTable(lua.State.Ref(LuaRegistry.Index), lua);
            }
            return value;
        }

        // NLua hands a Lua function or table passed for an `object` parameter over as its own type; the game casts
        // such arguments to LuaInterface.LuaFunction / LuaTable, so the `object` extractor wraps them.
        private static void HookObjectArguments(Lua lua)
        {
            Assembly nlua = typeof(Lua).Assembly;
            object translator = typeof(Lua).GetField("_translator", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lua);
            object checker = translator.GetType().GetField("typeChecker", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(translator);
            IDictionary extractors = (IDictionary)checker.GetType().GetField("_extractValues", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(checker);
            Delegate original = (Delegate)extractors[typeof(object)];
            Type extractType = nlua.GetType("NLua.Method.ExtractValue");
            ObjectExtractor hook = new ObjectExtractor { lua = lua, original = original };
            extractors[typeof(object)] = Delegate.CreateDelegate(extractType, hook, typeof(ObjectExtractor).GetMethod("Extract"));
        }

        private sealed class ObjectExtractor
        {
            public Lua lua;
            public Delegate original;

            public object Extract(KeraLua.Lua state, int index)
            {
                return Wrap(lua, original.DynamicInvoke(state, index));
            }
        }
    }
}
