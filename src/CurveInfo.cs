/*
 * Holds one curve quick-time event's settings: four on/off flags, a scoring window and a slide
 * damping value. Init resets the settings, CopyCurve copies them from another instance, and
 * ToString and InitWithString convert them to and from a nine-field comma-separated string.
 * GetGoodRange and GetPerfectRange turn the perfect point and its two tolerances into ranges.
 */
using System;
using System.Globalization;
using JalraVio;
using UnityEngine;

[Serializable]
public class CurveInfo
{
    public bool      curveQTEUIOn;
    public bool      curveQTEUIOff;
    public bool      curveQTEOn;
    public bool      curveQTEOff;
    public int       perfectPoint;
    public int       perfectDiff;
    public int       goodDiff;
    public float     slideDamp;
    public CurveDirection curveDirection;

    public CurveInfo()
    {
    }

    /// <summary>
    /// Puts every field back to its default: flags off, numbers zero and direction None.
    /// </summary>
    public void Init()
    {
        curveQTEUIOn = false;
        curveQTEUIOff = false;
        curveQTEOn = false;
        curveQTEOff = false;
        perfectPoint = 0;
        perfectDiff = 0;
        goodDiff = 0;
        slideDamp = 0;
        curveDirection = CurveDirection.None;
    }

    /// <summary>
    /// Copies all nine fields one by one, so later changes to the source do not reach this
    /// instance. A null source throws.
    /// </summary>
    public void CopyCurve(CurveInfo src)
    {
        curveQTEUIOn = src.curveQTEUIOn;
        curveQTEUIOff = src.curveQTEUIOff;
        curveQTEOn = src.curveQTEOn;
        curveQTEOff = src.curveQTEOff;
        perfectPoint = src.perfectPoint;
        perfectDiff = src.perfectDiff;
        goodDiff = src.goodDiff;
        slideDamp = src.slideDamp;
        curveDirection = src.curveDirection;
    }

    public override string ToString()
    {
        // Field order here must match the order InitWithString reads back: four flags,
        // perfectPoint, perfectDiff, goodDiff, slideDamp, then the direction as its integer value.
        // Booleans come out as "True"/"False", which bool.Parse accepts.
        string s = curveQTEUIOn + "," + curveQTEUIOff + "," + curveQTEOn + "," + curveQTEOff + "," + perfectPoint + "," + perfectDiff + "," +
                   goodDiff + "," + slideDamp.ToString(CultureInfo.InvariantCulture) + "," + (int)curveDirection;
        return s;
    }

    /// <summary>
    /// 用字符串类型初始化
    /// </summary>
    public void InitWithString(string s)
    {
        // A null or empty string leaves every field as it was. It does not reset them.
        if (s == null || s.Length == 0)
        {
            return;
        }
        // A non-empty string must have at least nine comma-separated parts, or the indexing below
        // throws.
        string [] strArr = s.Split(',');
        curveQTEUIOn = bool.Parse(strArr[0]);
        curveQTEUIOff = bool.Parse(strArr[1]);
        curveQTEOn = bool.Parse(strArr[2]);
        curveQTEOff = bool.Parse(strArr[3]);
        perfectPoint = int.Parse(strArr[4]);
        perfectDiff = int.Parse(strArr[5]);
        goodDiff = int.Parse(strArr[6]);
        // slideDamp is written and read with the invariant culture, so its decimal point never
        // adds a comma.
        slideDamp = float.Parse(strArr[7], CultureInfo.InvariantCulture);
        // The integer is cast to CurveDirection as it stands, so a value with no named member
        // still gets stored.
        curveDirection = (CurveDirection)int.Parse(strArr[8]);
    }

    /// <summary>
    /// Returns the range as (min, max). For example, perfectPoint 50 with goodDiff 10 gives (40,
    /// 60).
    /// </summary>
    public Vector2 GetGoodRange()
    {
        return new Vector2(perfectPoint - goodDiff, perfectPoint + goodDiff);
    }

    /// <summary>
    /// Same shape as GetGoodRange but uses perfectDiff. With perfectPoint 50 and perfectDiff 3 it
    /// gives (47, 53).
    /// </summary>
    public Vector2 GetPerfectRange()
    {
        return new Vector2(perfectPoint - perfectDiff, perfectPoint + perfectDiff);
    }
}
