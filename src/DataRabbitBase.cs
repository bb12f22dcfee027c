using System;
using System.Collections.Generic;
using System.Security;

/// <summary>
/// Character (rabbit) definition: names and icons, race tuning, sounds and skill groups.
/// </summary>
public class DataRabbitBase
{
    public int rabbitId;
    public string rabbitName;
    public string rabbitDesc;
    public string rabbitHeadIcon;
    public string rabbitBgIcon;
    public string rabbitRewardIcon;
    public int rabbitOrder;
    public int rabbitType;
    public int rabbitChipId;
    public int defaultAvId;
    public int maxLvl;
    public float readySpeed;
    public float scaleFactor;
    public float climbZAdjust;
    public float headYAdjust;
    public float flyCamUp;
    public float flyCamForward;
    /// <summary>Nitro capsule "x,y,z,radius,height,direction" per core act type 1, 2 and other.</summary>
    public string capsuleAdjust1;
    public string capsuleAdjust2;
    public string capsuleAdjust3;
    public string soundIdle1;
    public string soundIdle2;
    public string soundPerfect;
    public string soundNitro;
    public string soundHit;
    /// <summary>
    /// Rabbit skill chains, one per group (at least two slots); a group with no skills is null.
    /// </summary>
    public LinkedList<int>[] skillClassify;

    public void initWithXml(SecurityElement child)
    {
        rabbitId = int.Parse(child.Attribute("rabbit_id"));
        rabbitName = child.Attribute("rabbit_name");
        rabbitDesc = child.Attribute("rabbit_desc");
        rabbitHeadIcon = child.Attribute("rabbit_head_icon");
        rabbitBgIcon = child.Attribute("rabbit_bg_icon");
        rabbitRewardIcon = child.Attribute("rabbit_reward_icon");
        rabbitOrder = int.Parse(child.Attribute("rabbit_order"));
        rabbitType = int.Parse(child.Attribute("rabbit_type"));
        rabbitChipId = int.Parse(child.Attribute("rabbit_chip_id"));
        defaultAvId = int.Parse(child.Attribute("default_av_id"));
        maxLvl = int.Parse(child.Attribute("max_lvl"));
        readySpeed = float.Parse(child.Attribute("ready_speed"));
        scaleFactor = float.Parse(child.Attribute("scale_factor"));
        climbZAdjust = float.Parse(child.Attribute("climb_z_adjust"));
        headYAdjust = float.Parse(child.Attribute("head_y_adjust"));
        flyCamUp = float.Parse(child.Attribute("fly_cam_up"));
        flyCamForward = float.Parse(child.Attribute("fly_cam_forward"));
        capsuleAdjust1 = child.Attribute("capsule_adjust1");
        capsuleAdjust2 = child.Attribute("capsule_adjust2");
        capsuleAdjust3 = child.Attribute("capsule_adjust3");
        soundIdle1 = child.Attribute("sound_idle1");
        soundIdle2 = child.Attribute("sound_idle2");
        soundPerfect = child.Attribute("sound_perfect");
        soundNitro = child.Attribute("sound_nitro");
        soundHit = child.Attribute("sound_hit");

        // rabbit_skill holds the groups joined by commas, each a chain of rabbit skill ids joined
        // by underscores, from first to last: "101_102,201_202". An empty group ("101_102,") stays null.
        string[] groups = string.IsNullOrEmpty(child.Attribute("rabbit_skill")) ? new string[0] : child.Attribute("rabbit_skill").Split(',');
        skillClassify = new LinkedList<int>[Math.Max(2, groups.Length)];
        for (int i = 0; i < groups.Length; i++)
        {
            if (string.IsNullOrEmpty(groups[i]))
                continue;
            skillClassify[i] = new LinkedList<int>();
            foreach (string id in groups[i].Split('_'))
            {
                skillClassify[i].AddLast(int.Parse(id));
            }
        }
    }
}
