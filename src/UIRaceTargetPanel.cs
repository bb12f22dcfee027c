/*
 * Lists the race targets' description texts and slides the panel vertically in and out with
 * tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class UIRaceTargetPanel : MonoBehaviour
{

   public Text[] targetTextArr;
   private RectTransform _rectTransform;

	// Use this for initialization
   void Start()
   {
      _rectTransform = GetComponent<RectTransform>();
   }
	
   // Update is called once per frame
   void Update ()
	{
		
	}

   public void InitRaceTarget()
   {
      // targetTextArr needs one entry per target.
      int targeCount = RaceTargetManager.getInstance().targetList.Count;
      for (int i = 0; i < targeCount; i++)
      {
         RaceTargetInfo racetargetInfo = RaceTargetManager.getInstance().targetList[i];
         targetTextArr[i].text = racetargetInfo.targetInfoDetail;
      }
   }

   public void ShowSelf()
   {
      gameObject.SetActive(true);
      // ShowSelf can run before Start, so it fetches the RectTransform itself if needed.
      if (_rectTransform == null) _rectTransform = GetComponent<RectTransform>();
      // After a 1.5-second delay the panel bounces down to y -112; HideSelf pulls it back up to
      // 124.
      _rectTransform.DOAnchorPosY(-112f, 0.8f, false).SetEase(Ease.OutBounce).SetDelay(1.5f);
   }

   public void HideSelf()
   {
      _rectTransform.DOAnchorPosY(124f, 0.5f, false).SetEase(Ease.InBack);
   }
}
