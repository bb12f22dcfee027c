/*
 * Holds one obstacle prefab row from XML, covering the prefab name, spawn, movement, cooldown and
 * refresh settings, and its buff ids. initWithXml reads every attribute and then expands buffId
 * into buffList. DeepClone copies the scalar and string properties only.
 */
using System;
using System.Collections.Generic;
using System.Security;

public class DataObstaclePrefab
{
    #region Properties
    public int obstacleType { get; set; }
    public int obstacleId { get; set; }
    public string desc { get; set; }
    public string prefabName { get; set; }
    public string buffId { get; set; }
    public int fruitType { get; set; }
    public float bornHeight { get; set; }
    public float bornDelayTime { get; set; }
    public int bornKeyWpDiff { get; set; }
    public float duration { get; set; }
    public int moveType { get; set; }
    public int moveDirection { get; set; }
    public int moveLoop { get; set; }
    public float moveDist { get; set; }
    public float moveSpeed { get; set; }
    public float moveTriggerDist { get; set; }
    public int coolType { get; set; }
    public int canMagnet { get; set; }
    public int canDestory { get; set; }
    public float refreshTime { get; set; }
    public string luaFuncName { get; set; }
    #endregion

    /// <summary>
    /// Integer buff ids parsed from buffId; stays empty when buffId is null or empty.
    /// </summary>
    public List<int> buffList = new List<int>();
    #region Methods

    public void initWithXml(SecurityElement child)
    {
        // All int and float attributes are required. Parse throws if one is absent or malformed,
        // which stops loading of this element.
        obstacleType = int.Parse(child.Attribute("obstacle_type"));
        obstacleId = int.Parse(child.Attribute("obstacle_id"));
        desc = child.Attribute("desc");
        prefabName = child.Attribute("prefab_name");
        buffId = child.Attribute("buff_id");
        fruitType = int.Parse(child.Attribute("fruit_type"));
        // float.Parse follows the current culture, so the config's decimal separator has to match
        // it.
        bornHeight = float.Parse(child.Attribute("born_height"));
        bornDelayTime = float.Parse(child.Attribute("born_delay_time"));
        bornKeyWpDiff = int.Parse(child.Attribute("born_key_wp_diff"));
        duration = float.Parse(child.Attribute("duration"));
        moveType = int.Parse(child.Attribute("move_type"));
        moveDirection = int.Parse(child.Attribute("move_direction"));
        moveLoop = int.Parse(child.Attribute("move_loop"));
        moveDist = float.Parse(child.Attribute("move_dist"));
        moveSpeed = float.Parse(child.Attribute("move_speed"));
        moveTriggerDist = float.Parse(child.Attribute("move_trigger_dist"));
        coolType = int.Parse(child.Attribute("cool_type"));
        // Flag-like values such as canMagnet and canDestory are kept as the ints read; this code
        // attaches no meaning to them.
        canMagnet = int.Parse(child.Attribute("can_magnet"));
        canDestory = int.Parse(child.Attribute("can_destory"));
        refreshTime = float.Parse(child.Attribute("refresh_time"));
        luaFuncName = child.Attribute("lua_func_name");

        // A buffId such as "2_5_9" becomes [2, 5, 9] in that order, and duplicate ids are kept.
        if (buffId != null && buffId.Length > 0)
        {
            string[] strs = buffId.Split('_');
            foreach (var item in strs)
            {
                buffList.Add(int.Parse(item));
            }
        }
    }
    
    /// <summary>
    /// buffList is not copied, so the clone's list is empty even when buffId is set.
    /// </summary>
    public static DataObstaclePrefab DeepClone(DataObstaclePrefab srcData)
    {
        DataObstaclePrefab cloneData = new DataObstaclePrefab()
        {
            obstacleType = srcData.obstacleType,
            obstacleId = srcData.obstacleId,
            desc = srcData.desc,
            prefabName = srcData.prefabName,
            buffId = srcData.buffId,
            fruitType = srcData.fruitType,
            bornHeight = srcData.bornHeight,
            bornDelayTime = srcData.bornDelayTime,
            bornKeyWpDiff = srcData.bornKeyWpDiff,
            duration = srcData.duration,
            moveType = srcData.moveType,
            moveDirection = srcData.moveDirection,
            moveLoop = srcData.moveLoop,
            moveDist = srcData.moveDist,
            moveSpeed = srcData.moveSpeed,
            moveTriggerDist = srcData.moveTriggerDist,
            coolType = srcData.coolType,
            canMagnet = srcData.canMagnet,
            canDestory = srcData.canDestory,
            refreshTime = srcData.refreshTime,
            luaFuncName = srcData.luaFuncName
        };
        return cloneData;
    }

    #endregion
}
