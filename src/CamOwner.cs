using UnityEngine;



/// <summary>
/// Values are explicit and contiguous from 0 to 9, so a new owner takes 10.
/// </summary>
public enum CamOwner
{
    WayPoint = 0, //WP
    BalanceBeam = 1, //平衡木
    Curve = 2, //直线
    FixedWP = 3, //固定路点
    FinishLine = 4,//重点落地
	StartLine = 5,//起点
	Lookback = 6,//倒计时的镜头移动
	SceneShow = 7, //固定路径游戏内的摄像机配置
	SceneFall = 8, //固定路径游戏内的摄像机配置
	BossAttack = 9, //固定路径游戏内的摄像机配置
}
