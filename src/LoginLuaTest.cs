using UnityEngine;

public class LoginLuaTest : MonoBehaviour {

	public RectTransform rect;
	// Use this for initialization
	void Awake () {
		Rect tt = rect.rect;
	}

	/// <summary>
	/// rect must be assigned, or this and Awake throw.
	/// </summary>
	void Update () {
		Rect tt = rect.rect;
	}
}
