/*
 * Copies a one-entry dictionary in Awake and again in Start. tt3 keeps the Awake copy after Start
 * replaces tt2.
 */
using UnityEngine;
using System.Collections.Generic;

public class CanvasTest : MonoBehaviour {

	Dictionary<int, int> tt;
	Dictionary<int, int> tt2;
	Dictionary<int, int> tt3;

	void Awake()
	{
		tt = new Dictionary<int, int>();
		tt.Add(1, 2);
		tt2 = new Dictionary<int, int>(tt);
		tt3 = tt2;
	}

	// Use this for initialization
	void Start () {
		tt2 = new Dictionary<int, int>(tt);
	}

}
