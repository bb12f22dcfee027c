/*
 * Holds one nitro core row. initWithXml parses a SecurityElement's attributes into the public
 * fields. It then decodes the optional list attributes into the condition list, the evolve
 * rotation and scale, and the per-rabbit offset table that GetEffect1PosAdjust reads. Required
 * numeric attributes go through int.Parse, so a missing or non-numeric one throws and leaves the
 * object partly filled.
 */
using System;
using System.Collections.Generic;
using System.Security;
using UnityEngine;

/// <summary>
/// Nitro core definition: identity, tree position, unlock cost, chips, effects and model.
/// </summary>
public class DataCoreBase
{
    public int coreId;
    public string coreName;
    public string coreDesc;
    public CoreTreeType CoreType;
    public int previousId;
    public int coreChipId;
    public int coreChipCount;
    public string coreIcon;
    public string effect1;
    public string effect2;
    public int rabbitActType;
    public int animationType;
    public string modelPath;
    public int goldCost;
    public int diamonCost;
    public int coreDefaultStar;
    public NitroCoreProperty defaultPropertyl;
    /// <summary>Each entry is {condType, param}, condType being a LevelUpCondType.</summary>
    public List<int[]> coreConditions = new List<int[]>();
    public Vector3 coreEvoRocate;
    /// <summary>
    /// Defaults to one so that a core without core_evo_scale keeps its model's size; coreEvoRocate
    /// stays zero in the same case.
    /// </summary>
    public Vector3 coreEvoScale = Vector3.one;
    private Dictionary<int, Vector3> effect1PosAdjust = new Dictionary<int, Vector3>();

    /// <summary>
    /// Local offset of the effect1 head effect for the given rabbit; zero when the rabbit has no
    /// entry in effect1_pos_adjust.
    /// </summary>
    public Vector3 GetEffect1PosAdjust(int rabbitId)
    {
        Vector3 pos;
        if (effect1PosAdjust.TryGetValue(rabbitId, out pos))
        {
            return pos;
        }
        return Vector3.zero;
    }

    public void initWithXml(SecurityElement child)
    {
        coreId = int.Parse(child.Attribute("core_id"));
        coreName = child.Attribute("core_name");
        coreDesc = child.Attribute("core_desc");
        // The cast accepts any number, so an id outside CoreTreeType's named values is kept as it
        // is.
        CoreType = (CoreTreeType)int.Parse(child.Attribute("core_type"));
        previousId = int.Parse(child.Attribute("previous_id"));
        coreChipId = int.Parse(child.Attribute("core_chip_id"));
        coreChipCount = int.Parse(child.Attribute("core_chip_count"));
        coreIcon = child.Attribute("core_icon");
        effect1 = child.Attribute("effect1");
        effect2 = child.Attribute("effect2");
        rabbitActType = int.Parse(child.Attribute("rabbit_act_type"));
        animationType = int.Parse(child.Attribute("animation_type"));
        modelPath = child.Attribute("model_path");
        goldCost = int.Parse(child.Attribute("gold_cost"));
        diamonCost = int.Parse(child.Attribute("diamon_cost"));
        coreDefaultStar = int.Parse(child.Attribute("core_default_star"));

        // default_property is "attrId_value" pairs joined by commas, e.g. "2001_300,2003_150".
        string property = child.Attribute("default_property");
        // When the attribute is empty or absent, defaultPropertyl is left as it was.
        if (!string.IsNullOrEmpty(property))
        {
            defaultPropertyl.ConstructProperty(property);
        }
        // core_conditions is "condType_param" pairs joined by commas, e.g. "1_3,2_10".
        string conditions = child.Attribute("core_conditions");
        if (!string.IsNullOrEmpty(conditions))
        {
            // Entries are appended, so parsing twice into one object duplicates them; "1_3,2_10"
            // adds {1, 3} and {2, 10}, and an item without '_' throws at parts[1].
            foreach (string item in conditions.Split(','))
            {
                string[] parts = item.Split('_');
                coreConditions.Add(new int[] { int.Parse(parts[0]), int.Parse(parts[1]) });
            }
        }
        // Vectors are "x,y,z".
        string rocate = child.Attribute("core_evo_rocate");
        if (!string.IsNullOrEmpty(rocate))
        {
            coreEvoRocate = BpUtil.GetVectorWithStr(rocate);
        }
        string scale = child.Attribute("core_evo_scale");
        if (!string.IsNullOrEmpty(scale))
        {
            coreEvoScale = BpUtil.GetVectorWithStr(scale);
        }
        // effect1_pos_adjust is "rabbitId_x_y_z" entries joined by commas, e.g. "11_0_0.2_0,14_0_0.35_0".
        string adjust = child.Attribute("effect1_pos_adjust");
        if (!string.IsNullOrEmpty(adjust))
        {
            // A repeated rabbit id keeps its last entry, and "11_0_0.2_0" stores (0, 0.2, 0) under
            // 11. float.Parse follows the current culture, so the decimal separator it expects
            // depends on that culture.
            foreach (string item in adjust.Split(','))
            {
                string[] parts = item.Split('_');
                effect1PosAdjust[int.Parse(parts[0])] = new Vector3(float.Parse(parts[1]), float.Parse(parts[2]), float.Parse(parts[3]));
            }
        }
    }
}
