/*
 * Component that switches its own GameObject off as soon as Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
public class HUDPing : MonoBehaviour
{

	public float updateInterval = 5;

	private float timeleft; // Left time for current interval
    private Text pingText;
    private Ping _ping;
	private void Start ()
	{
        gameObject.SetActive(false);
	}

}
