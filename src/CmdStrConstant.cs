/*
 * A MonoBehaviour whose Start and Update are both empty.
 */
using UnityEngine;

public class CmdStrConstant : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
