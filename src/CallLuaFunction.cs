/*
 * On Start, this component creates a Lua state, runs the embedded script that defines luaFunc,
 * calls it with one message string and prints the first value the call returns. Update is empty.
 */
using UnityEngine;


public class CallLuaFunction : MonoBehaviour 
{
	string script = @"
            function luaFunc(message)
                print(message)
                return 42
            end
        ";

	// Use this for initialization
	void Start () 
	{
		LuaInterface.LuaState luaState =new LuaInterface.LuaState();

		luaState.DoString(script);
		LuaInterface.LuaFunction luaFunc=luaState.GetFunction("luaFunc");	
		object[] returnValues=luaFunc.Call("I called a lua function!");

		print(returnValues[0]);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
