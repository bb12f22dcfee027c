/*
 * Obstacle motion enums; each starts at None, 0, so a default value means no motion or direction.
 */
using UnityEngine;

public enum ObstalceMoveType
{
    None = 0,
    Line = 1, //直线滑行
    Cycle = 2, //盘旋滑翔
}

public enum ObstacleCycleDirection
{
    None = 0,
    X_CW = 1,
    Y_CW = 2,
    Z_CW = 3,
    X_CCW = 4,
	Y_CCW = 5,
	Z_CCW = 6,
}
public enum ObstacleLineDirection
{
    None = 0,
    Up = 1,
    Down = 2,
    Left = 3,
    Right = 4,
    Forward = 5,
    Backward = 6
}
