/*
 * Represents one ladder rank row from XML plus the display data derived from it. initWithXml reads
 * every attribute and then calls Init. Init builds the season and level reward collections from
 * their strings and converts the name colour string into a Unity Color. Because Init reads the UI
 * string properties, it must run after they are set. DeepClone copies only the attribute-backed
 * properties.
 */
using UnityEngine;
using System;
using System.Security;

public class DataLadderLevel
{
    #region Properties
    public int ladderId { get; set; }
    public string ladderLevel { get; set; }
    public int ladderType { get; set; }
    public int ladderIsLoseStar { get; set; }
    public int ladderIsWinEffect { get; set; }
    public int ladderLevelReward { get; set; }
    public int ladderSeasonReward { get; set; }
    public int ladderMatchReward { get; set; }
    public int ladderLevelStar { get; set; }
    public string ladderUiName { get; set; }
    public string ladderUiNameColor { get; set; }
    public string ladderUiLevelIcon { get; set; }
    public string ladderUiLevelReward { get; set; }
    public string ladderUiSeasonReward { get; set; }
    #endregion
    /// <summary>
    /// Built by Init only when ladderUiSeasonReward is non-empty; otherwise it stays null, so
    /// readers must handle a missing collection. levelCollection follows the same rule for
    /// ladderUiLevelReward.
    /// </summary>
    public RewardLocalCollection seasonCollection;
    public RewardLocalCollection levelCollection;
    /// <summary>
    /// Text colour parsed from ladderUiNameColor. It stays at the default Color when that string is
    /// null or empty.
    /// </summary>
    public Color fontCol;

    private void Init()
    {
        if (!string.IsNullOrEmpty(ladderUiSeasonReward))
        {
            seasonCollection = new RewardLocalCollection(ladderUiSeasonReward);
        }
        if (!string.IsNullOrEmpty(ladderUiLevelReward))
        {
            levelCollection = new RewardLocalCollection(ladderUiLevelReward);
        }
        if (!string.IsNullOrEmpty(ladderUiNameColor))
        {
            string[] colors = ladderUiNameColor.Split('_');
            // The components are 0–255 values divided by 255 in float arithmetic, so "255_128_0"
            // gives (1, about 0.502, 0). The three-argument constructor leaves alpha at 1. At
            // least three parts are needed, or indexing throws.
            fontCol = new Color(float.Parse(colors[0]) / 255, float.Parse(colors[1]) / 255, float.Parse(colors[2]) / 255);
        }
    }

    #region Methods

    public void initWithXml(SecurityElement child)
    {
        ladderId = int.Parse(child.Attribute("ladder_id"));
        ladderLevel = child.Attribute("ladder_level");
        ladderType = int.Parse(child.Attribute("ladder_type"));
        ladderIsLoseStar = int.Parse(child.Attribute("ladder_is_lose_star"));
        ladderIsWinEffect = int.Parse(child.Attribute("ladder_is_win_effect"));
        ladderLevelReward = int.Parse(child.Attribute("ladder_level_reward"));
        ladderSeasonReward = int.Parse(child.Attribute("ladder_season_reward"));
        ladderMatchReward = int.Parse(child.Attribute("ladder_match_reward"));
        ladderLevelStar = int.Parse(child.Attribute("ladder_level_star"));
        ladderUiName = child.Attribute("ladder_ui_name");
        ladderUiNameColor = child.Attribute("ladder_ui_name_color");
        ladderUiLevelIcon = child.Attribute("ladder_ui_level_icon");
        ladderUiLevelReward = child.Attribute("ladder_ui_level_reward");
        ladderUiSeasonReward = child.Attribute("ladder_ui_season_reward");
        // Must come last because Init reads the reward and colour strings set above.
        Init();
    }

    /// <summary>
    /// Init is not run on the clone, so seasonCollection, levelCollection and fontCol keep their
    /// defaults there.
    /// </summary>
    public static DataLadderLevel DeepClone(DataLadderLevel srcData)
    {
        DataLadderLevel cloneData = new DataLadderLevel()
        {
            ladderId = srcData.ladderId,
            ladderLevel = srcData.ladderLevel,
            ladderType = srcData.ladderType,
            ladderIsLoseStar = srcData.ladderIsLoseStar,
            ladderIsWinEffect = srcData.ladderIsWinEffect,
            ladderLevelReward = srcData.ladderLevelReward,
            ladderSeasonReward = srcData.ladderSeasonReward,
            ladderMatchReward = srcData.ladderMatchReward,
            ladderLevelStar = srcData.ladderLevelStar,
            ladderUiName = srcData.ladderUiName,
            ladderUiNameColor = srcData.ladderUiNameColor,
            ladderUiLevelIcon = srcData.ladderUiLevelIcon,
            ladderUiLevelReward = srcData.ladderUiLevelReward,
            ladderUiSeasonReward = srcData.ladderUiSeasonReward
        };
        return cloneData;
    }

    #endregion
    
}
