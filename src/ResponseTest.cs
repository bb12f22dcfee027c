/*
 * Awake registers SetMsg with the assigned SingleUIResponse for pointer clicks, through
 * ResetEvent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ResponseTest : MonoBehaviour {

	public SingleUIResponse response;
	// Use this for initialization
	void Awake () {
		response.ResetEvent(SetMsg, EventTriggerType.PointerClick);
	}

	void SetMsg(){}
	void DisposeMsg(Notification notify){}
}
