/*
 * Runs the home ship scene each time it is enabled. It tweens the camera in and restores part
 * visibility from MainShipManager. It then places the current avatar and chooses one of three
 * paths: play queued part-upgrade animations one by one, start the create-role flow, or restore
 * the camera and start the idle background routine. Awake first instantiates the ship prefab for
 * the player's saved ship id into shipCtrl, and most methods here then read that shared
 * controller. OnEnable also starts a notification refresh whose callback can chain into a sign-in
 * query, using a step number carried as userData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

public class MainShip : MonoBehaviour
{
    [SerializeField]
    public int testStr = 0;

    public Camera cmr3d;
    public Transform cmrOriginPos;
    public Transform cmrAniBeginPos;
    public Transform cmrCreatePlayerPos;
    public List<Transform> cameraPointList;

    public Transform door;
    public GameObject oldShipMo;

    public Transform shipRabbitPit;
    public Transform shipPit;

    public Transform qlbOriginPos;

    public PlayerAnimationController qlb;
    public Transform walkPoint1;
    public Transform walkPoint2;

    public GameObject weiya;

    public Target3DPreview target3DCtrl;

    public CatchGameObject RabbitPit;

    MainShip1Controller shipCtrl;

    /// <summary>
    /// Holds the running BgAni routine so StopBgCor can end it before another one starts or when
    /// the object is disabled.
    /// </summary>
    Coroutine bgAniCor = null;
    /// <summary>
    /// Holds the delayed background-sound routine so re-entering stops the pending one instead of
    /// queuing a second sound.
    /// </summary>
    Coroutine audioDeleyCor = null;

    public void OnEnable()
    {
        // Snaps the camera to cmrAniBeginPos and starts a 1.5 s tween to cmrOriginPos; Rest then
        // turns drag rotation off, re-applies part states and stops any idle routine.
        EnterCmrAni();
        Rest();
        // Clears the preview rotation so every entry starts from the default facing, whatever
        // angle the player left it at.
        target3DCtrl.target.transform.eulerAngles = Vector3.zero;
        target3DCtrl.horizontalAngle = 0f;
        SetAv();

        qlb.Visible(false);
        EnterPlayUpAni();
        GalleTecPush.isAtMainShip = true;

        JalraVio.GalleTec.FBAppRequesetsQuery(null, null);
        JalraVio.GalleTec.EventLog("GAME_START");
        // The 1 passed as userData comes back to OnCallBack as its step number.
        JalraVio.GalleTec.RefreshNotification(OnCallBack, 1);

		Message_Friend.FriendLikeReward();
    }

    void OnSignIn(bool isSuccess, object userData)
    {
        GameManager.DynamicWin.CloseLoadingModule();
    }

    void OnCallBack(bool isSuccess, object userData)
    {
        // The step number carried with the request: 1 from RefreshNotification in OnEnable, 2 from
        // QuerySignInInfo below; any other value does nothing.
        int index = JalraVio.Utilities.LoadInt(userData);

        switch (index)
        {
            case 1:
                // With no sign-in check in progress, the blocking layer is shown and sign-in info
                // is requested; its reply returns as step 2, which closes the layer. Otherwise
                // only the gift button is refreshed.
                if (GameManager.isCheckingSignIn == false)
                {
                    GameManager.DynamicWin.DisplaySecondLayer();
                    JalraVio.GalleTec.QuerySignInInfo(OnCallBack, 2);
                }
                else
                {
                    GalleTecPush.SetCPMGiftBtn();
                }

                break;

            case 2:
                GameManager.DynamicWin.CloseLoadingModule();

                GalleTecPush.SetCPMGiftBtn();
                break;
        }
    }

    /// <summary>
    /// Used when returning to this screen without re-enabling it: re-places the avatar and
    /// re-enables drag rotation without replaying the entry tween.
    /// </summary>
    public void PopBackOnEnable()
    {
        SetAv();
        AxisRotationOn(true);
    }

    void OnDisable()
    {
        StopBgCor();
        GalleTecPush.isAtMainShip = false;
    }
    void StopBgCor()
    {
        if (bgAniCor != null)
        {
            StopCoroutine(bgAniCor);
        }
    }
    /// <summary>
    /// Puts the camera at cmrOriginPos, loads the saved ship and sets the door's local Y to 0.
    /// LoadShip tweens the door up to 5 for ship ids above 1. RestCmr(shipCtrl) then moves the
    /// camera to the ship's own origin point if the ship loaded.
    /// </summary>
    void Awake()
    {
        cmr3d.transform.position = cmrOriginPos.position;
        cmr3d.transform.eulerAngles = cmrOriginPos.eulerAngles;

        shipCtrl = LoadShip(GameManager._Player.MainShipId);
        door.localPosition = new Vector3(door.localPosition.x, 0, door.localPosition.z);

        RestCmr(shipCtrl);
    }

    void Start()
    {

    }

    void Rest()
    {
        AxisRotationOn(false);
        InitShipPart();
        StopBgCor();
    }

    /// <summary>
    /// Drag rotation is on only when requested and the current UI root is Backgroud, so it stays
    /// off while another root is on top.
    /// </summary>
    public void AxisRotationOn(bool start)
    {
        bool isOn = start && LuaCavManager.GetCurrentCavType() == UIRootType.Backgroud;
        target3DCtrl.enabled = isOn;
    }

    void EnterCmrAni()
    {
        //伴音
        if (audioDeleyCor != null)
        {
            StopCoroutine(audioDeleyCor);
        }
        audioDeleyCor = StartCoroutine(WaitSecPlay(0.4f));

        cmr3d.transform.position = cmrAniBeginPos.position;
        cmr3d.transform.eulerAngles = cmrAniBeginPos.eulerAngles;

        CmrMove(cmrOriginPos);
    }

    IEnumerator WaitSecPlay(float delay)
    {
        yield return new WaitForSeconds(delay);
        AudioManager.GetInstance().Play2DEffect("sound_mainShip_bg1");
    }

    /// <summary>
    /// Destroys the current ship instance before loading the new one and saves the id. InitShipPart
    /// then applies part states for the new shipId.
    /// </summary>
    void ChangeShip(int id)
    {
        if (shipCtrl)
        {
            Destroy(shipCtrl.gameObject);
        }

        shipCtrl = LoadShip(id);
        GameManager._Player.SetMainShipId(id);
        InitShipPart();
    }

    /// <summary>
    /// The prefab name is "MainShip" plus the id (id 2 loads "MainShip2" from "MainBackground").
    /// weiya shows only for ship 1; for ids above 1, oldShipMo is shown and the door rises 5 units
    /// over 1.5 s. The instance is parented to shipPit with a zeroed local transform, and its
    /// MainShip1Controller is returned.
    /// </summary>
    MainShip1Controller LoadShip(int id)
    {
        weiya.Visible(id == 1);

        if (id > 1)
        {
            oldShipMo.Visible(true);
            door.DOLocalMoveY(5f, 1.5f, false).SetEase(Ease.OutQuad);
        }

        var prefab = GameAssetManager.getInstance().LoadPrefab("MainBackground", "MainShip" + id);
        var laoBan = Instantiate(prefab) as GameObject;
        laoBan.transform.parent = shipPit;
        laoBan.transform.localPosition = Vector3.zero;
        laoBan.transform.localScale = Vector3.one;
        laoBan.transform.localRotation = Quaternion.identity;
        laoBan.transform.localEulerAngles = Vector3.zero;

        
        laoBan.Visible(true);
        return laoBan.GetComponent<MainShip1Controller>();
    }

    public void SetAv()
    {
        // Anchors the avatar slot at shipRabbitPit; RabbitPit is then pointed at the current
        // model's transform so it follows that model.
        GameManager.HomelandWin.SetSlotTrans(shipRabbitPit, 2.1f);
        GameHomeland.Ghl.SetCmrTarget(GameManager._Player.GetOnRaceAv(), true);
        GameHomeland.Ghl.Toggle3DPlatform(false, true);

        PlayerControllerSimple ps = ModelObjectLoader.Instance.GetCurrent();
        ps.StopNitroAct();
        RabbitPit.Target = ps.transform;

        GameManager.HomelandWin.Close3DCam();
        GameManager.HomelandWin.StopRabbitRotate();
    }

    //粒娘飞船动画
    public void EnterPlayUpAni()
    {
        var info = MainShipManager.getInstance().TryGetShipUpAni();
        if (info != null)
        {
            MainShipManager.getInstance().MainShipAniPlaying = true;
            PlayUpAni(info);
        }
        else
        {
            if(MainShipManager.getInstance().IsCreatreRole)
            {

				qlb.Visible(true);
				StopBgCor();
				bgAniCor = StartCoroutine(BgAni());

                CmrMove(cmrCreatePlayerPos).OnComplete(FinishCreateRoleCamMove);

                CreatreRole();

            }
            else
            {
                MainShipManager.getInstance().MainShipAniDone();
                
                // When a return to a level is pending, stop right after clearing the animation
                // flags: no top bar, camera reset or idle routine.
                if(MainShipManager.getInstance().NeedBackToLevel)
                {
                    return;
                }
                LuaCmdSender.SendLuaCommander(LuaCmdType.ShowTopBar);
                RestCmr(true);

                qlb.Visible(true);
                StopBgCor();

                // Only ship 1 runs the idle routine; other ships just place qlb at qlbOriginPos.
                if (GameManager._Player.MainShipId == 1)
                {
                    bgAniCor = StartCoroutine(BgAni());
                }
                else
                {
                    qlb.transform.localPosition = qlbOriginPos.localPosition;
                    qlb.transform.eulerAngles = qlbOriginPos.eulerAngles;
                }
                GameManager.ShowLoginFirstPopWnd();
            }

        }

    }

    /// <summary>
    /// AxisConstraint.Y turns the model only around the vertical axis, over 1 s, to face the
    /// camera.
    /// </summary>
    void ModelLookAtCmr()
    {
        var ani = ModelObjectLoader.Instance.GetCurrent();
        if (ani)
           ani.transform.DOLookAt(cmr3d.transform.position, 1f, AxisConstraint.Y);
    }

    public void PlayUpAni(ShipUpAniInfo aniInfo)
    {


        // A part from a later ship swaps the ship first; for example, current ship 1 and part
        // shipId 2 calls ChangeShip(2).
        if (aniInfo.data.shipId > shipCtrl.shipId)
        {
            ChangeShip(aniInfo.data.shipId);
            GameManager.DynamicWin.ShowTips(ExtensionFunction.GetLanguage("tip_repair_13"));
        }


        // The camera snaps back to the animation start point so the coroutine's tween always
        // begins from the same place.
        cmr3d.transform.position = cmrAniBeginPos.position;
        cmr3d.transform.eulerAngles = cmrAniBeginPos.eulerAngles;

        StartCoroutine(IeEnterPlayUpAni(aniInfo));
    }

    /// <summary>
    /// Tweens the camera to the configured point and plays the part animation. After 3 s it shows
    /// "tip_repair_" plus partId (partId 5 gives "tip_repair_5"). After 2 s more it marks the part
    /// got and re-enters EnterPlayUpAni, so each part takes 5 s.
    /// </summary>
    IEnumerator IeEnterPlayUpAni(ShipUpAniInfo aniInfo)
    {
        CmrMove(cameraPointList[aniInfo.data.cmrPosition]);

        shipCtrl.ShowAni(aniInfo.data);
        yield return new WaitForSeconds(3f);

        GameManager.DynamicWin.ShowTips(ExtensionFunction.GetLanguage("tip_repair_" + aniInfo.data.partId));
        yield return new WaitForSeconds(2f);
        aniInfo.AniOk(); 
        EnterPlayUpAni();
    }

    /// <summary>
    /// Applies state only to entries of the loaded ship: owned parts show their new model, others
    /// their old one. Afterwards every new-part effect is hidden.
    /// </summary>
    void InitShipPart()
    {
        var dict = MainShipManager.getInstance().GetPartDict();
        foreach (var item in dict.Values)
        {
            if (item.data.shipId == shipCtrl.shipId)
            {
                if (item.got)
                {
                    shipCtrl.GotPart(item.data);
                }
                else
                {
                    shipCtrl.RestPart(item.data);
                }
            }
        }
        shipCtrl.RestEfx();
    }

    void Test()
    {

    }

    /// <summary>
    /// Rotation is disabled first so it cannot fight the camera. With ani, the camera tweens to the
    /// ship's originCmrPoint and rotation returns when the tween completes. Without it, the camera
    /// snaps to cmrOriginPos and rotation returns at once. Both paths re-place the avatar.
    /// </summary>
    public void RestCmr(bool ani=false)
    {
        target3DCtrl.enabled = false;
        if (ani)
        {
            CmrMove(shipCtrl.originCmrPoint).OnComplete(() =>
            {
                AxisRotationOn(true);
            });
        }
        else
        {
            cmr3d.transform.position = cmrOriginPos.position;
            cmr3d.transform.eulerAngles = cmrOriginPos.eulerAngles;
            AxisRotationOn(true);
        }
        SetAv();
    }

    public void RestCmr(MainShip1Controller ctrl)
    {
        // A null controller, such as a prefab without MainShip1Controller, leaves the camera where
        // it is.
        if (ctrl)
        {
            cmr3d.transform.position = ctrl.originCmrPoint.position;
            cmr3d.transform.eulerAngles = ctrl.originCmrPoint.eulerAngles;
        }
        SetAv();
    }

    Sequence CmrMove(Transform trans)
    {
        Sequence mySequence = DOTween.Sequence();
        // Kills earlier tweens on the camera so two moves never run at once. The rotation is
        // inserted at time 0, so move and turn run together over 1.5 s. The sequence is returned
        // for OnComplete chaining.
        cmr3d.transform.DOKill();
        mySequence.Append(cmr3d.transform.DOMove(trans.position, 1.5f, false));
        return mySequence.Insert(0f, cmr3d.transform.DORotate(trans.eulerAngles, 1.5f, RotateMode.Fast));
    }

    IEnumerator BgAni()
    {
        // Waits one frame before choosing an animation.
        yield return null;

        qlb.RestAni();
        var list = ConfigDataModel.getInstance().GetShipBgAni();


        // Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can be
        // picked.
        var ani = list[UnityEngine.Random.Range(0, list.Count)];

        qlb.RestEFX();
        // Non-walk entries play only while some ship 1 part is still missing. qlb is placed at the
        // entry's position and repeats the action for qlbActDuration with 0.05 s gaps while this
        // object stays active. All other cases walk between the two points.
        if (ani.aniType != DataShipBgAni.BgAniType.Walk && !MainShipManager.getInstance().CheckAllFixedOk())
        {
            qlb.StopWalk();
            qlb.transform.position = shipCtrl.GetQlbPosition(ani.qlbPosIndex).position;
            qlb.transform.eulerAngles = shipCtrl.GetQlbPosition(ani.qlbPosIndex).eulerAngles;
            yield return new WaitForSeconds(0.1f);
            while (gameObject.activeSelf)
            {
                qlb.SetAniState(ani.qlbAction);
                yield return new WaitForSeconds(ani.qlbActDuration);
                qlb.RestAni();
                yield return new WaitForSeconds(0.05f);
            }
        }
        else
        {
            qlb.SetWalkPoint(walkPoint1, walkPoint2);
            qlb.RandomWalk();
        }

    }


    /// <summary>
    /// Hides the top bar, flags the ship animation as playing and pushes the CreatePlayer UI root.
    /// AxisRotationOn then keeps drag rotation off while that root is current.
    /// </summary>
    void CreatreRole()
    {

        LuaCavManager.TopBarCanvasExtract.luaScript.func("HideTopBarReal");
        MainShipManager.getInstance().MainShipAniPlaying = true;
        LuaCavManager.PushCavNode(UIRootType.CreatePlayer);
    }

    /// <summary>
    /// Runs when the camera reaches cmrCreatePlayerPos: the model turns to the camera and the
    /// create-player bubble appears.
    /// </summary>
    void FinishCreateRoleCamMove()
    {
        ModelLookAtCmr();
        UICreatePlayer.getInstance().ShowBubble();
    }
}
