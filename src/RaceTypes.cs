/*
 * Race enums with explicit values; several end in a Num or Count member that equals the number of
 * members listed before it.
 */
using System;

public enum CurveDirection
{
    None = 0,
    Left = 1,
    Right = 2,
}

public enum Direction
{
    X = 0,
    Y = 1,
    Z = 2,
}

public enum FruitType
{
    None = 0,
    Apple = 1,
    Pineapple = 2,
    Watermelon = 3,
}

public enum GemType
{
    One = 0,
    Two = 1,
    Three = 2,
    Four = 3,
    /// <summary>
    /// Num is 4, the number of gem kinds One to Four, which run 0 to 3.
    /// </summary>
    Num = 4,
}

/// <summary>
/// Full is 2, after Right at 0 and Left at 1.
/// </summary>
public enum HeartDropType
{
    Right = 0,
    Left = 1,
    Full = 2,
}

public enum HeartStatus
{
    Empty = 0,
    Half = 1,
    Full = 2,
}

public enum HurdleCrossAction
{
    BlockAction = 0,
    ClimbAction = 1,
    StumbleAction = 2,
}

public enum HurdleHeightType
{
    BlockPart = 0,
    PassPart = 1,
}

public enum KeyOrder
{
    None = 0,
    StartKey = 1,
    JumpKey = 2,
    NitroKey = 3,
    LeftKey = 4,
    RightKey = 5,
    /// <summary>
    /// Count is 6, the number of members before it with None included, so the five real keys run 1
    /// to 5.
    /// </summary>
    Count = 6,
}

/// <summary>
/// Action codes contiguous from 0 to 23, each member equal to its position, so a zero default reads
/// as BtnStartDown.
/// </summary>
public enum PlayerActType
{
    BtnStartDown = 0,
    BtnItemDown = 1,
    BtnJumpDown = 2,
    BtnJumpUp = 3,
    BtnLeftDown = 4,
    BtnLeftUp = 5,
    BtnRightDown = 6,
    BtnRightUp = 7,
    NitroStart = 8,
    NitroEnd = 9,
    DestroyGo = 10,
    ForceSyncPos = 11,
    PVPFinish = 12,
    PVPDead = 13,
    PVPUpdate = 14,
    MarioStart = 15,
    MarioEnd = 16,
    JumpShoesStart = 17,
    JumpShoesEnd = 18,
    ShieldStart = 19,
    ShieldEnd = 20,
    MagnetStart = 21,
    MagnetEnd = 22,
    UFO = 23,
}
