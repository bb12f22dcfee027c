/*
 * Counts the attached Text toward a target. AddNumber queues an amount in deltaValue and a
 * per-frame step in speed. Each Update then moves curValue by one step and redraws it with an
 * optional prefix until the queue runs out, and then calls endAct. SetNumber jumps straight to a
 * value and cancels any pending count. Awake parses the starting value from the label's text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UITextNumber : MonoBehaviour
{
	private int deltaValue;

	public int speed = 1;

	private float curValue;

	private Text label;

	private string prefix = string.Empty;

	private bool highSpeed;

	private UnityEngine.Events.UnityAction endAct;

	private void Awake()
	{
		this.label = base.GetComponent<Text>();
		this.deltaValue = 0;
		int num;
		if (int.TryParse(this.label.text, out num))
		{
			this.curValue = (float)num;
		}
		else
		{
			this.curValue = 0f;
		}
	}

	private void Update()
	{
		if (this.deltaValue != 0)
		{
			// With highSpeed on, the step grows tenfold once the value passes ten steps. For
			// example, speed 1 at value 11 becomes 10, and becomes 100 once the value passes 100.
			if (this.highSpeed && this.curValue > (float)(this.speed * 10))
			{
				this.speed *= 10;
			}
			int num = this.speed;
			// The last step adds only what is left: 25 queued at speed 10 adds 10, then 10, then
			// 5, and fires endAct. A negative queue is added in a single frame.
			if (this.deltaValue <= this.speed)
			{
				num = this.deltaValue;
				this.deltaValue = 0;
				if (this.endAct != null)
				{
					this.endAct();
				}
			}
			else
			{
				this.deltaValue -= this.speed;
			}
			this.curValue += (float)num;
			this.label.text = this.prefix + this.curValue.ToString("0");
		}
	}

	public void Hide()
	{
		this.label.enabled = false;
	}

	public void Show()
	{
		this.label.enabled = true;
	}

	public void SetNumber(int value)
	{
		this.SetNumber(value, this.label.color);
	}

	public void SetNumber(float value)
	{
		this.SetNumber(value, this.label.color);
	}

	public void SetNumber(float value, Color color)
	{
		this.curValue = value;
		this.deltaValue = 0;
		// Float values show one decimal and int values none. The prefix is not shown here.
		this.label.text = this.curValue.ToString("F1");
		this.label.color = color;
	}

	public void SetNumber(int value, Color color)
	{
		this.curValue = (float)value;
		this.deltaValue = 0;
		this.label.text = this.curValue.ToString("F0");
		this.label.color = color;
	}

	public void AddNumber(int value)
	{
		// Reuses the current speed and keeps any earlier highSpeed and endAct.
		this.AddNumber(value, this.speed);
	}

	public void AddNumber(int value, int speed, bool highSpeed, UnityEngine.Events.UnityAction endAct)
	{
		this.highSpeed = highSpeed;
		this.endAct = endAct;
		this.AddNumber(value, speed);
	}

	public void AddNumber(string prefix, int value, float duration, UnityEngine.Events.UnityAction endAct)
	{
		// Spreads value over duration seconds at the configured FPS. For example, 300 over 2 s at
		// 30 FPS gives a step of 5. A result of 0 is raised to 1.
		int num = (int)((float)value / (duration * (float)GameManager.graphicSetting.FPS));
		if (num == 0)
		{
			num = 1;
		}
		this.prefix = prefix;
		this.AddNumber(value, num, false, endAct);
	}

	public void AddNumber(int value, int speed)
	{
		// Adds to any amount still pending, so overlapping calls add up.
		this.deltaValue += value;
		this.speed = speed;
	}

	private void Test()
	{
		this.AddNumber(123, 1, true, delegate
		{
			Debug.Log("done!");
		});
	}
}
