/*
 * Fills one row of a race ranking with a name and either a time or a score, and switches on the
 * matching icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceResultRankItem : MonoBehaviour
{
    public Text NameText;
    public GameObject TimeIcon;
    public GameObject ScoreIcon;
    public Text ScoreValueText;

    void OnEnable()
    {
        // Whenever the row is enabled, the icons are set from the current race type, whatever
        // isTime was passed to Init.
        bool isTime = RaceManager.getInstance().raceInfo.isTimeRace;
        ExtensionFunction.Visible(TimeIcon, isTime);
        ExtensionFunction.Visible(ScoreIcon, !isTime);
    }

    public void Init(string name,bool isTime,float value)
    {
        NameText.text = name;
        ExtensionFunction.Visible(TimeIcon, isTime);
        ExtensionFunction.Visible(ScoreIcon, !isTime);
        ScoreValueText.text = GetScore(isTime, value);
    }


    public void SetContent(bool isMe)
    {
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        // Anyone other than the player is read from racePlayerOppList[0], so the opponent list
        // must not be empty.
        RacePlayerInfo info = isMe ? RaceManager.getInstance().yourRacePlayerInfo : RaceManager.getInstance().racePlayerOppList[0];
        Init(info.playerName, raceInfo.isTimeRace, raceInfo.isTimeRace ? info.runTime.GetValue() : info.curScore.GetValue());
    }

    public void SetRivalName()
    {
        RacePlayerInfo info = RaceManager.getInstance().racePlayerOppList[0];
        NameText.text = info.playerName;
    }


    private string GetScore(bool isTime,float value)
    {
        // Scores use the "0" format, so 1234.6 shows as 1235.
        return isTime ? BpUtil.TimeToString(value) : value.ToString("0");
    }


}
