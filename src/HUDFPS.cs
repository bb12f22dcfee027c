using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;

	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private Text fpsText;
	

	/// <summary>
	/// Deactivates its own object on start, so nothing shows unless it is activated again.
	/// </summary>
	void Start ()
	{
            gameObject.SetActive(false);
	}
}
