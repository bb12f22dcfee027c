/*
 * Records a player's actions as timestamped snapshots and writes them as a string of the form
 * "distance*act#act#…", which it can also parse back. The same list serves playback as a queue:
 * GetCurrentActInfo returns the first pending action, and FinsihActInfo moves it to the finished
 * list so the next action comes forward.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class PlayerReplay : MonoBehaviour {
    private PlayerController _playerController;
    private List<PlayerActionInfo> actList = new List<PlayerActionInfo>();
    private List<PlayerActionInfo> finishedActList = new List<PlayerActionInfo>();

    //distance to last keyWp when player finished(score module or match module), to determine the val of replay bonus
    public float distance2ndKeyWp;

	private int index;

    void Awake()
    {
    }

	void Start () {
		_playerController = this.GetComponent<PlayerController>();
    }

    /// <summary>
    /// Inits the with string.
    /// </summary>
    /// <param name="s">szie(distace) + #replayString</param>
    public void InitWithStr(string s)
    {
        actList.Clear();
        index = 0;
        if (s == null || s.Length == 0)
            return;

        // Example: "12.5*a#b" sets distance2ndKeyWp to 12.5 and queues two actions. A string with
        // no '*' is read entirely as actions and leaves the distance unchanged.
        var strAll = s.Split('*');
        if (strAll.Length <= 1)//little  bug，without 2nd level waypoint，but there is replay
        {
            Debug.Log("old replay");
            InitReplay(strAll[0]);

        }
        else
        {
            // float.Parse throws if the part before '*' is not a number.
            distance2ndKeyWp = float.Parse(strAll[0]);
            InitReplay(strAll[1]);
        }
    }

	private void InitReplay(string s){
		// Every '#'-separated part becomes one action, including empty parts.
		var strArr = s.Split('#');
		for(int i=0, length=strArr.Length; i<length; i++){
			var actStr = strArr[i];
			var actInfo = new PlayerActionInfo();
			actInfo.InitWithStr(actStr);
			actList.Add(actInfo);
		}
	}

    /// <summary>
    /// Gets the string data.
    /// </summary>
    /// <returns>The string data.</returns>
    /// <param name="racePlayerInfo">Race player info.</param>
    public string GetStrData(RacePlayerInfo racePlayerInfo)
    {
        if (actList.Count == 0)
            return string.Empty;

        // The distance written comes from the given player info, not from this component's field;
        // three actions give "d*a#b#c".
        string s = racePlayerInfo.distance2ndKeyWp + "*";
        for (int i = 0, length = actList.Count; i < length;i++ )
        {
            var info = actList[i];
            s += info.ToString();
            if (i < length - 1)
            {
                s += "#";
            }
        }
        return s;
    }

    public void SaveToFile(RacePlayerInfo racePlayerInfo)
    {
        string s = GetStrData(racePlayerInfo);
        string url = Application.dataPath + "/Replay/" + RaceManager.getInstance().raceInfo.dataLevel.levelId + "_"
                     + racePlayerInfo.runTime.GetValue() + "_" + System.DateTime.Now.ToFileTime() + ".lrp";

        // File.CreateText replaces an existing file and needs the Replay folder to exist already.
        StreamWriter sw = File.CreateText(url);
        sw.Write(s);
        sw.Close();
    }

    public void AddAct(PlayerActType actType)
    {
        AddAct(actType, QTEResult.None, string.Empty);
    }

    public void AddAct(PlayerActType actType, QTEResult qteResult)
    {
        AddAct(actType, qteResult, string.Empty);
    }

    public void AddAct(PlayerActType actType, QTEResult qteResult, string extInfo)
    {
        var racePlayerInfo = _playerController.racePlayerInfo;

        var info = new PlayerActionInfo();
        // Snapshot of the time, distance, position, waypoint and speeds at the moment of the
        // action, appended in call order.
        info.actTime = racePlayerInfo.runTime.GetValue();
        info.actType = (int)actType;
        info.distance = racePlayerInfo.distance.GetValue();
        info.pos = _playerController.transform.position;
        info.qteResult = (int)qteResult;
        info.wpIndex = _playerController.GetCurrentWaypointIndex();
        info.speed = _playerController.racePlayerInfo.curSpeed;
        info.motorSpeed = _playerController.GetMotorSpeed();
        info.extInfo = extInfo;

        actList.Add(info);
    }

    public PlayerActionInfo GetCurrentActInfo()
    {
        if (actList.Count == 0)
            return null;

        // Actions are consumed in recorded order, so only the front of the list is offered here.
        return actList[0];
    }

    public void FinsihActInfo(PlayerActionInfo actInfo)
    {
        finishedActList.Add(actInfo);
        actList.Remove(actInfo);
    }
}
