using UnityEngine;


    /// <summary>
    /// Values start at 1, so a default of 0 matches no member.
    /// </summary>
    public enum DevilTalkType
    {
        DefaultRandom = 1, //开始随机
        FlyRandom = 2, //降落飞机
        Level = 3, //关卡配置
		SingleRandom = 4,//关卡进入随机对话
    }
