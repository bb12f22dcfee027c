/*
 * Runs the ranking screen: four tabs switch the ranking type, and up to three 3D avatar models are
 * placed over 2D slots with a name label above each. Models are pooled by avatar id in
 * modelInfoList. Each tab change or close marks them all unused and hides them, after which
 * LoadModel reuses an unused model with the same avatar id or loads a new one. Update follows each
 * active slot every frame by projecting between the 2D and 3D cameras.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIRankExcute : UIScriptBase
{
    public SingleUIResponse[] tabResponseGrp = new SingleUIResponse[5];
    public GameObject[] activeTabGrp = new GameObject[5];
    public Camera cmr3d;

    public Transform slotFolder;
    public Transform textFolder;

    public SingleUIResponse backBtn;

    public Text[] endLessTxt = new Text[4];
    public Text[] friendTxt = new Text[2];
    public Text[] worldTxt = new Text[2];
    public Text[] kingTxt = new Text[2];
    public Text[] ladderTxt = new Text[2];

    private Camera cmr2d;
    private UIRank_Model[] modelGrp = new UIRank_Model[4];

    List<RankModelInfo> modelInfoList = new List<RankModelInfo>();
    class RankModelInfo
    {
        public GameObject model;
        public bool isUsed;
        public int avId;
    }

    /// <summary>
    /// Returns the first unused pooled model for this avatar id, marking it used and active. With
    /// none free, it loads a new one and adds it, so two slots with the same avatar get separate
    /// models.
    /// </summary>
    RankModelInfo FindRankModelList(int avId, string path)
    {
        RankModelInfo modelInfo = null;
        for (int i = 0; i < modelInfoList.Count; i++)
        {
            if (modelInfoList[i].avId == avId && modelInfoList[i].isUsed == false)
            {
                modelInfo = modelInfoList[i];

                modelInfoList[i].isUsed = true;
                modelInfoList[i].model.SetActive(true);

                return modelInfo;
            }
        }

        modelInfo = new RankModelInfo();
        modelInfo.avId = avId;
        modelInfo.isUsed = true;
        modelInfo.model = ModelObjectLoader.Instance.LoadRabbitAvModelSimple(avId, path);

        modelInfoList.Add(modelInfo);

        return modelInfo;
    }

    void ResetRankModelList()
    {
        for (int i = 0; i < modelInfoList.Count; i++)
        {
            modelInfoList[i].isUsed = false;
            // Pooled models whose object no longer exists are skipped when hiding.
            if (modelInfoList[i].model)
                modelInfoList[i].model.SetActive(false);
        }
        for (int i = 0; i < 3; i++)
        {
            modelGrp[i].RankModel = null;
        }
    }

    void ResetRankModelFlag()
    {
        for (int i = 0; i < modelInfoList.Count; i++)
        {
            modelInfoList[i].isUsed = false;
        }
    }

    protected override void Awake()
    {
        // Only tabs 0 to 3 get click handlers, because the loop stops when t reaches 4; each
        // handler passes its index to OnPageToggle.
        for (int t = 0; t < 5; t++)
        {
            if (t == 4)
                break;

            tabResponseGrp[t].AddArgEvent<int>(OnPageToggle, t);
        }

        cmr2d = GameManager.HomelandWin.cmr2D;

        // Depths for the three slots are 2.1, 2.6 and 3.1, so each model sits at its own distance
        // from the 3D camera.
        float zAxis = 2.1f;
        for (int t = 0; t < 3; t++)
        {
            modelGrp[t] = new UIRank_Model();
            modelGrp[t].slot2d = slotFolder.GetChild(t);
            modelGrp[t].textGo = textFolder.GetChild(t).gameObject;
            modelGrp[t].text = modelGrp[t].textGo.GetComponentInChildren<Text>();
            modelGrp[t].zAxisSettle = zAxis;
            zAxis += 0.5f;
        }

        backBtn.AddEvent(() => LuaCavManager.PopCavNode(1), EventTriggerType.PointerClick);

        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_friend_list, friendTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_world_list, worldTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_king_list, kingTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_endless, endLessTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_ladder_rank2, ladderTxt);

        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        ModelObjectLoader.Instance.DisableCurrent();
		GameHomeland.Ghl.StopCmr ();
        GameHomeland.Ghl.Toggle3DPlatform(true, false);

        base.ImplentOnRender();

        // The open parameter must be a RankType; its value selects the first tab shown.
        RankType assType = (RankType)this.para;
        OnPageToggle((int)assType);

        if (GameManager._Player.isRestRankContent)
        {
            //重置后的通知
            LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg("ladder_reset"));
        }
    }

    void OnPageToggle(int type)
    {
        // para keeps the current tab until CloseOnRender clears it.
        para = (RankType)type;

        activeTabGrp.ToggleUnityComponent(type);
        ResetRankModelList();
        // The chosen tab shows its active look and hides its button, and the other tabs do the
        // reverse.
        for (int t = 0; t < 5; t++)
        {
            if (t == 4)
                break;

            //这个状态通过DisableRoot来控制的
            activeTabGrp[t].ToggleVisible(type == t);
            tabResponseGrp[t].ToggleVisible(type != t);
        }
        OnModuleToggle(0, false);
    }

    public void LoadModel(int index, int avId, string path, string playerName)
    {
        RankModelInfo modelInfo = FindRankModelList(avId, path);

        // index must be 0 to 2, the slots built in Awake.
        modelGrp[index].RankModel = modelInfo.model;
        modelGrp[index].text.text = playerName;

        modelGrp[index].textGo.ToggleVisible(true);
        FollowRankSlot(modelGrp[index], true);
    }

    protected override void CloseOnRender()
    {
        para = null;

        GameManager._Player.RefreshRankInfo();

        ResetRankModelList();
        for (int i = 0; i < 3; i++)
        {
            modelGrp[i].RankModel = null;
        }
    }

    void FollowRankSlot(UIRank_Model item)
    {
        // Worked case: a slot at viewport (0.5, 0.3) on the 2D camera puts the model at viewport
        // (0.5, 0.3) of the 3D camera, zAxisSettle units away.
        Vector3 screenPos = cmr2d.WorldToViewportPoint(item.slot2d.position);

        Vector3 viewAngle = cmr3d.ViewportToWorldPoint(new Vector3(screenPos.x, screenPos.y, item.zAxisSettle));
        item.RankModel.transform.position = viewAngle;

        // The head point goes back through the 3D camera and out through the 2D camera, 0.02 of
        // the viewport height higher and at the slot's depth, so the label sits above the head.
        Vector3 headPos = cmr3d.WorldToViewportPoint(item.HeadPoint);
        item.textGo.transform.position = cmr2d.ViewportToWorldPoint(new Vector3(headPos.x, headPos.y + 0.02f, screenPos.z));
    }

    void FollowRankSlot(UIRank_Model item, bool isActive)
    {
        item.RankModel.SetActive(isActive);
        FollowRankSlot(item);
    }

    void DisableRankSlot(UIRank_Model item)
    {
        item.textGo.ToggleVisible(false);
    }

    void Update()
    {
        for (int t = 0; t < 3; t++)
        {
            // Slots whose model is not active hide their label instead of being followed.
            if (modelGrp[t].ActiveSelf)
                FollowRankSlot(modelGrp[t]);
            else
                DisableRankSlot(modelGrp[t]);
        }
    }
}
