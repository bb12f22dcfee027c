/*
 * Shows a message on the attached Text and clears it once showTime seconds have passed; Update
 * compares Time.time against hideTime. A showTime of -1 keeps the message until it is replaced.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextLife : MonoBehaviour
{
	private Text label;

	private float hideTime;

	public float showTime = 2f;

	private bool hasContent;

	private void Awake()
	{
		this.hideTime = Time.time;
		this.label = base.GetComponent<Text>();
	}

	private void Update()
	{
		if (this.hasContent && Time.time > this.hideTime)
		{
			this.label.text = string.Empty;
			this.hasContent = false;
		}
	}

	public void ShowInfo(string text)
	{
		this.ShowInfo(text, Color.black);
	}

	public void ShowInfo(string text, Color color)
	{
		this.label.text = text;
		this.label.color = color;
		this.hasContent = true;
		// -1 means no expiry, because Time.time never exceeds float.MaxValue.
		if (this.showTime == -1f)
		{
			this.hideTime = float.MaxValue;
		}
		else
		{
			this.hideTime = Time.time + this.showTime;
		}
	}
}
