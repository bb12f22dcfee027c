/*
 * Registers pooled prefabs for a race in three named PathologicalGames pools: general effects,
 * waypoint objects and obstacle groups. InitBPPool must run before InitEffectPool, which does not
 * create its pool, while InitWpPool and InitObsPool create their own. All of them go through
 * InitPrefabPool, and which extra prefabs are added depends on the race's scene id and race type.
 */
using UnityEngine;
using PathologicalGames;

public class BPPoolManager : MonoBehaviour
{
	public static BPPoolManager getInstance()
	{
		BPPoolManager bm = Singleton.getInstance("BPPoolManager") as BPPoolManager;
		return bm;
	}

	public void InitBPPool()
	{
		// Creating the pool only when it is absent lets this run again on later races.
		if (!PoolManager.Pools.ContainsKey(DalsarexConstant.BP_POOL))
		{
			PoolManager.Pools.Create(DalsarexConstant.BP_POOL);
		}
	}
	
	public void InitEffectPool(RaceInfo raceInfo)
	{
		//金幣收集
		InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/EffectCollectCoins", 6, 15);
		//集氣撞擊煙霧
		InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_obj_nitrogen_hit", 5, 15);
		// The shield and HP bottle effects preload one instance with maxAmount 0, so culling stays
		// off for them.
		InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_prop_shield_instance", 1, 0);
		InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_prop_hp_bottle", 1, 0);
		//碰撞路徑點特效
		InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_obj_point_hit", 5, 15);
		//轟炸爆炸
		InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/EffectBomb", 3, 15);

		//瓷器港時空待預載效果
		InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_ciqiu_0", 3, 15);
		InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_ciqiu_1", 3, 15);
		InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_ciqiu_2", 3, 15);
		InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_ciqiu_3", 3, 15);

		//氮氣
		InitPrefabPool(DalsarexConstant.BP_POOL, "Obstacle/NitroSprite_1", 10, 25);

		//電池
		InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/EffectCollectBattery", 6, 15);

		// Scene ids 130 and 131 get three extra effects, matching the extra clips cached in
		// AudioManager.InitClip4Race.
		if(raceInfo.sceneResId == 130 || raceInfo.sceneResId == 131)
		{
			//杰奎特殊時空--瀕死
			InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_char_steam", 3, 15);
			//杰奎特殊時空--瀕臨爆炸
			InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_char_spark", 3, 15);

			//杰奎轉蛋入口煙霧
			InitPrefabPool(DalsarexConstant.BP_POOL, "iArts/Effect/Effect_chengshi_rukou", 1, 15);
		}

		if(raceInfo.raceType == RaceType.Endless)
		{
			//無限模式檢查點碰撞特效
			InitPrefabPool(DalsarexConstant.BP_POOL, DalsarexConstant.PREFAB_EFFECT_CHECK_POINT_HIT, 1, 15);
		}
	}
	
	public void InitWpPool(RaceInfo raceInfo)
	{
		if (!PoolManager.Pools.ContainsKey(DalsarexConstant.BP_WP_POOL))
		{
			PoolManager.Pools.Create(DalsarexConstant.BP_WP_POOL);
		}

		//金幣與碰撞生成用
		InitPrefabPool(DalsarexConstant.BP_WP_POOL, DalsarexConstant.PREFAB_WAYPOINTS_PARENT, 5, 5);
		//單個金幣
		InitPrefabPool(DalsarexConstant.BP_WP_POOL, DalsarexConstant.PREFAB_WAYPOINT, 1, 0);
		//事件依附路徑點
		InitPrefabPool(DalsarexConstant.BP_WP_POOL, DalsarexConstant.PREFAB_WAYPOINT_EVENT, 1, 0);
		//無限模式檢查點
		if(raceInfo.raceType == RaceType.Endless)
		{
			// Checkpoints are pooled only in Endless races: one is preloaded, and despawned ones
			// are culled above two.
			InitPrefabPool(DalsarexConstant.BP_WP_POOL, DalsarexConstant.PREFAB_CHECK_POINT, 1, 2);
		}
		//路標
		InitPrefabPool(DalsarexConstant.BP_WP_POOL, DalsarexConstant.PREFAB_TRAFFIC_SIGNS, 2, 5);
	}

	public void InitObsPool(RaceInfo raceInfo)
	{
		if (!PoolManager.Pools.ContainsKey(DalsarexConstant.BP_OBS_POOL))
		{
			PoolManager.Pools.Create(DalsarexConstant.BP_OBS_POOL);
		}

		if(raceInfo.raceType == RaceType.Endless)
		{
			// Endless races preload three obstacle groups and cull above three; other races keep
			// one.
			InitPrefabPool(DalsarexConstant.BP_OBS_POOL, DalsarexConstant.PREFAB_OBS_GROUP, 3, 3);
		}else
		{
			InitPrefabPool(DalsarexConstant.BP_OBS_POOL, DalsarexConstant.PREFAB_OBS_GROUP, 1, 1);
		}
	}

	public void InitPrefabPool(string poolName, string prefabName, int preloadAmount, int maxAmount)
	{
		// Each call registers a new PrefabPool in the named pool, which must already exist.
		UnityEngine.Object prefab = GameAssetManager.getInstance().LoadPrefab(prefabName, true);
		GameObject go = prefab as GameObject;
		//Create PrefabPool
		PrefabPool prefabPool = new PrefabPool(go.transform);
		//Add more parameters
		prefabPool.preloadAmount = preloadAmount;
		// A maxAmount of 0 or less leaves culling off; for example, (6, 15) preloads six instances
		// and culls despawned ones above 15 after a delay of 5.
		if(maxAmount > 0)
		{
			prefabPool.cullDespawned = true;
			prefabPool.cullAbove = maxAmount;
			prefabPool.cullDelay = 5;
		}
		PoolManager.Pools[poolName].CreatePrefabPool(prefabPool);
	}
}
