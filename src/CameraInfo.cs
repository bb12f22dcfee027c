/*
 * Holds one set of camera placement values plus the CamOwner they belong to. Most numeric fields
 * use -1 to mean "not set", and HasValue checks three of them. A set can be copied, written to a
 * comma-separated string and parsed back. Each Default* method overwrites only its chosen fields
 * and keeps the rest, so the result depends on what was there before.
 */
using System;
using System.Globalization;
using UnityEngine;

[Serializable]
public class CameraInfo
{
	[HideInInspector]
	public CamOwner camOwner;

	public float distance = -1f;

	public float height = -1f;

	public float rotateAngle = -1f;

	public float leaderHeight = -1f;

	public float minDTP = -1f;

	public float moveDamping = 2f;

	public float rotationDamping = 3f;

	public float duration = -1f;

	/// <summary>
	/// Restores the field-initializer values, so both dampings become 2 and 3 rather than -1, and
	/// sets the owner to WayPoint.
	/// </summary>
	public void Init()
	{
		this.distance = -1f;
		this.height = -1f;
		this.rotateAngle = -1f;
		this.leaderHeight = -1f;
		this.minDTP = -1f;
		this.moveDamping = 2f;
		this.rotationDamping = 3f;
		this.duration = -1f;
		this.camOwner = CamOwner.WayPoint;
	}

	/// <summary>
	/// Copies all eight numbers and the owner, so the two objects end up with equal values.
	/// </summary>
	public void CopyCameraInfo(CameraInfo src)
	{
		this.distance = src.distance;
		this.height = src.height;
		this.rotateAngle = src.rotateAngle;
		this.leaderHeight = src.leaderHeight;
		this.minDTP = src.minDTP;
		this.moveDamping = src.moveDamping;
		this.rotationDamping = src.rotationDamping;
		this.duration = src.duration;
		this.camOwner = src.camOwner;
	}

	/// <summary>
	/// Produces eight invariant-culture numbers in field order, for example
	/// "1,0,-180,-1,-1,2,3,-1". camOwner is not included in the string.
	/// </summary>
	public override string ToString()
	{
		string result = string.Concat(new object[]
		{
			this.distance.ToString(CultureInfo.InvariantCulture),
			",",
			this.height.ToString(CultureInfo.InvariantCulture),
			",",
			this.rotateAngle.ToString(CultureInfo.InvariantCulture),
			",",
			this.leaderHeight.ToString(CultureInfo.InvariantCulture),
			",",
			this.minDTP.ToString(CultureInfo.InvariantCulture),
			",",
			this.moveDamping.ToString(CultureInfo.InvariantCulture),
			",",
			this.rotationDamping.ToString(CultureInfo.InvariantCulture),
			",",
			this.duration.ToString(CultureInfo.InvariantCulture)
		});
		return result;
	}

	/// <summary>
	/// A null or empty string leaves every field unchanged. Otherwise at least eight
	/// comma-separated parts are expected, in ToString order, and camOwner keeps its current value.
	/// </summary>
	public void InitWithString(string s)
	{
		if (s == null || s.Length == 0)
		{
			return;
		}
		string[] array = s.Split(new char[]
		{
			','
		});
		// Values are parsed with the invariant culture, matching ToString, so the decimal separator
		// is the same on every device.
		this.distance = float.Parse(array[0], CultureInfo.InvariantCulture);
		this.height = float.Parse(array[1], CultureInfo.InvariantCulture);
		this.rotateAngle = float.Parse(array[2], CultureInfo.InvariantCulture);
		this.leaderHeight = float.Parse(array[3], CultureInfo.InvariantCulture);
		this.minDTP = float.Parse(array[4], CultureInfo.InvariantCulture);
		this.moveDamping = float.Parse(array[5], CultureInfo.InvariantCulture);
		this.rotationDamping = float.Parse(array[6], CultureInfo.InvariantCulture);
		this.duration = float.Parse(array[7], CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Only distance, height and rotateAngle count. A set that differs from the defaults only in
	/// leaderHeight, minDTP or duration reports no value. DefaultBossAttack sets rotateAngle to 0,
	/// which is enough to make this true.
	/// </summary>
	public bool HasValue()
	{
		return this.distance != -1f || this.height != -1f || this.rotateAngle != -1f;
	}

	public void DefaultCurve()
	{
		this.rotateAngle = 0f;
		this.height = 0f;
		this.camOwner = CamOwner.Curve;
	}

	/// <summary>
	/// isBack true gives an angle of 0, and false gives -180.
	/// </summary>
	public void DefaultFinishLine(bool isBack)
	{
		this.distance = 1f;
		this.height = 0f;
		if (isBack)
		{
			this.rotateAngle = 0f;
		}
		else
		{
			this.rotateAngle = -180f;
		}
		this.camOwner = CamOwner.FinishLine;
	}

	public void DefaultStartLine1()
	{
		this.rotateAngle = 0f;
		this.camOwner = CamOwner.StartLine;
	}

	public void DefaultStartLine2()
	{
		this.distance = 2f;
		// The float overload of Random.Range includes both ends, so height falls in [-0.6, -0.3].
		// The int overload excludes its maximum, so the angle is a whole number from -150 to -121.
		this.height = UnityEngine.Random.Range(-0.6f, -0.3f);
		this.rotateAngle = (float)UnityEngine.Random.Range(-150, -120);
		this.camOwner = CamOwner.StartLine;
	}

	public void DefaultLookback()
	{
		this.rotateAngle = 180f;
		this.distance = 1f;
		this.camOwner = CamOwner.Lookback;
	}

	public void DefaultSceneShow()
	{
		this.rotateAngle = -90f;
		this.distance = 3f;
		this.height = 0f;
		this.camOwner = CamOwner.SceneShow;
	}

	public void DefaultSceneFall()
	{
		this.rotateAngle = 270f;
		this.distance = 2f;
		// This height equals the -1 "unset" marker, but HasValue still returns true because
		// distance is 2.
		this.height = -1f;
		this.moveDamping = 1f;
		this.rotationDamping = 1f;
		this.camOwner = CamOwner.SceneFall;
	}

	public void DefaultShowDead()
	{
		this.rotateAngle = 0f;
		this.distance = 0.7f;
		this.moveDamping = 0.5f;
		this.rotationDamping = 0.5f;
		// Uses the FinishLine owner, the same owner DefaultFinishLine uses.
		this.camOwner = CamOwner.FinishLine;
	}

	public void DefaultBossAttack()
	{
		this.rotateAngle = 0f;
		this.camOwner = CamOwner.BossAttack;
	}
}
