/*
 * Plain data pairing a spline key position with a start index.
 */
using UnityEngine;

public class SplineKeyInfo
{
    public Vector3 position;
    public int startIndex;
}
