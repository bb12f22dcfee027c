/*
 * Holds a queue of up to three pooled obstacle groups (the current one and the next two) and
 * forwards obstacle queries to the current group. Each InitObstacle variant spawns a group from
 * the obstacle pool and fills it from a level string: the first synchronously for the current
 * slot, the other two through a coroutine for the queued slots. UseNextObsGroup returns the
 * current group to the pool and moves the queue forward. Update refreshes the current group each
 * frame outside Endless races, and two lazily loaded materials get texture offsets from the
 * scene's resource data.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class ObstacleManager : MonoBehaviour
{
    /// <summary>
    /// Current group; the delegating queries below read it without a null check, so a group has to
    /// be set up before they are called.
    /// </summary>
    private ObstacleGroup obsGroup;
    private ObstacleGroup obsGroup1;
    private ObstacleGroup obsGroup2;
    private Material _daojuMat;
    private Material _finishMat;

    public static ObstacleManager getInstance()
    {
        ObstacleManager obsManager = Singleton.getInstance("ObstacleManager") as ObstacleManager;
        return obsManager;
    }

    void Awake()
    {

    }

    void Update()
    {
        // Endless races skip the per-frame refresh of the current group.
        if (RaceManager.getInstance().raceInfo.raceType == RaceType.Endless)
        {
            return;
        }
        if (obsGroup != null)
        {
            obsGroup.RefreshObs();
        }
    }

    public void ActiveObs()
    {
        if (obsGroup != null)
        {
            obsGroup.gameObject.SetActive(true);
        }
        // Runs even when no group exists, since ShowObsWithKeyWpRange checks for null itself; with
        // the defaults it asks the group for startIndex 0 and count 3.
        ShowObsWithKeyWpRange();
    }

    public void HideObs()
    {
        if (obsGroup != null)
        {
            obsGroup.gameObject.SetActive(false);
        }
    }

    public void InitObstacle(string levelObs, string wpName, bool isEndless)
    {
        // Nothing is spawned for a null or empty level string, or when the scene reports no
        // obstacle design; the slot then keeps its previous value.
        if (levelObs == null || levelObs.Length == 0 || !RaceScene.getInstance().haveObstacleDesign)
        {
            return;
        }

        Transform spanObsGroup = PoolManager.Pools[DalsarexConstant.BP_OBS_POOL].Spawn(DalsarexConstant.PREFAB_OBS_GROUP_NAME);
        obsGroup = spanObsGroup.GetComponent<ObstacleGroup>();
        obsGroup.InitObstacle(levelObs, wpName, isEndless);
    }

    public void InitObstacle1(string levelObs, string wpName)
    {
        if (levelObs == null || levelObs.Length == 0 || !RaceScene.getInstance().haveObstacleDesign)
        {
            return;
        }

        Transform spanObsGroup = PoolManager.Pools[DalsarexConstant.BP_OBS_POOL].Spawn(DalsarexConstant.PREFAB_OBS_GROUP_NAME);
        obsGroup1 = spanObsGroup.GetComponent<ObstacleGroup>();
        obsGroup1.InitObstacleCoroutine(levelObs, wpName);
    }

    public void InitObstacle2(string levelObs, string wpName)
    {
        if (levelObs == null || levelObs.Length == 0 || !RaceScene.getInstance().haveObstacleDesign)
        {
            return;
        }

        Transform spanObsGroup = PoolManager.Pools[DalsarexConstant.BP_OBS_POOL].Spawn(DalsarexConstant.PREFAB_OBS_GROUP_NAME);
        obsGroup2 = spanObsGroup.GetComponent<ObstacleGroup>();
        obsGroup2.InitObstacleCoroutine(levelObs, wpName);
    }

    public ObstacleModelBase GenObstacleGo(DataObstaclePrefab dataObstacle, DataObstacleTemplate dt, bool isPool = false)
    {
        return obsGroup.GenObstacleGo(dataObstacle, dt, isPool);
    }

    public void UseNextObsGroup()
    {
        if (obsGroup != null)
        {
            // The outgoing group is cleared before it goes back to the pool. Queued groups then
            // move up one slot and are activated.
            obsGroup.RemoveObsGroup();
            PoolManager.Pools[DalsarexConstant.BP_OBS_POOL].Despawn(obsGroup.transform);
            obsGroup = obsGroup1;
            if (obsGroup != null) obsGroup.gameObject.SetActive(true);
            obsGroup1 = obsGroup2;
            if (obsGroup1 != null) obsGroup1.gameObject.SetActive(true);
        }
    }

    public void ShowObsWithKeyWpRange(int startIndex = 0, int count = 3)
    {
        if (obsGroup != null)
        {
            obsGroup.ShowObsWithKeyWpRange(startIndex, count);
        }
    }

    public void ShowObsWithKeyWp(int keyWpIndex, string wpName)
    {
        if (obsGroup != null)
        {
            obsGroup.ShowObsWithKeyWp(keyWpIndex, wpName);
        }
    }

    public void HideObsWithKeyWp(int keyWpIndex, string wpName)
    {
        if (obsGroup != null)
        {
            obsGroup.HideObsWithKeyWp(keyWpIndex, wpName);
        }
    }

    public bool DestoryObstacle(ObstacleModelBase modelBase, bool isDestory, float delayTime, bool isTriggerObs = false)
    {
        return obsGroup.DestoryObstacle(modelBase, isDestory, delayTime, isTriggerObs);
    }

    public GameObject GetObsGoByGenerateId(string generatorId)
    {
        return obsGroup.GetObsGoByGenerateId(generatorId);
    }

    public ObstacleModelBase GetNearestObs(Vector3 pos)
    {
        return obsGroup.GetNearestObs(pos);
    }

    public Material GetObsSceneMat()
    {
        // Loaded once and cached; the texture offset is set only on the first call, from the scene
        // resource current at that moment, so later calls return the same material unchanged.
        if (_daojuMat == null)
        {
            _daojuMat = GameAssetManager.getInstance().LoadPrefab("Obstacle/Materials/LT_obs_daoju_02", true) as Material;
            DataSceneRes sceneRes = ConfigDataModel.getInstance().GetSceneRes(RaceScene.getInstance().sceneResId);
            float offsetX = sceneRes.GetMatOffset();
            _daojuMat.SetTextureOffset("_MainTex", new Vector2(offsetX, 0.0f));
        }
        return _daojuMat;
    }

    public Material GetFinishGoSceneMat()
    {
        if (_finishMat == null)
        {
            _finishMat = GameAssetManager.getInstance().LoadPrefab("Obstacle/Materials/LT_Build_Start_Point", true) as Material;
            DataSceneRes sceneRes = ConfigDataModel.getInstance().GetSceneRes(RaceScene.getInstance().sceneResId);
            // effectSuffix picks one of four texture offsets; any other suffix leaves the loaded
            // material's offset as it was.
            if (sceneRes.effectSuffix == "des")
            {
                _finishMat.SetTextureOffset("_MainTex", new Vector2(0.0f, 0.0f));
            }
            else if (sceneRes.effectSuffix == "for")
            {
                _finishMat.SetTextureOffset("_MainTex", new Vector2(0.0f, 0.5f));
            }
            else if (sceneRes.effectSuffix == "ice")
            {
                _finishMat.SetTextureOffset("_MainTex", new Vector2(0.5f, 0.0f));
            }
            else if (sceneRes.effectSuffix == "cit")
            {
                _finishMat.SetTextureOffset("_MainTex", new Vector2(0.5f, 0.5f));
            }
        }
        return _finishMat;
    }
}
