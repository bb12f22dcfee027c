/*
 * Holds one task definition from XML and derives display values from it. initWithXml stores the
 * raw attributes and then calls Init. Init turns taskUiReward into rewardLocal, takes the progress
 * cap maxValue from taskTarget, looks up ConditionLang for taskDesc and splits taskGroup into
 * groupArgs. DeepClone copies both the raw and the derived fields without calling Init again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
//任务数据
public class DataTask
{
    /// <summary>
    /// Target types whose maxValue is forced to 1, whatever number follows them in taskTarget.
    /// </summary>
    private static List<int> specialTargets = new List<int>() { 107, 108, 316 };
    public int taskId { get; set; }
    public int taskType { get; set; }
    public string taskPickCondition { get; set; }
    public string taskName { get; set; }
    public string taskDesc { get; set; }
    public int taskCharacterId { get; set; }
    public int taskLevelMode { get; set; }
    public int taskCountType { get; set; }
    public string taskIcon { get; set; }
    public string taskTarget { get; set; }
    public int taskReward { get; set; }
    public string taskUiReward { get; set; }
    public RewardLocalBase rewardLocal;
    public string taskGroup { get; set; }
    /// <summary>
    /// This stays (-1, -1) when task_group is empty, because Init only replaces it for a non-empty
    /// value.
    /// </summary>
    public SpawnBase groupArgs = new SpawnBase(-1, -1);
    public int taskWeight { get; set; }
    public string ConditionLang;
    public float maxValue;
    /// <summary>
    /// Init reads taskTarget, taskDesc, taskGroup and taskUiReward, which is why initWithXml calls
    /// it only after all attributes are stored.
    /// </summary>
    private void Init() {
        if (!string.IsNullOrEmpty(this.taskUiReward))
        {
            RewardItem rwd = ResourceManager.GetRewardFormatItemSimple(this.taskUiReward);
            this.rewardLocal = ResourceManager.PackRewardBasePara(rwd);
        }
        // taskTarget has the form type_value. "201_50" gives maxValue 50, while "107_3" gives 1
        // because 107 is in specialTargets. A special target needs only the first part, but any
        // other target throws without a second part.
        string[] blocksTarget = this.taskTarget.Split('_');
        
        if (DataTask.specialTargets.Contains(int.Parse(blocksTarget[0])))
        {
            this.maxValue = 1;
        }
        else {
            this.maxValue = int.Parse(blocksTarget[1]);
        }
        this.ConditionLang = ConfigDataModel.getInstance().GetBpWordById(this.taskDesc);
        if (!string.IsNullOrEmpty(this.taskGroup))
        {
            this.groupArgs = new SpawnBase(this.taskGroup);
        }
    }
    public void initWithXml(SecurityElement child)
    {
        this.taskId = int.Parse(child.Attribute("task_id"));
        this.taskType = int.Parse(child.Attribute("task_type"));
        this.taskPickCondition = child.Attribute("task_pick_condition");
        this.taskName = child.Attribute("task_name");
        this.taskDesc = child.Attribute("task_desc");
        this.taskCharacterId = int.Parse(child.Attribute("task_character_id"));
        this.taskLevelMode = int.Parse(child.Attribute("task_level_mode"));
        this.taskCountType = int.Parse(child.Attribute("task_count_type"));
        this.taskIcon = child.Attribute("task_icon");
        this.taskTarget = child.Attribute("task_target");
        this.taskReward = int.Parse(child.Attribute("task_reward"));
        this.taskUiReward = child.Attribute("task_ui_reward");
        this.taskGroup = child.Attribute("task_group");
        this.taskWeight = int.Parse(child.Attribute("task_weight"));
        this.Init();
    }
    /// <summary>
    /// The derived fields are copied as they stand, so the clone matches the source without
    /// repeating the reward parsing and word lookup done in Init. rewardLocal and groupArgs are
    /// assigned directly rather than rebuilt.
    /// </summary>
    public static DataTask DeepClone(DataTask srcData)
    {
        return new DataTask
        {
            taskId = srcData.taskId,
            taskType = srcData.taskType,
            taskPickCondition = srcData.taskPickCondition,
            taskName = srcData.taskName,
            taskDesc = srcData.taskDesc,
            taskCharacterId = srcData.taskCharacterId,
            taskLevelMode = srcData.taskLevelMode,
            taskCountType = srcData.taskCountType,
            taskIcon = srcData.taskIcon,
            taskTarget = srcData.taskTarget,
            taskReward = srcData.taskReward,
            taskUiReward = srcData.taskUiReward,
            taskGroup = srcData.taskGroup,
            taskWeight = srcData.taskWeight,
            rewardLocal = srcData.rewardLocal,
            groupArgs = srcData.groupArgs,
            ConditionLang = srcData.ConditionLang,
            maxValue = srcData.maxValue,
        };
    }

}
