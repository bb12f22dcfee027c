using UnityEngine;

/// <summary>
/// One buff running on a racer, built by PlayerBuffController.ConstructBuffTaskNode from a buff config
/// row (or from a plain motor speed boost) and ended when its time runs out or its source ends it.
/// </summary>
public class BuffTask
{
    public int buffId;
    public DataBuff dataBuff;
    public BuffRuleType ruleType;
    public BuffContinueType continueType;
    public float value;
    public float duration;
    public float remainTime;
    public int buffCount;
    //技能、障碍物来源，可为空
    public RacePlayerSkillInfo skillInfo;
    public DataObstaclePrefab obstacleData;
    public GameObject originGo;
    public SpeedBuffInfo speedBuffInfo;
    //buff_effect特效
    public GameObject effectGo;
    //属性类buff开始时加上的量，结束时减回
    public float appliedValue;
    public bool isEnd;

    /// <summary>
    /// True when the task counts down; Trigger tasks last until their source ends them. OneShot
    /// tasks have 0 left and end next frame.
    /// </summary>
    public bool IsTimed
    {
        get { return continueType != BuffContinueType.Trigger; }
    }
}
