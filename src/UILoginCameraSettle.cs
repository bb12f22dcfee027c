/*
 * Start and Update are empty, so this component has no runtime effect.
 */
using UnityEngine;

/// <summary>
/// uiCamera矫正工具
/// </summary>
public class UILoginCameraSettle : MonoBehaviour {

	void Start () {	        
	}

	void Update () {        
	}
}
