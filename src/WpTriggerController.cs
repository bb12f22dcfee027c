/*
 * Prepares and places the obstacles that waypoint triggers spawn. PreloadTriggerInfo has to run
 * over the triggers before InitTriggerObsPool, which sizes pooled prefabs from what was recorded,
 * or uses a fixed set in Endless mode. GenObstacle takes obstacles for a trigger from
 * ObstacleManager and sets them on the waypoint path ahead of the player, and removeTriggerObs
 * returns instances to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using DG.Tweening;

public class WpTriggerController : MonoBehaviour
{
    private bool _hasMissile;
    private bool _hasBarrel;
    /// <summary>
    /// Maps each prefab name to the largest count a single trigger needs, kept across all preloaded
    /// triggers.
    /// </summary>
    private Dictionary<string, int> _prefabDict = new Dictionary<string, int>();

    public static WpTriggerController getInstance()
    {
        WpTriggerController wpTriggerController = Singleton.getInstance("WpTriggerController") as WpTriggerController;
        return wpTriggerController;
    }

    public void PreloadTriggerInfo(TriggerInfo triggerInfo)
    {
        Dictionary<string, int> tmpDict = new Dictionary<string, int>();
        // obstacleTypeArr and obstacleIdArr are read in parallel, so the id array has to be at
        // least as long as the type array.
        for (int i = 0; i < triggerInfo.obstacleTypeArr.Length; i++)
        {
            int obstacleType = triggerInfo.obstacleTypeArr[i];
            int obstacleId = triggerInfo.obstacleIdArr[i];
            DataObstaclePrefab dataObstaclePrefab = ConfigDataModel.getInstance().GetObstacleEle(obstacleType, obstacleId);
            if (tmpDict.ContainsKey(dataObstaclePrefab.prefabName))
            {
                tmpDict[dataObstaclePrefab.prefabName]++;
            }
            else
            {
                tmpDict.Add(dataObstaclePrefab.prefabName, 1);
            }

            // Keeps the maximum, not the sum: a trigger with two Missile entries followed by one
            // with a single entry leaves Missile at 2, and a later trigger with three raises it to
            // 3.
            if (_prefabDict.ContainsKey(dataObstaclePrefab.prefabName))
            {
                if (tmpDict[dataObstaclePrefab.prefabName] > _prefabDict[dataObstaclePrefab.prefabName])
                {
                    _prefabDict[dataObstaclePrefab.prefabName] = tmpDict[dataObstaclePrefab.prefabName];
                }
            }
            else
            {
                _prefabDict.Add(dataObstaclePrefab.prefabName, tmpDict[dataObstaclePrefab.prefabName]);
            }

            // Case-sensitive substring checks, so names such as Missile_01 also set the flag.
            if (dataObstaclePrefab.prefabName.IndexOf("Missile") != -1)
            {
                _hasMissile = true;
            }
            if (dataObstaclePrefab.prefabName.IndexOf("Barrel") != -1)
            {
                _hasBarrel = true;
            }
        }
    }

    public void InitTriggerObsPool(bool isEndless)
    {
        if (!PoolManager.Pools.ContainsKey(DalsarexConstant.BP_POOL))
        {
            PoolManager.Pools.Create(DalsarexConstant.BP_POOL);
        }

        // Endless mode ignores the preloaded record and always sets up the same fixed prefabs and
        // both hit effects.
        if (isEndless)
        {
            InitPrefabPool("Obstacle/Missile", 10, 30);
            InitPrefabPool("Obstacle/Missile_01", 5, 30);
            InitPrefabPool("Obstacle/Barrel", 10, 30);
            InitPrefabPool("Obstacle/Barrel_01", 5, 30);
            InitPrefabPool("iArts/Effect/EffectObstacle04", 2, 10);
            InitPrefabPool("iArts/Effect/Effect_obj_missile_touch", 2, 10);
        }
        else
        {
            foreach (KeyValuePair<string, int> item in _prefabDict)
            {
                // Preloads twice the largest per-trigger count, so Missile at 2 gets 4 instances,
                // with culling above 30.
                InitPrefabPool("Obstacle/" + item.Key, item.Value * 2, 30);
            }

            if (_hasBarrel)
            {
                InitPrefabPool("iArts/Effect/EffectObstacle04", 2, 10);
            }
            if (_hasMissile)
            {
                InitPrefabPool("iArts/Effect/Effect_obj_missile_touch", 2, 10);
            }
        }
    }

    private void InitPrefabPool(string effectName, int preloadAmount, int maxAmount)
    {
        GameObject go = GameAssetManager.getInstance().LoadPrefab(effectName, true) as GameObject;
        PathologicalGames.PrefabPool prefabPool = new PathologicalGames.PrefabPool(go.transform);
        prefabPool.preloadAmount = preloadAmount;
        // A positive cap turns on culling of despawned instances above it, with a cullDelay of 5;
        // zero or less leaves culling off.
        if (maxAmount > 0)
        {
            prefabPool.cullDespawned = true;
            prefabPool.cullAbove = maxAmount;
            prefabPool.cullDelay = 5;
        }
        PoolManager.Pools[DalsarexConstant.BP_POOL].CreatePrefabPool(prefabPool);
    }

    public void GenObstacle(int currentWaypointIndex, int currentKeyWaypointIndex, TriggerInfo triggerInfo)
    {
        for (int i = 0; i < triggerInfo.obstacleTypeArr.Length; i++)
        {
            int obstacleType = triggerInfo.obstacleTypeArr[i];
            int obstacleId = triggerInfo.obstacleIdArr[i];
            DataObstaclePrefab dataObstaclePrefab = ConfigDataModel.getInstance().GetObstacleEle(obstacleType, obstacleId);
            ObstacleModelBase modelBase = ObstacleManager.getInstance().GenObstacleGo(dataObstaclePrefab, null, true);

            Transform spTrans;
            // Obstacles built as child objects are positioned through their parent.
            if (modelBase.isChildGo)
            {
                spTrans = modelBase.transform.parent;
            }
            else
            {
                spTrans = modelBase.transform;
            }

            if (dataObstaclePrefab.bornDelayTime > 0)
            {
                // Hidden until bornDelayTime ends, the same delay later given to the spline start.
                modelBase.HideSelf(dataObstaclePrefab.bornDelayTime);
            }

            // Placed at the key waypoint bornKeyWpDiff ahead of the current one, converted to a
            // waypoint index: key index 5 with a diff of 2 looks up key index 7.
            int bornKeyIndex = currentKeyWaypointIndex;
            int bornWpIndex = RaceScene.getInstance().GetYourPlayerController().ConvertKeyIndex(bornKeyIndex + dataObstaclePrefab.bornKeyWpDiff);
            Transform bornWpTrans = RaceScene.getInstance().GetYourPlayerController().GetWaypointTransformWithIndex(bornWpIndex);
            spTrans.position = bornWpTrans.position;
            if (obstacleType == 8)
            {
                // Type 8 is raised 0.5 above its bornHeight; with bornHeight 1 it sits 1.5 above
                // the waypoint.
                spTrans.position = spTrans.position + (dataObstaclePrefab.bornHeight + 0.5f) * Vector3.up;
            }
            else
            {
                spTrans.position = spTrans.position + dataObstaclePrefab.bornHeight * Vector3.up;
            }

            SplineInputSimple inputComponent = spTrans.GetComponent<SplineInputSimple>();
            if (inputComponent != null)
            {
                inputComponent.SetWaypointsName(RaceScene.getInstance().waypointParent, false, bornWpIndex, true, true);
                // Type 10 runs with height 0 on the spline, even though its start position
                // includes bornHeight.
                if (obstacleType == 10)
                {
                    inputComponent.StartRun(dataObstaclePrefab.bornDelayTime, dataObstaclePrefab.moveSpeed, 0.0f);
                }
                else
                {
                    inputComponent.StartRun(dataObstaclePrefab.bornDelayTime, dataObstaclePrefab.moveSpeed, dataObstaclePrefab.bornHeight);
                }
            }
        }
    }

    public void removeTriggerObs(Transform t)
    {
        PoolManager.Pools[DalsarexConstant.BP_POOL].Despawn(t);
    }
}
