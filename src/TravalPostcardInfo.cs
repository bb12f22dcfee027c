/*
 * Postcard state for one travel city; Got is true only for a positive Percent, so 0 means not yet
 * got.
 */
using UnityEngine;

public class TravalPostcardInfo
{
    public int CardId;
    public float Percent;

    public bool Got
    {
        get { return Percent > 0; }
    }
}
