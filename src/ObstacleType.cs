using UnityEngine;

/// <summary>
/// Values are explicit and not all in listing order; Barrier, 2, follows Wall, 3. The config's
/// obstacle_type is parsed to these numbers. GoldShell, NitroPickupSmall, Tape, Supplement and MP
/// are the pickup names used by RaceItemModel and PlayerController for Gem, NitroBottle, Cake,
/// HPBottle and Energy.
/// </summary>
public enum ObstacleType
{
    None = 0,
    Gem = 1,
    Wall = 3,
    Barrier = 2,
    AccelerateRegion = 4,
    DecelerateRegion = 5,
    Spine = 6,
    Trampoline = 7,
    Bomb = 8,
    Banana = 9,
    Barrel = 10,
    NitroBottle = 11,
    Cake = 12,
    Board = 13,
    FireCircle = 14,
    HPBottle = 15,
    ScoreTimes = 16,
    Shield = 17,
    Magnet = 18,
    JumpShoe = 19,
    Mole = 20,
    Mushroom = 21,
    UFO = 22,
    Steam = 23,
    Electric = 24,
    Car =25,
    GuideObs =26,
    Boxing=27,
    Energy=28,
    GoldShell = Gem,
    NitroPickupSmall = NitroBottle,
    Tape = Cake,
    Supplement = HPBottle,
    MP = Energy,
	BalanceBeam=99,
    Obstacle=100,
    pitfall=101,
    /// <summary>
    /// Num takes the value after pitfall, 102. It is one past the highest value, not a count of
    /// members.
    /// </summary>
    Num//注意此行必须是最后一行

}
