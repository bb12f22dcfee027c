/*
 * Keeps a persistent singleton component that sets up the JPush binding and schedules a fixed
 * series of local reminder notifications. Awake stores the instance and keeps it across scene
 * loads. Init returns early once JPushBinding.isInited is set. Otherwise it initializes the
 * binding with this object's name and "JPushCB" as the callback target, then registers nine
 * GalleTec local notifications whose delays come from GalleTecConversion. SetAlias asks JPush to
 * bind the player id, and JPushCB saves that id to PlayerPrefs when the binding answers "alias
 * ok".
 */
using UnityEngine;
using JPush;
using JalraVio;

public class JPushBP:MonoBehaviour
{
    private static JPushBP _instance;

    public static JPushBP getInstance()
    {
        return _instance;
    }

    public static void Clean()
    {
        if (_instance != null)
        {
            Destroy(_instance.gameObject);
        }
    }

    void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

	public void Init(){
		if (JPushBinding.isInited) {
			return;
		}
		JPushBinding.Init ();
		JPushBinding.setDebug (false);
		JPushBinding.initJPush (gameObject.name, "JPushCB");

		int isPushed;
		isPushed=0;
		if (isPushed==0)
		{
			string title=ConfigDataModel.getInstance().GetBpWordById("tip_push_title");
			// First pass sends messages 1 to 5 at 1, 2, 3, 5 and 8 days ahead.
			for (int recId =1; recId<=5; recId++)
			{
				string content=ConfigDataModel.getInstance().GetBpWordById("tip_push_"+recId);
				int dayCount =recId;
				
				if (recId==4)
				{
					dayCount=5;
				}else if (recId==5)
				{
					dayCount=8;
				}
				int count=GalleTecConversion(dayCount);
				GalleTec.RegisterLocalNotification( title, content, count );
			}
			// Second pass reuses messages 1 to 4 at 9, 10, 11 and 13 days ahead, because recId 4
			// gets 8+4+1.
			for (int recId =1; recId<=4; recId++)
			{
				string content=ConfigDataModel.getInstance().GetBpWordById("tip_push_"+recId);
				int dayCount =8+recId;
				
				if (recId==4)
				{
					dayCount=dayCount+1;
				}
				int count=GalleTecConversion(dayCount);
				GalleTec.RegisterLocalNotification( title, content, count );
			}
			PlayerPrefs.SetInt("isPushed", 1);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Returns milliseconds from now until 11:15:00 on the day delayDay days after today. For
	/// example, at 09:00 with delayDay 1 this is 26h15m, which is 94,500,000 ms.
	/// </summary>
	private int GalleTecConversion(int delayDay) {
		int currentYear = System.DateTime.Now.Year;
		int currentMonth = System.DateTime.Now.Month;
		int currentDay = System.DateTime.Now.Day;
		System.DateTime dt = new System.DateTime(currentYear, currentMonth, currentDay, 11, 15, 00);
		dt = dt.AddDays(delayDay);
		System.TimeSpan diff = dt.Subtract(System.DateTime.Now);
		return (int)diff.TotalMilliseconds;
	}
	
	  public void AddLocalNotification(int pushId, string title, string content, int deltaDay){
	      JPushBinding.addLocalNotification(pushId, title, content, deltaDay);
	  }
	  public void CleanNotification()
	  {
		GalleTec.ClearLocalNotification();
	  }
	  
    public void SetAlias(string playerId){
        Debug.Log("SetAlias "+playerId);
        JPushBinding.setAlias(playerId);
    }
	
    /// <summary>
    /// This only reacts to the exact string "alias ok" and stores the current player's id as the
    /// acknowledged alias.
    /// </summary>
    void JPushCB(string s){
		if (s=="alias ok")
		{
			PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_JPUSH_ALIAS, GameManager._Player.PlayerId);
		}
    }
}
