using UnityEngine;

public class CreateGameObject : MonoBehaviour
{
	/// <summary>
	/// The script loads the UnityEngine assembly and imports GameObject before using it. Without
	/// those steps GameObject is a nil global and calling it fails.
	/// </summary>
	string script = @"
            luanet.load_assembly('UnityEngine')
            GameObject = luanet.import_type('UnityEngine.GameObject')

            local newGameObj = GameObject('NewObj')
            newGameObj:AddComponent('ParticleSystem')
        ";


	// Use this for initialization
	void Start ()
	{
		LuaInterface.LuaState luaState =new LuaInterface.LuaState();
		luaState.DoString(script);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
