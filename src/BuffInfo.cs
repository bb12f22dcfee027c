/*
 * Buff enums with explicit values; BuffRuleType mixes five-digit codes with small ones from 5 to
 * 15, so its numbers are neither contiguous nor ordered.
 */
using UnityEngine;

public enum BuffOriginType
{
    Orient_Obstacle = 0,
    Orient_Nitro = 1
}
public enum BuffRuleType
{
    None = 0,
    Hp = 10010,
    Speed =10060 ,
    MotorSpeed = 10062,
    Nitro = 10080,
    JumpHeight = 10121,
    Gravity = 10131,
    AirSlideGravity = 10141,
    QTEAddNitro = 10151,
    ItemAddNitro = 10161,
    NitroConsumeSpeed = 10211,
    NitroSpeed = 10233,
    /// <summary>
    /// MaxSpeed, 10040, and Accelerate, 10033, sit below Speed, 10060, despite being listed after
    /// it; AddGold is 10, far from AddEnergy at 10090.
    /// </summary>
    MaxSpeed = 10040,
    Accelerate = 10033,
	AddRacePack = 5,
	VecForce = 6,
	Shield = 7,
	AddScore = 9,
	AddGold = 10,
	AddEnergy = 10090,
	ScoreTimes = 11,
	GoldTimes = 12,
	Magnet = 13,
	Mario = 14,
	UFO = 15
}
public enum BuffContinueType
{
    OneShot = 0,
    Duration = 1,
    Trigger = 2,
    Count = 3
}
public enum BuffCalcType
{
    Value = 0,
    Percent = 1
}
