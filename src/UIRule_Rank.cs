using UnityEngine;

/// <summary>
/// Only contains empty Start and Update.
/// </summary>
public class UIRule_Rank : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{

	}
}
