/*
 * Scene-wide singleton that instantiates 3D models on demand and keeps them for reuse. Rabbit
 * avatars are cached by avId, medal models by ladder model type and core models by coreId, and two
 * burn models are kept in separate fields. LoadRabbitAvModel returns an avatar together with a
 * callback; when the caller invokes that callback, the other avatars and the burn models are
 * hidden and the avatar becomes the static current model. The trigger, nitro and position members
 * all act on that current model, so they only have an effect after such a callback has run.
 */
using System; 
using System.Collections.Generic;
using UnityEngine;

public class ModelObjectLoader : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by the Instance getter.
    /// </summary>
    private static ModelObjectLoader instance;
    private GameObject rabbitBurnModel;
    private GameObject rabbitBurnModel_h;
    /// <summary>
    /// Avatars keyed by avId; each avId is instantiated once and then only toggled active.
    /// </summary>
    private Dictionary<int, PlayerControllerSimple> rabbitDict = new Dictionary<int, PlayerControllerSimple>();
    /// <summary>
    /// Static, so it is shared beyond any one component; it is assigned only in OnModelAction and
    /// stays null until that runs.
    /// </summary>
    private static PlayerControllerSimple current;
    /// <summary>
    /// One object per LadderModelType; different ladderIds that map to the same type share an
    /// object and differ only by the material sent to it.
    /// </summary>
    private Dictionary<LadderModelType, UI3DFollowTarget> metalDict = new Dictionary<LadderModelType, UI3DFollowTarget>();
    private Dictionary<int, NitroEquipmentController> coreDict = new Dictionary<int, NitroEquipmentController>();

    /// <summary>
    /// Reuses any GameObject named _model in the scene. The component is added only when this
    /// getter creates the object itself.
    /// </summary>
    public static ModelObjectLoader Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject instanceObj = GameObject.Find("_model");
                if (instanceObj == null)
                {
                    instanceObj = new GameObject("_model");
                    instanceObj.AddComponent<ModelObjectLoader>();
                }
                instance = instanceObj.GetComponent<ModelObjectLoader>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Hides every active cached avatar except the one whose rabbitId is 15, then both burn models
    /// if they exist.
    /// </summary>
    public void InactiveModels()
    {
        foreach (PlayerControllerSimple pcs in rabbitDict.Values)
        {
            if(pcs.go.activeSelf && pcs.rabbitBase.rabbitId != 15)
                pcs.go.SetActive(false);
        }
        if(rabbitBurnModel)
            rabbitBurnModel.SetActive(false);
        if(rabbitBurnModel_h)
            rabbitBurnModel_h.SetActive(false);
    }

    public void InactiveMetalModels()
    {
        foreach (UI3DFollowTarget uidt in metalDict.Values)
        {
			uidt.FollowOnOff(false);
        }
    }


    /// <summary>
    /// Instantiates a core's prefab on its first request and caches it by coreId; every call
    /// re-activates the cached instance.
    /// </summary>
    public NitroEquipmentController LoadCoreModel(DataCoreBase coreBase)
    {
        NitroEquipmentController resModel;
        if(coreDict.ContainsKey(coreBase.coreId))
        {
            resModel = coreDict[coreBase.coreId];
        }else{
            UnityEngine.Object resObj = GameAssetManager.getInstance().LoadPrefab(coreBase.modelPath,true);
            GameObject model =  (UnityEngine.Object.Instantiate(resObj) as GameObject);
            resModel = model.GetComponent<NitroEquipmentController>();
            coreDict.Add(coreBase.coreId,resModel);
        }
        resModel.gameObject.SetActive(true);
        return resModel;
    }

    /// <summary>
    /// Maps ladderId to a model type and a material. Ids 10 and above use Ladder_King, except
    /// exactly 10, which uses Ladder_10; neither gets a material change. Below 10, div = ladderId %
    /// 3 picks the model and ladderId / 3 is rounded up to pick the material. Example: 7 gives div
    /// 1 and material 2 + 1 = 3, while 6 gives div 0 and material 2.
    /// </summary>
    public UI3DFollowTarget LoadMetalModel(int ladderId, Camera cmrTarget ,Transform target2d)
    {
        LadderModelType lmt = LadderModelType.Ladder_King;
        LadderMatType lmat = LadderMatType.None;
        if(ladderId == 10)
        {
            lmt = LadderModelType.Ladder_10;
        }
        if(ladderId < 10)
        {
            int mat = ladderId / 3;
            int div = ladderId % 3;
            if(div > 0)
                mat++;
            lmat = (LadderMatType)mat;
            lmt = (LadderModelType)div;
        }
        ladderId = Mathf.Min(12, ladderId);
        UI3DFollowTarget followTarget;
        if(!metalDict.TryGetValue(lmt, out followTarget))
        {
            // The resource path is built from the enum's name, so prefab names must match the
            // LadderModelType values.
            string path = "iArts/UI_3d/" + lmt.ToString();
			UnityEngine.Object model = GameAssetManager.getInstance().LoadPrefab(path,true);
            GameObject modelObj = (UnityEngine.Object.Instantiate(model) as GameObject);
            modelObj.SetActive(true);
            modelObj.transform.parent = cmrTarget.transform;
            followTarget = modelObj.GetComponent<UI3DFollowTarget>();
            // The cameras and target are wired only when the model is first created; on later
            // calls for the same type, cmrTarget and target2d are not applied.
            followTarget.Set2D(GameManager.HomelandWin.cmr2D);
            followTarget.Set3D(cmrTarget);
            followTarget.SetTarget(target2d);
            followTarget.zViewpointAxis = 10;
            metalDict.Add(lmt, followTarget);
        }
        followTarget.FollowOnOff(true);
        // Lets one model show several ladder tiers by swapping its material.
        if(lmat != LadderMatType.None)
			followTarget.SendMessage("ChangeMat",lmat);
		return followTarget;
    }

    /// <summary>
    /// Not cached: each call creates a new inactive instance, initialised with avId and turned 180
    /// degrees about Y.
    /// </summary>
    public GameObject LoadRabbitAvModelSimple(int avId, string path)
    {
        UnityEngine.Object model = GameAssetManager.getInstance().LoadPrefab(path,true);
        GameObject modelObj = (UnityEngine.Object.Instantiate(model) as GameObject);
        modelObj.SetActive(false);

        PlayerControllerSimple pcs = modelObj.GetComponent<PlayerControllerSimple>();
        pcs.Init(avId);
        pcs.transform.eulerAngles = Vector3.up * 180;
        return modelObj;
    }

    /// <summary>
    /// Hides the cached avatars first, then lazily creates the high or normal burn variant,
    /// activates it and sends it Play.
    /// </summary>
    public Transform LoadRabbitBurnModel(bool isHigh)
    {
        InactiveModels();
        GameObject burnModel = null;
        if(isHigh)
        {
            if(rabbitBurnModel_h == null)
            {
				UnityEngine.Object model = GameAssetManager.getInstance().LoadPrefab("Players/burn3d_h",true);
                rabbitBurnModel_h = (UnityEngine.Object.Instantiate(model) as GameObject);
            }
            burnModel = rabbitBurnModel_h;
        }else{
            if(rabbitBurnModel == null)
            {
				UnityEngine.Object model = GameAssetManager.getInstance().LoadPrefab("Players/burn3d",true);
                rabbitBurnModel = (UnityEngine.Object.Instantiate(model) as GameObject);
            }
            burnModel = rabbitBurnModel;
        }
        burnModel.SetActive(true);
        burnModel.SendMessage("Play");
        return burnModel.transform;
    }

    /// <summary>
    /// The model is shown, turned and scaled at once, but hiding the other models and choosing the
    /// effect are deferred to the action stored in onComplete.
    /// </summary>
    public PlayerControllerSimple LoadRabbitAvModel(int avId, string path, bool isAvChange, ref Action onComplete)
    {
        PlayerControllerSimple model;
        if(!rabbitDict.TryGetValue(avId, out model))
        {
            UnityEngine.Object resObj = GameAssetManager.getInstance().LoadPrefab(path,true);
            GameObject modelObj = (UnityEngine.Object.Instantiate(resObj) as GameObject);
            model = modelObj.GetComponent<PlayerControllerSimple>();
            model.Init(avId);
            rabbitDict[avId] = model;
        }
        model.gameObject.SetActive(true);
        model.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        model.transform.localScale = Vector3.one * model.selfScale;

        // The lambda captures model and isAvChange, so nothing happens to the other models until
        // the caller invokes onComplete.
        onComplete = () => OnModelAction(model, isAvChange);
        return model;
    }

    /// <summary>
    /// On an avatar change, the avUpdate trigger fires and the effect plays only if it does not
    /// already play in idle. Otherwise the effect plays or stops to match playeEffectInIdle. Avatar
    /// 15 stays visible either way.
    /// </summary>
    private void OnModelAction(PlayerControllerSimple simple, bool isAvChange)
    {
        foreach (PlayerControllerSimple sim in rabbitDict.Values)
        {
            if(simple == sim || sim.rabbitBase.rabbitId == 15)
                continue;
            if(sim.go.activeSelf)
                sim.go.SetActive(false);
        }

        if(rabbitBurnModel)
            rabbitBurnModel.SetActive(false);
        if(rabbitBurnModel_h)
            rabbitBurnModel_h.SetActive(false);

        if(isAvChange)
        {
            simple.ani.SetTrigger("avUpdate");
            if(simple.effect != null && !simple.playeEffectInIdle)
                simple.effect.SendMessage("PlayEffect");
        }else{
            if(simple.effect != null)
                if(simple.playeEffectInIdle)
                {
                    simple.effect.SendMessage("PlayEffect");
                }else
                    simple.effect.SendMessage("StopEffect");
        }
        current = simple;
    }

    /// <summary>
    /// The random animation is skipped on Core, Endless and PopCore UI roots, but the random
    /// emotion is shown on every root.
    /// </summary>
    public void TriggerRandomAction()
    {
        if(current == null)
            return;
        if(LuaCavManager.CurrType != UIRootType.Core 
                && LuaCavManager.CurrType != UIRootType.Endless
                && LuaCavManager.CurrType != UIRootType.PopCore)
        {
            // The integer Range excludes its upper bound, so rstID is 1, 2 or 3.
            int rstID = UnityEngine.Random.Range(1, 4);

            current.ani.SetInteger("randomRst", rstID);
            current.ani.SetTrigger("randomState");
        }
        current.ShowRandomEmotion();
    }

    /// <summary>
    /// Fires the upgradeUpdate trigger and shows emotion 6 on the current model.
    /// </summary>
    public void TriggerUpgradeAction()
    {
        if(current == null)
            return;
        
        current.ani.SetTrigger("upgradeUpdate");
        current.ShowTargetEmotion(6);
    }

    public void DisableCurrent()
    {
        if(current)
            current.gameObject.SetActive(false);
    }

    /// <summary>
    /// Has no null check; current must already be set by OnModelAction.
    /// </summary>
    public Transform CurrTrans
    {
        get { return current.transform; }
    }

    public PlayerControllerSimple GetCurrent()
    {
        return current;
    }
    public Vector3 GetModelPos()
    {
        return current.transform.position;
    }

    /// <summary>
    /// Showing starts nitro act 0, and hiding stops it; neither happens while there is no current
    /// model.
    /// </summary>
    public void StartCurNitro(bool show)
    {
        if(current)
        {
            if(show)
                current.StartNitroAct(0);
            else
                current.StopNitroAct();
        }
    }

    public void SetCurNitro(int id)
    {
        if(current)
        {
            current.StartNitroAct(id);
        }
    }
}
