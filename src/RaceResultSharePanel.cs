/*
 * Builds the text and values for the race-result share window and opens it through CaptureCam.
 * ShowShareWin picks a localized title and its format arguments by result type. It adds a random
 * joke line and the player's avatar, nitro core and scene ids, then passes them to CreateShareWin.
 * That method shows a wait tip on first use. A coroutine then makes sure a Share_Win object
 * exists, waits a frame and opens the share panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaceResultSharePanel : MonoBehaviour
{
    /// <summary>
    /// Limits the wait tip to the first share request on this instance.
    /// </summary>
    private bool bFirstCreateShareWin = true;

    [SerializeField]
    public string languageStr1 = "正在生成中，请稍等...";


    public void ShowShareWin(RaceResultWndType wndType)
    {
        RaceInfo info = RaceManager.getInstance().raceInfo;
        RacePlayerInfo pInfo = RaceManager.getInstance().yourRacePlayerInfo;
        // The level number is levelId minus 1000, so level 1005 is shared as 5; endless results
        // use 0.
        int level = wndType == RaceResultWndType.EndLessRaceWin ? 0 : RaceManager.getInstance().raceInfo.dataLevel.levelId - 1000;
        // Result types other than these four open nothing.
        switch (wndType)
        {
            case RaceResultWndType.TimeRaceWin:
                string timeStr = BpUtil.TimeToStringChn(pInfo.runTime.GetValue());
                // The last argument passes the title's format values again as an array, in the
                // same order.
                CreateShareWin(RaceType.PVE,
                               string.Format(BpUtil.ReplaceRichText(ExtensionFunction.GetLanguage("tip_share_evaluation_levels_2")), GameManager._Player.PlayerName, timeStr, level),
                               GetJest(),
                               string.Empty,
                               GetAvId(),
                               GetCoreId(),
                               GetCityId(),
                               5,
                               new object[]{GameManager._Player.PlayerName, timeStr, level});
                break;
            case RaceResultWndType.ScoreRaceWin:
                int score = pInfo.curScore.GetValue();
                CreateShareWin(RaceType.PVE,
                string.Format(BpUtil.ReplaceRichText(ExtensionFunction.GetLanguage("tip_share_evaluation_levels_1")), GameManager._Player.PlayerName, score, level),
                                GetJest(),
                               string.Empty,
                               GetAvId(),
                               GetCoreId(),
                               GetCityId(),
                               6,
                               new object[]{GameManager._Player.PlayerName, score, level});
                break;
            case RaceResultWndType.SpeedRaceWin:
                CreateShareWin(RaceType.PVP,
                string.Format(BpUtil.ReplaceRichText(ExtensionFunction.GetLanguage("tip_share_evaluation_levels_3")), GameManager._Player.PlayerName, level),
                                GetJest(),
                               string.Empty,
                               GetAvId(),
                               GetCoreId(),
                               GetCityId(),
                               4,
                               new object[]{GameManager._Player.PlayerName, level});
                break;
            case RaceResultWndType.EndLessRaceWin:
                int dis = (int)pInfo.distance.GetValue();
                // The distance is truncated to an int before the endless-share row is looked up;
                // that row supplies the exceeded percentage and a tag text key.
                DataEndlessShare csvDataEndlessShare = ConfigDataModel.getInstance().GetEndlessShare(dis);
                CreateShareWin(RaceType.Endless,
                               string.Format(BpUtil.ReplaceRichText(ExtensionFunction.GetLanguage("tip_share_evaluation_endless")), GameManager._Player.PlayerName, dis, csvDataEndlessShare.ExccedPer),
                               GetJest(),
                               ExtensionFunction.GetLanguage(csvDataEndlessShare.TagTextId),
                               GetAvId(),
                               GetCoreId(),
                               GetCityId(),
                               1,
                               new object[]{GameManager._Player.PlayerName, dis, csvDataEndlessShare.ExccedPer});
                break;
        }
    }

    public void ShowWaitTip()
    {
        if (bFirstCreateShareWin)
        {
            languageStr1 = ExtensionFunction.GetLanguage("tw_52");
            GameManager.DynamicWin.ShowTips(languageStr1, 1.0f);
            bFirstCreateShareWin = false;
        }
    }

    public void CreateShareWin(RaceType type, string title,string jest,string tagStr, int avid, int coreid, int cityId, int titleType, object[] valueArr)
    {
        ShowWaitTip();
        StartCoroutine(IECreateShareWin(type, title, jest, tagStr, avid, coreid, cityId, titleType, valueArr));
    }

    private IEnumerator IECreateShareWin(RaceType type, string title, string jest, string tagStr, int avid, int coreid, int cityId, int titleType, object[] valueArr)
    {

        // The window is looked up by name and created from Resources only if it is absent.
        // Renaming the clone drops the "(Clone)" suffix Unity adds, so later Find calls match it.
        if (null == GameObject.Find("Share_Win"))
        {
            UnityEngine.Object obj = Resources.Load("2D/Share_Win");
            if (obj)
            {
                UnityEngine.Object go = UnityEngine.Object.Instantiate(obj);
                if (go)
                {
                    go.name = "Share_Win";
                }
            }
        }

        // Waits one frame after the window is created before CaptureCam is queried.
        yield return null;

        // If no CaptureCam instance exists, the request ends without a window.
        if (CaptureCam.getInstance() != null)//开启分享彈框
        {
            CaptureCam.getInstance().OpenRaceSharePanel(type, title,jest, tagStr, avid, coreid, cityId, titleType, valueArr);
        }
    }


    public int GetAvId()
    {
        int tempValue = RaceManager.getInstance().yourRacePlayerInfo.rabbitAvatar.avatType;
        return tempValue;
    }
    public int GetCoreId()
    {
        int tempValue = 0;
        // Returns 0 when the player has no nitro equipment.
        if (RaceManager.getInstance().yourRacePlayerInfo.nitroEquipment != null)
        {
            tempValue = RaceManager.getInstance().yourRacePlayerInfo.nitroEquipment.coreId;
        }

        return tempValue;
    }

    public int GetCityId()
    {
        int tempValue = RaceManager.getInstance().raceInfo.sceneResId;
        return tempValue;
    }

    public string GetJest()
    {
        int jokeCount = GlobalConstant.SHARE_JOKE_COUNT;
        // The integer form of Random.Range excludes its upper bound, so with a joke count of 10
        // the key suffix runs from 1 to 9.
        int temp = UnityEngine.Random.Range(1, jokeCount);
        string langauageTag = "tip_joke_language_";
        return ExtensionFunction.GetLanguage(langauageTag + temp);
    }
}
