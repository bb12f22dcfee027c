/*
 * Shows the pre-race ready panel with the level name, time limit and target list. An Animator
 * integer "panelStatus" drives its in and out animations: 1 plays in and 2 plays out.
 * FinishShowAnimation sets raceInfo.isRaceTargetDone and starts an endless spin on imgRound1.
 * FinishHideAnimation hands control to UIRacePlayerController.DoFinishSceneShow.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIRaceTargetReady : MonoBehaviour
{
   public Text lbLevelName;
   public UITargetInfo[] uiTargetInfoArr;

   public Text lbTimeType;
   public Text lbRemainTime;
   

   public Image imgRound0;
   public Image imgRound1;
   
   private Animator _animator;


   /// <summary>
   /// Awake runs when the object is first activated, so ShowInAnimation has the Animator right
   /// after SetActive(true).
   /// </summary>
   void Awake()
   {
      _animator = GetComponent<Animator>();
   }

	// Use this for initialization
	void Start ()
   {
      _animator = GetComponent<Animator>();
	}

   // Update is called once per frame
   void Update ()
	{
		
	}

   public void InitRaceTarget()
   {
      RaceInfo levelInfo = RaceManager.getInstance().raceInfo;
      lbLevelName.text = ConfigDataModel.getInstance().GetBpWordById(levelInfo.dataLevel.levelName);

      // A remainTime of 0 selects the "tip_level_time_1" wording; any other value selects
      // "tip_level_time_0".
      if (levelInfo.remainTime == 0)
      {
         lbTimeType.text = ConfigDataModel.getInstance().GetBpWordById("tip_level_time_1");
      }
      else
      {
         lbTimeType.text = ConfigDataModel.getInstance().GetBpWordById("tip_level_time_0");
      }

      lbRemainTime.text = BpUtil.TimeToString(levelInfo.remainTime);

      int targeCount = RaceTargetManager.getInstance().targetList.Count;
      for (int i = 0; i < targeCount; i++)
      {
         RaceTargetInfo raceTargetInfo = RaceTargetManager.getInstance().targetList[i];
         // uiTargetInfoArr needs one entry per target.
         uiTargetInfoArr[i].InitTargetInfo4Ready(raceTargetInfo);
      }
   }

   /// <summary>
   /// 全部结算完成
   /// </summary>
   public void FinishShowAnimation()
   {
      RaceManager.getInstance().raceInfo.isRaceTargetDone = true;
      // Adds -360 degrees every 6 seconds with linear easing and endless loops, which gives a
      // steady spin.
      imgRound1.rectTransform.DORotate(new Vector3(0, 0, -360), 6, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
   }

   public void FinishHideAnimation()
   {
      UIRacePlayerController.Instance.DoFinishSceneShow();
   }

   public void ShowInAnimation()
   {
      gameObject.SetActive(true);
      _animator.SetInteger("panelStatus", 1);
   }

   public void HideSelf()
   {
      gameObject.SetActive(false);
   }

   public void HideInAnimation()
   {
      _animator.SetInteger("panelStatus", 2);
   }
}
