using UnityEngine;

public class HelloWorld : MonoBehaviour 
{

	// Use this for initialization
	void Start ()
	{
		// Held only in this local; nothing else in the component can reach the state after Start
		// returns.
		LuaInterface.LuaState luaState =new LuaInterface.LuaState();
		luaState.DoString("print('hello world 世界')");
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
