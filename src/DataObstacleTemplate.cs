/*
 * Builds one placed obstacle from an XML element. Type, id, position and rotation are required,
 * while the key waypoint index and the trigger settings are optional and fall back to defaults.
 */
using System;
using UnityEngine;
using System.Security;

public class DataObstacleTemplate
{
    #region Properties
    public Vector3 position;
    public Vector3 rotation;
    /// <summary>
    /// Not set by initWithXml, so it stays at Vector3's zero default after loading.
    /// </summary>
    public Vector3 scale;
    public int obstacleType;
    public int obstacleId;
    public bool perfectTriggerActive;
    public bool goodTriggerActive;
    public float goodTriggerY;
    public float goodTriggerScaleY;
    public int keyWpIndex;
    #endregion

    #region Methods

    public void initWithXml(SecurityElement child)
    {
        obstacleType = int.Parse(child.Attribute("obstacle_type"));
        obstacleId = int.Parse(child.Attribute("obstacle_id"));
        position = new Vector3(
            float.Parse(child.Attribute("pos_x")),
            float.Parse(child.Attribute("pos_y")),
            float.Parse(child.Attribute("pos_z")));
        rotation = new Vector3(
            float.Parse(child.Attribute("rocation_x")),
            float.Parse(child.Attribute("rocation_y")),
            float.Parse(child.Attribute("rocation_z")));
        int keyWpIndex = 0;
        // A missing or malformed key_wp_index gives 0, because TryParse sets its result to 0 on
        // failure.
        int.TryParse(child.Attribute("key_wp_index"), out keyWpIndex);
        this.keyWpIndex = keyWpIndex;
        perfectTriggerActive = true;
        string strparam = child.Attribute("p_trigger");
        // The default of true applies only when the attribute is absent. If the attribute is
        // present but is not "true" or "false", TryParse sets the value to false.
        if (strparam != null)
        {
            bool.TryParse(strparam, out perfectTriggerActive);
        }
        goodTriggerActive = true;
        strparam = child.Attribute("g_trigger");
        if (strparam != null)
        {
            bool.TryParse(strparam, out goodTriggerActive);
        }
        // float.MaxValue is kept only when g_trigger_y is absent; a present but unparsable value
        // becomes 0 instead. g_trigger_sy follows the same rule.
        goodTriggerY = float.MaxValue;
        strparam = child.Attribute("g_trigger_y");
        if (strparam != null)
        {
            float.TryParse(strparam, out goodTriggerY);
        }
        goodTriggerScaleY = float.MaxValue;
        strparam = child.Attribute("g_trigger_sy");
        if (strparam != null)
        {
            float.TryParse(strparam, out goodTriggerScaleY);
        }
       
    }

    #endregion
}
