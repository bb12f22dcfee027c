using UnityEngine;


[System.Serializable]
public class TriggerInfo {

	public string[] obstacleInfoArr;  //当前筛选的障碍物数组
	
	[HideInInspector]
	public int[] obstacleTypeArr;

	[HideInInspector]
	public int[] obstacleIdArr;
	
	public float triggerCD; //障碍物组合触发CD
	
	[HideInInspector]
	public float lastTriggerTime; //上次触发时间

	public override string ToString()
	{

		if (obstacleInfoArr == null || obstacleInfoArr.Length == 0)
			return string.Empty;
		
		string console = string.Empty;
		for (int i = 0; i < obstacleInfoArr.Length; i++) 
		{
			console = console + obstacleInfoArr[i];
				if(i<obstacleInfoArr.Length - 1)
					console = console + ",";
		}

		console = console + "#" + triggerCD;

		return console;
	}

	public bool InitWithString(string s)
	{
		if (s == null || s.Length == 0) 
		{
			return false;
		}
		string[] infoArr = s.Split('#');
		// A string without '#' has no index 1 and throws here; float.Parse follows the current
		// culture.
		triggerCD = float.Parse (infoArr [1]);

		string[] sArr = infoArr [0].Split (',');

		obstacleTypeArr = new int[sArr.Length];
		obstacleIdArr = new int[sArr.Length];
		for (int i = 0; i < obstacleTypeArr.Length; i++) 
		{
			string unitStr = sArr[i];
			string[] infoStr = unitStr.Split('*');
			int type = 0;
			// Example: "3*12" gives type 3 and id 12. Unparsable parts become 0, but an entry
			// without '*' throws on infoStr[1].
			int.TryParse(infoStr[0],out type);
			int id = 0;
			int.TryParse(infoStr[1],out id);

			obstacleTypeArr[i] = type;
			obstacleIdArr[i] = id;
		}

		WpTriggerController.getInstance().PreloadTriggerInfo(this);

		return true;
	}


	public bool IsTurnOn()
	{
		if (obstacleTypeArr == null || obstacleTypeArr.Length == 0)
			return false;
		
		// Fires only when strictly more than triggerCD seconds have passed since lastTriggerTime.
		if(Time.time - lastTriggerTime > triggerCD)
			return true;

		return false;
	}

	public bool IsBarrel()
	{
		for (int i = 0; i < obstacleTypeArr.Length; i++) 
		{
			// Returns true only when every type is Barrel; an empty array also returns true.
			if(obstacleTypeArr[i] != (int)ObstacleType.Barrel)
			    return false;
		}
		return true;
	}

}
