

    /// <summary>
    /// Values skip 23 and 32 to 34, and SetGuideArrowWidget stands apart at 99. A new event needs a
    /// number not already used.
    /// </summary>
    public enum DalsarexEventType
    {
        ShowCanvas = 0,
        CloseCanvas = 1,
		GoLevelDetail = 2,//界面跳转
		EnterLevel = 3,//选中关卡
		RabbitUpgrade = 4,	//兔子进化
        RabbitSelected=5,//兔子选中
		GuideSpriteClose = 6,//引擎镜头引导结束
        RabbitEvolute = 7, //兔子进化
        BuyRaceItem = 8,//购买道具
        GoEndless = 9, //进入无尽之路
        EquipForge = 10, //装备锻造
		EquipSelect = 11,//装备选中
		EquipUpgrade = 12,//装备升级
		GoLadder = 13, //配置阶梯界面
        SelectAvatar = 14,//兔子选择头像
        SystemUnlock = 15, //系统解锁
        EquipWear = 16, //装备穿戴
		EquipForgeOpen = 17, //装备锻造打开时发送
		EquipUpgradeOpen = 18, //装备升级打开时发送
		RabbitSelectedOpen = 19, //兔子组选中界面打开时发送
		AcheiveOpen = 20, //成就打开时发送
		RaceItemBuffDetail = 21,
		RabbitAvatarOpen = 22,
		EquipForgeConfirm= 24, //装备界面mainWindows确认发送
		GetReward=25,//领取奖励成功发送
		CoreForge = 26, //核心锻造
		CoreSelect = 27,//核心选中
		CoreUpgrade = 28,//核心升级
        CoreTabSelect = 29,//核心TAB选择
        EquipTabSelect = 30,//装备TAB选择
        CoreWear = 31, //核心穿戴
        RabbitInfoTabOpen = 35, //兔子详细打开时发送
        RabbitSelectWithUpgrade = 36,//升级完成后选择兔子

        SetGuideArrowWidget=99,//设置指示箭头
    }

    //IDalsarexEventArgs 是系统事件参数的结构
    public interface IDalsarexEventArgs
    {
        /// <summary>
        /// This takes the interface type, so an implementation can be handed arguments of another
        /// concrete type. It has to check the type before casting.
        /// </summary>
        bool ArgsEquals(IDalsarexEventArgs args); //事件参数的比较函数
    }
