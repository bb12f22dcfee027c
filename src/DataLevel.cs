/*
 * Describes one level row from XML and derives from it a scene type, a night flag, a UI target
 * type, spawn conditions, a reward list and talk ids. initWithXml reads all attributes and runs
 * InitCondition on the loaded values. It then registers the level with its chapter through
 * ConfigDataModel and splits bubbleTalk. SpendLevelStamina charges the level's stamina cost, and
 * DeepClone copies the attribute-backed properties.
 */
using System;
using System.Collections.Generic;
using System.Security;

public class DataLevel
{
    #region Properties
    public int levelId { get; set; }
    public int chapterId { get; set; }
    public string levelWp { get; set; }
    public string levelObstacle { get; set; }
    public int levelShortName { get; set; }
    public string levelName { get; set; }
    public int levelType { get; set; }
    public int levelMode { get; set; }
    public int levelNumber { get; set; }
    public int levelSpacing { get; set; }
    public int levelOffest { get; set; }
    public string levelCondition { get; set; }
    public int levelVitCost { get; set; }
    public string levelOneTarget { get; set; }
    public string levelTwoTarget { get; set; }
    public string levelThreeTarget { get; set; }
    public string levelUiReward { get; set; }
    public int levelOneReward { get; set; }
    public int levelTwoReward { get; set; }
    public int levelThreeReward { get; set; }
    public int levelMaxCoin { get; set; }
    public int levelUnlockEquip { get; set; }
    public string levelClean { get; set; }
    public int levelSceneResId { get; set; }
    public int levelIsRookie { get; set; }
    public float levelTime { get; set; }
    public float levelDamageFactor { get; set; }
    public int levelPointX { get; set; }
    public int levelPointY { get; set; }
    public string levelStory { get; set; }
    public int shipPart { get; set; }
    public string camFixPos { get; set; }
    public string bubbleTalk { get; set; }
    #endregion
    /// <summary>
    /// Parsed from levelCondition as id/para pairs; stays null when that string is empty.
    /// </summary>
    public SpawnBase[] condition;
    public Level2DModelType resType;
    public LevelUITargetType targetType;
    public bool isNight;
    /// <summary>
    /// Talk ids from bubbleTalk, kept as strings in the order they appear in the attribute.
    /// </summary>
    public List<string> talkList = new List<string>();

    public List<RewardLocalBase> rewardList = new List<RewardLocalBase>();
    #region Methods

    public void SpendLevelStamina()
    {
        // Uses the cost loaded from level_vit_cost, so the charge is only meaningful after
        // initWithXml has run.
        ResourceManager.SpendNoCheck(ResType.Stamina, levelVitCost);
    }

    void InitCondition()
    {
        // levelSceneResId packs two values: the digits above the units give the scene type and the
        // last digit the variant. For example, 23 gives type 2 and digit 3, while 21 gives type 2
        // with isNight true.
        resType = (Level2DModelType)(levelSceneResId / 10);
        // Same as levelSceneResId % 10 for non-negative ids.
        int id = levelSceneResId - (levelSceneResId / 10) * 10;
        isNight = (id == 1);
        LevelType tp = (LevelType)levelType;
        // Normal levels take their target type straight from levelMode, and the three other listed
        // types map to fixed values. Any other level type leaves targetType at its default.
        switch(tp)
        {
            case LevelType.Normal:
                targetType = (LevelUITargetType)levelMode;
                break;
            case LevelType.New:
                targetType = LevelUITargetType.level_ui_new;
                break;
            case LevelType.Reward:
                targetType = LevelUITargetType.level_ui_reward;
                break;
            case LevelType.Adorn:
                targetType = LevelUITargetType.level_ui_adorn;
                break;
        }
        if (!string.IsNullOrEmpty(levelCondition))
        {
            // The format is id_para pairs separated by commas, so "3_5,7_1" gives two entries,
            // (3,5) and (7,1). Each pair must have two integer parts, or parsing throws.
            string[] itemList = levelCondition.Split(',');
            condition = new SpawnBase[itemList.Length];
            for (int i = 0; i < itemList.Length; i++)
            {
                string[] itemArrs = itemList[i].Split('_');
                condition[i].id = int.Parse(itemArrs[0]);
                condition[i].para = int.Parse(itemArrs[1]);
            }
        }
        if (!string.IsNullOrEmpty(levelUiReward))
        {
            // Each reward is packed and appended to rewardList in the order GetRewardFormatItems
            // returns them.
            RewardItem[] rItems = ResourceManager.GetRewardFormatItems(levelUiReward);
            for (int i = 0; i < rItems.Length; i++) 
            {
                rewardList.Add(ResourceManager.PackRewardBasePara(rItems[i]));
            }
        }
    }

    public void initWithXml(SecurityElement child)
    {
        levelId = int.Parse(child.Attribute("level_id"));
        chapterId = int.Parse(child.Attribute("chapter_id"));
        levelWp = child.Attribute("level_wp");
        levelObstacle = child.Attribute("level_obstacle");
        levelShortName = int.Parse(child.Attribute("level_short_name"));
        levelName = child.Attribute("level_name");
        levelType = int.Parse(child.Attribute("level_type"));
        levelMode = int.Parse(child.Attribute("level_mode"));
        levelNumber = int.Parse(child.Attribute("level_number"));
        levelSpacing = int.Parse(child.Attribute("level_spacing"));
        levelOffest = int.Parse(child.Attribute("level_offest"));
        levelCondition = child.Attribute("level_condition");
        levelVitCost = int.Parse(child.Attribute("level_vit_cost"));
        levelOneTarget = child.Attribute("level_one_target");
        levelTwoTarget = child.Attribute("level_two_target");
        levelThreeTarget = child.Attribute("level_three_target");
        levelUiReward = child.Attribute("level_ui_reward");
        levelOneReward = int.Parse(child.Attribute("level_one_reward"));
        levelTwoReward = int.Parse(child.Attribute("level_two_reward"));
        levelThreeReward = int.Parse(child.Attribute("level_three_reward"));
        levelMaxCoin = int.Parse(child.Attribute("level_max_coin"));
        levelUnlockEquip = int.Parse(child.Attribute("level_unlock_equip"));
        levelClean = child.Attribute("level_clean");
        levelSceneResId = int.Parse(child.Attribute("level_scene_res_id"));
        levelIsRookie = int.Parse(child.Attribute("level_is_rookie"));
        // float.Parse uses the current culture, so decimal separators in the config must match it.
        levelTime = float.Parse(child.Attribute("level_time"));
        levelDamageFactor = float.Parse(child.Attribute("level_damage_factor"));
        levelPointX = int.Parse(child.Attribute("level_point_X"));
        levelPointY = int.Parse(child.Attribute("level_point_Y"));
        levelStory = child.Attribute("level_story");
        shipPart = int.Parse(child.Attribute("ship_part"));
        camFixPos = child.Attribute("cam_fix_pos");
        bubbleTalk = child.Attribute("bubble_talk");
        // Runs after every attribute is read because it depends on levelSceneResId, levelType,
        // levelMode, levelCondition and levelUiReward.
        InitCondition();
        // Chapter id 0 means no chapter. The level is linked only if its chapter is already
        // loaded, so chapters must be read before levels for levelList to fill.
        if (chapterId != 0) {
            DataChapter chapter = ConfigDataModel.getInstance().GetChapter(chapterId);
            if(chapter != null)
            {
                chapter.levelList.Add(this);
            }
        }
        if (!string.IsNullOrEmpty(bubbleTalk) ) {
            // Comma-separated talk ids are stored as-is, so "12,15" gives two strings.
            string[] splitTalkId = bubbleTalk.Split(',');
            for(int i = 0; i < splitTalkId.Length; i++)
            {
                talkList.Add(splitTalkId[i]);
            }  
        }
    }

    /// <summary>
    /// The clone carries only the XML properties. condition, rewardList, talkList, resType,
    /// targetType and isNight keep their defaults, and the clone is not added to any chapter.
    /// </summary>
    public static DataLevel DeepClone(DataLevel srcData)
    {
        DataLevel cloneData = new DataLevel()
        {
            levelId = srcData.levelId,
            chapterId = srcData.chapterId,
            levelWp = srcData.levelWp,
            levelObstacle = srcData.levelObstacle,
            levelShortName = srcData.levelShortName,
            levelName = srcData.levelName,
            levelType = srcData.levelType,
            levelMode = srcData.levelMode,
            levelNumber = srcData.levelNumber,
            levelSpacing = srcData.levelSpacing,
            levelOffest = srcData.levelOffest,
            levelCondition = srcData.levelCondition,
            levelVitCost = srcData.levelVitCost,
            levelOneTarget = srcData.levelOneTarget,
            levelTwoTarget = srcData.levelTwoTarget,
            levelThreeTarget = srcData.levelThreeTarget,
            levelUiReward = srcData.levelUiReward,
            levelOneReward = srcData.levelOneReward,
            levelTwoReward = srcData.levelTwoReward,
            levelThreeReward = srcData.levelThreeReward,
            levelMaxCoin = srcData.levelMaxCoin,
            levelUnlockEquip = srcData.levelUnlockEquip,
            levelClean = srcData.levelClean,
            levelSceneResId = srcData.levelSceneResId,
            levelIsRookie = srcData.levelIsRookie,
            levelTime = srcData.levelTime,
            levelDamageFactor = srcData.levelDamageFactor,
            levelPointX = srcData.levelPointX,
            levelPointY = srcData.levelPointY,
            levelStory = srcData.levelStory,
            shipPart = srcData.shipPart,
            camFixPos = srcData.camFixPos,
            bubbleTalk = srcData.bubbleTalk
        };
        return cloneData;
    }

    #endregion
}
