/*
 * Holds one nitro stage row from XML and expands its underscore-separated buff id string into
 * integers.
 */
using System;
using System.Collections.Generic;
using System.Security;

public class DataNitro
{
    #region Properties
    public int nitroStage { get; set; }
    public string nitroName { get; set; }
    public string effectBuffIds { get; set; }
    public float actionDuration { get; set; }
    public string effectActionPrefab { get; set; }
    #endregion

    public List<int> buffList = new List<int>();
    #region Methods

    public void initWithXml(SecurityElement child)
    {
        nitroStage = int.Parse(child.Attribute("nitro_stage"));
        nitroName = child.Attribute("nitro_name");
        effectBuffIds = child.Attribute("effect_buff_ids");
        actionDuration = float.Parse(child.Attribute("action_duration"));
        effectActionPrefab = child.Attribute("effect_action_prefab");

        // A value such as "3_7" yields buffList [3, 7]. A null or empty string leaves the list
        // empty, and a non-integer part throws.
        if (effectBuffIds != null && effectBuffIds.Length > 0)
        {
            string[] strs = effectBuffIds.Split('_');
            foreach (var item in strs)
            {
                buffList.Add(int.Parse(item));
            }
        }
    }

    /// <summary>
    /// Only the five properties are copied, so the clone's buffList starts empty even when
    /// effectBuffIds is set.
    /// </summary>
    public static DataNitro DeepClone(DataNitro srcData)
    {
        DataNitro cloneData = new DataNitro()
        {
            nitroStage = srcData.nitroStage,
            nitroName = srcData.nitroName,
            effectBuffIds = srcData.effectBuffIds,
            actionDuration = srcData.actionDuration,
            effectActionPrefab = srcData.effectActionPrefab
        };
        return cloneData;
    }

    #endregion
}
