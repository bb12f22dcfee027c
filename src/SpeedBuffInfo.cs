/*
 * Plain data holder for a speed buff's value, player state, duration and super-slow flag.
 */
using UnityEngine;

public class SpeedBuffInfo
{
    public float buffValue;
    public PlayerState buffState;
    public float duration;
    public bool isSuperSlow;

}
