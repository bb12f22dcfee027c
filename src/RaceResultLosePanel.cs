/*
 * Shows the race-lost panel with the reason for the loss and buttons to go back, retry or open the
 * upgrade module. Initialize wires the buttons and labels once. OnImplent plays the lose sound and
 * calls Init, which reads the replay stamina cost and picks a layer by loss type. A time or HP
 * limit shows the dead layer with a reason text, and a missed target shows the first race target's
 * failure.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RaceResultLosePanel : UIScriptModule
{
    public GameObject DeadLayer;
    public GameObject TargetLayer;

    public Text DeadReasonText;
    public Text FailText;

    public UITargetInfo TargetInfoItem;


    public SingleUIResponse BackBtn;
    public SingleUIResponse StrongerBtn;
    public SingleUIResponse ReplayBtn;
    public Text ReplayCostText;




    public Text BackBtnStr;
    public Text StrongerBtnStr;
    public Text ReplayeBtnStr;



    protected override void Initialize(UIScriptBase script)
    {
        InitBtn();
        StrongerBtn.AddEvent(() =>
        { 
            // Asks the owning view to switch to module 4; RaceResultView.OnModuleToggle then hides
            // every other module.
            script.OnModuleToggle(4, true);
            
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        InitString();
        base.Initialize(script);
    }


    public override void OnImplent(UIScriptBase script)
    {
        Init();
        AudioManager.GetInstance().Play2DEffect(SoundConstant.EFFECT_LOSE);
        base.OnImplent(script);
    }


    public override void OnUpdate(UIScriptBase script)
    {
        base.OnUpdate(script);
    }


    private void InitString()
    {
        BackBtnStr.text = ExtensionFunction.GetLanguage("btn_return");
        StrongerBtnStr.text = ExtensionFunction.GetLanguage("btn_stronger");
        ReplayeBtnStr.text = ExtensionFunction.GetLanguage("btn_try_again");
    }


    private void InitBtn()
    {
        BackBtn.AddEvent(OnBackBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        ReplayBtn.AddEvent(OnReRunBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }


    private void Init()
    {
        RaceInfo info = RaceManager.getInstance().raceInfo;
        RacePlayerInfo playerInfo = RaceManager.getInstance().yourRacePlayerInfo;
        RaceLoseType loseType = playerInfo.GetLoseType();

        // The retry cost shown is the level's NextStaminaCost, looked up by the current chapter id
        // and level id.
        ReplayCostText.text = LevelInfoController.Instance.GetLevelInfoWithChapterLevel(info.dataLevel.chapterId, info.dataLevel.levelId).NextStaminaCost.ToString();

        // A loss type outside these three cases leaves both layers and the reason text as they
        // were.
        switch (loseType)
        {
            case RaceLoseType.TimeLimit: //超时
                ShowDeadLayer(ExtensionFunction.GetLanguage("tip_result_time_limit"));
                break;
            case RaceLoseType.HpLimit:
                ShowDeadLayer(ExtensionFunction.GetLanguage("tip_result_hp_limit"));
                break;
            case RaceLoseType.TargetNotReach:
                ShowTargetLayer();
                break;
        }
    }


    private void ShowDeadLayer(string reason) //展示死亡层级
    {
        ExtensionFunction.Visible(DeadLayer, true);
        ExtensionFunction.Visible(TargetLayer, false);
        DeadReasonText.text = reason;
    }

    private void ShowTargetLayer() //目标失败
    {
        ExtensionFunction.Visible(DeadLayer, false);
        ExtensionFunction.Visible(TargetLayer, true);
        // Only the first target is shown, so targetList must hold at least one entry whenever a
        // target loss is reported.
        RaceTargetInfo targetInfo = RaceTargetManager.getInstance().targetList[0];
        TargetInfoItem.ShowTargetFail(targetInfo);
    }


    private void OnReRunBtn() //重试
    {
        // The restart message is sent only inside the SendNitroBrokenAsk callback, for the same
        // level id.
        Message_Core.SendNitroBrokenAsk(() =>
        {
            RaceInfo info = RaceManager.getInstance().raceInfo;
            Message_Level.SendLevelRestartMessage(info.dataLevel.levelId);
                        
        });

    }

    private void OnBackBtn()  //返回选择界面
    {
        GameManager.ChangeSceneToLevel();
    }
}
