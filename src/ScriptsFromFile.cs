using UnityEngine;

public class ScriptsFromFile : MonoBehaviour 
{
	public TextAsset scriptFile;

	// Use this for initialization
	void Start () 
	{
		LuaInterface.LuaState luaState =new LuaInterface.LuaState();

		// Reading text throws if no asset is assigned in the Inspector, and then no script runs.
		luaState.DoString(scriptFile.text);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
