/*
 * Shows the in-race target list together with star icons. InitRaceTarget binds each RaceTargetInfo
 * from RaceTargetManager to a UITargetInfo slot and a star, then shows only the first slot or only
 * the last, depending on direction. ShowNextTarget then steps _curTargetIndex forward or backward
 * through the slots, waiting for any running slot animation first. ShowRaceTarget and
 * HideRaceTarget switch the whole list, the star backgrounds and lastTarget on or off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIRaceTargetModule : MonoBehaviour
{

   public Image[] levelStarBgArr;
   public Image[] levelStarArr;
   public UITargetInfo[] uiTargetInfoArr;
   public UITargetInfo lastTarget;
   public Text lbLastTarget;

   private bool _isReverse = false;
   private int _curTargetIndex = 0;

	// Use this for initialization
   public void InitRaceTarget()
   {
      int targetCount = RaceTargetManager.getInstance().targetList.Count;
      for (int i = 0; i < targetCount; i++)
      {
         RaceTargetInfo targetInfo = RaceTargetManager.getInstance().targetList[i];
         //判断是否倒序
         if (targetInfo.targetId == 1 || targetInfo.targetId == 6 || targetInfo.targetId == 21)
         {
            _isReverse = true;
         }
         else
         {
            _isReverse = false;
         }

         // Star i goes to slot i, so both uiTargetInfoArr and levelStarArr need at least one entry
         // per target.
         uiTargetInfoArr[i].imgStar = levelStarArr[i];
         uiTargetInfoArr[i].InitTargetInfo(targetInfo);
         targetInfo.uiTargetInfo = uiTargetInfoArr[i];
      }

      int len = uiTargetInfoArr.Length;
      for (int i = 0; i < len; i++)
      {
         // In reverse order only the last slot starts visible; in forward order only the first
         // does.
         if (_isReverse)
         {
            //倒序显示，先隐藏所有目标
            if (i == len - 1)
            {
               uiTargetInfoArr[i].gameObject.SetActive(true);
            }
            else
            {
               uiTargetInfoArr[i].gameObject.SetActive(false);
            }
         }
         else
         {
            if (i == 0)
            {
               uiTargetInfoArr[i].gameObject.SetActive(true);
            }
            else
            {
               uiTargetInfoArr[i].gameObject.SetActive(false);
            }
         }
      }

      len = levelStarArr.Length;
      for (int i = 0; i < len; i++)
      {
         // In reverse order all stars start visible; in forward order they all start hidden.
         if (_isReverse)
         {
            levelStarArr[i].gameObject.SetActive(true);
         }
         else
         {
            levelStarArr[i].gameObject.SetActive(false);
         }
      }

      if (_isReverse)
      {
         _curTargetIndex = uiTargetInfoArr.Length - 1;
      }
      else
      {
         _curTargetIndex = 0;
      }

      lastTarget.gameObject.SetActive(false);

   }

   public void ShowRaceTarget()
   {
      //先显示所有目标
      for (int i = 0, len = uiTargetInfoArr.Length; i < len; i++)
      {
         uiTargetInfoArr[i].gameObject.SetActive(true);
      }

      for (int i = 0, len = levelStarBgArr.Length; i < len; i++)
      {
         levelStarBgArr[i].gameObject.SetActive(true);
      }

      //根据结算，显示最后没有完成的目标
      lastTarget.gameObject.SetActive(true);
   }

   public void HideRaceTarget()
   {
      for (int i = 0, len = uiTargetInfoArr.Length; i < len; i++)
      {
         uiTargetInfoArr[i].gameObject.SetActive(false);
      }

      for (int i = 0, len = levelStarBgArr.Length; i < len; i++)
      {
         levelStarBgArr[i].gameObject.SetActive(false);
      }

      lastTarget.gameObject.SetActive(false);
   }

   public void ShowNextTarget()
   {
      StartCoroutine(ShowNextTargetCoroutine());
   }

   /// <summary>
   /// Waits in 0.1-second steps while the current slot is animating, then hides it and moves the
   /// index. It then waits for the new slot in the same way and shows it.
   /// </summary>
   private IEnumerator ShowNextTargetCoroutine()
   {
      while (uiTargetInfoArr[_curTargetIndex].isAct)
      {
         yield return new WaitForSeconds(0.1f);
      }

      uiTargetInfoArr[_curTargetIndex].HideAct(0.1f);

      if (_isReverse)
      {
         _curTargetIndex--;
      }
      else
      {
         _curTargetIndex++;
      }

      // In reverse order the index can reach -1; in that case no slot is shown.
      if (_curTargetIndex >= 0 && _curTargetIndex < uiTargetInfoArr.Length)
      {
         while (uiTargetInfoArr[_curTargetIndex].isAct)
         {
            yield return new WaitForSeconds(0.1f);
         }
         uiTargetInfoArr[_curTargetIndex].gameObject.SetActive(true);
         uiTargetInfoArr[_curTargetIndex].ShowAct(0.5f);
      }

      // Going forward past the last slot shows lastTarget instead. For example, with 3 slots the
      // index reaches 3 after the third target.
      if (_curTargetIndex >= uiTargetInfoArr.Length)
      {
         lastTarget.gameObject.SetActive(true);
         lastTarget.ShowAct(0.5f);
         lbLastTarget.text = ConfigDataModel.getInstance().GetBpWordById("last_target");
      }
   }

   /// <summary>
   /// The next ShowNextTarget call steps on from this index.
   /// </summary>
   public void SetCurTargetIndex(int index)
   {
      _curTargetIndex = index;
   }
}
