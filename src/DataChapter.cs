using System;
using System.Collections.Generic;
using System.Security;

/// <summary>
/// Chapter of the level map: its scene, boss path, lighting and S-rank reward. levelList is filled
/// by DataLevel.initWithXml as the levels of this chapter are read.
/// </summary>
public class DataChapter
{
    public int chapterId;
    public string chapterName;
    public string chapterShortName;
    public string chapterScene;
    public int bossAvatarId;
    /// <summary>Waypoint indexes the boss stops at, in order; the two lists below run parallel.</summary>
    public List<int> bossWpList = new List<int>();
    public List<int> bossFixDirectionList = new List<int>();
    public List<int> bossRotateList = new List<int>();
    public int rewardRankSCount;
    public string chapterUiReward;
    public int fogType;
    /// <summary>"r,g,b,a" in 0-255, or "-1" for no fog.</summary>
    public string fogColor;
    public float fogDensity;
    public string ambientLight;
    public int lightmapCount;
    public string lightmapName;
    public List<DataLevel> levelList = new List<DataLevel>();

    private RewardLocalCollection collection_;

    /// <summary>
    /// Reward for reaching rewardRankSCount S ranks. Built on first use, since its rewards may
    /// refer to tables read after this one.
    /// </summary>
    public RewardLocalCollection collection
    {
        get
        {
            if (collection_ == null)
            {
                collection_ = string.IsNullOrEmpty(chapterUiReward)
                    ? new RewardLocalCollection(new RewardItem[0])
                    : new RewardLocalCollection(chapterUiReward);
            }
            return collection_;
        }
    }

    public void initWithXml(SecurityElement child)
    {
        chapterId = int.Parse(child.Attribute("chapter_id"));
        chapterName = child.Attribute("chapter_name");
        chapterShortName = child.Attribute("chapter_short_name");
        chapterScene = child.Attribute("chapter_scene");
        bossAvatarId = int.Parse(child.Attribute("boss_avatar_id"));
        ParseIntList(child.Attribute("boss_wp"), bossWpList);
        ParseIntList(child.Attribute("boss_fix_direction"), bossFixDirectionList);
        ParseIntList(child.Attribute("boss_rotate"), bossRotateList);
        rewardRankSCount = int.Parse(child.Attribute("reward_rank_s_count"));
        chapterUiReward = child.Attribute("chapter_ui_reward");
        fogType = int.Parse(child.Attribute("fog_type"));
        fogColor = child.Attribute("fog_color");
        fogDensity = float.Parse(child.Attribute("fog_density"));
        ambientLight = child.Attribute("ambient_light");
        lightmapCount = int.Parse(child.Attribute("lightmap_count"));
        lightmapName = child.Attribute("lightmap_name");
    }

    /// <summary>Comma-separated ints, e.g. "12,30,45"; empty gives an empty list.</summary>
    private static void ParseIntList(string str, List<int> list)
    {
        list.Clear();
        if (string.IsNullOrEmpty(str))
            return;
        foreach (string item in str.Split(','))
        {
            list.Add(int.Parse(item));
        }
    }
}
