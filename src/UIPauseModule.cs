/*
 * Pause menu for a race. ShowPauseUI opens it and greys out options by race type; resume hides it;
 * restart asks through Message_Core before sending a restart for the level or treasure space; main
 * returns to the homeland scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIPauseModule : MonoBehaviour
{
    public SingleUIResponse btnResume;

	public SingleUIResponse btnRestart;

	public SingleUIResponse btnMain;

    public Image imgRestart;

    public Image imgRestartLine;

    public Image imgIconAp;

    public Text lbRestart;

    public Text lbAp;

    public Image imgMain;

    public Image imgMainLine;

    public Image imgMainIcon;

    public Text lbMain;

    /// <summary>
    /// Loaded on first need and reused on later shows.
    /// </summary>
    private Material _grayMat;

    void Awake()
    {
        this.btnResume.AddEvent(OnBtnResumeClick, EventTriggerType.PointerClick);
        this.btnRestart.AddEvent(OnBtnRestartClick, EventTriggerType.PointerClick);
        this.btnMain.AddEvent(OnBtnMainClick, EventTriggerType.PointerClick);
    }

    void Update()
    {
    }

    public void OnBtnResumeClick()
    {
        HidePauseUI();
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        // PVP and Ladder races only hide the panel and are not resumed here.
        if (raceInfo.raceType != RaceType.PVP && raceInfo.raceType != RaceType.Ladder)
        {
            RaceManager.getInstance().ResumeRace(false);
        }
    }

    private void OnBtnRestartClick()
    {
        // LevelRestart is passed as a callback, so the restart is sent only when that callback is
        // invoked.
        Message_Core.SendNitroBrokenAsk(LevelRestart);	
    }

    void LevelRestart()
    {
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        // Treasure races restart by treasure type cast to int; all other types restart by level
        // id.
        if (raceInfo.raceType == RaceType.Treasure)
        {
            Message_Level.SendLevelRestartMessage((int)raceInfo.treasureType);
        }
        else
        {
            Message_Level.SendLevelRestartMessage(raceInfo.dataLevel.levelId);
        }
    }

    private void OnBtnMainClick()
    {
        // The scene change is requested before ResumeUI is called.
        GameManager.ChangeScene(GameStateType.Game_Homeland);
        RaceManager.getInstance().ResumeUI();
    }

    public void ShowPauseUI()
    {
        gameObject.SetActive(true);
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        // Ladder, PVP, Endless and ShowLevel races grey out restart, turn off its shadows, disable
        // its button and show a cost of "0".
        if (raceInfo.raceType == RaceType.Ladder || raceInfo.raceType == RaceType.PVP || raceInfo.raceType == RaceType.Endless || raceInfo.raceType == RaceType.ShowLevel)
        {
            if (_grayMat == null)
            {
                _grayMat = GameAssetManager.getInstance().LoadPrefab("iShader/UIGrayScale", true) as Material;
            }

            imgRestart.material = _grayMat;
            imgRestartLine.material = _grayMat;
            imgIconAp.material = _grayMat;
            lbAp.GetComponent<ShadowBP>().enabled = false;
            lbRestart.GetComponent<ShadowBP>().enabled = false;
            btnRestart.enabled = false;
            lbAp.text = "0";

            if (raceInfo.raceType == RaceType.ShowLevel)
            {
                // ShowLevel also blocks the main button, leaving resume as the only choice.
                imgMain.material = _grayMat;
                imgMainLine.material = _grayMat;
                imgMainIcon.material = _grayMat;
                lbMain.GetComponent<ShadowBP>().enabled = false;
                btnMain.enabled = false;
            }
        }
        else if (raceInfo.raceType == RaceType.Level)
        {
            // Level races show the next stamina cost and treasure races show the space's ap; any
            // other type keeps the previous text.
            LevelInfo levelInfo = LevelInfoController.Instance.GetLevelInfo(raceInfo.dataLevel.levelId);
            lbAp.text = levelInfo.NextStaminaCost.ToString();
        }
        else if (raceInfo.raceType == RaceType.Treasure)
        {
            lbAp.text = TreasureSpaceManager.getInstance().GetTSInfo().ap.ToString();
        }
    }

    public void HidePauseUI()
    {
        gameObject.SetActive(false);
    }
}
