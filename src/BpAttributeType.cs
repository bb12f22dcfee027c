/*
 * Attribute codes are explicit five-digit numbers and not in ascending order;
 * RaceResultGoldAddtion, 10173, sorts below ScoreAddition, 10183.
 */
using UnityEngine;

public enum BpAttributeType
{
    MaxHpFinal = 10001,
    AtkFinal = 10021,
    AcceSpdFinal = 10031,
    MaxSpdFinal = 10041,
    NitroCustomSpd = 10211,
    NitroEmissionSpeed = 10233,
    MaxNitroFinal = 10071,
    ScoreAddition = 10183,
    FinalGoldModelPer = 10234,
    FinalEnergyModelPer = 10235,
    FinalMaxSpeedModelPer = 10236,
    RaceResultGoldAddtion=10173,

}
