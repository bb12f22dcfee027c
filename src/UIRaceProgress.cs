/*
 * Draws a 250-unit horizontal progress bar for the local player, plus one mark for each racer.
 * Init prepares lap races: it activates one mark per racer in RaceManager.racePlayerList, links
 * each racer's progressMark to its mark and collapses the bar to zero width. UpdatePlayerProgress
 * then turns a waypoint index within the current lap into a whole-race count and scales the bar
 * and the mark from it. Init4Endless, UpdateEndlessDist and UpdateEndlessProgress do the same for
 * endless mode, using one mark and measuring distance against a target distance. One of the two
 * Init methods must run before any update, because they cache the bar size and set progressMark.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;

public class UIRaceProgress : MonoBehaviour
{
   public Image imgPlayerProgress;
   public UIRaceProgressMark[] markArr;

   /// <summary>
   /// The mark class also uses 250 for its travel, so the bar's edge and each mark's x stay at the
   /// same scale.
   /// </summary>
   private float _barWidth = 250;
   private float _curDist;

   private Vector2 _playerProgressSize;
   private int _totalWpCount;
   private int _wpCountPerLoop;
   public void Init(int loop, int totalWpCount)
   {
      // All marks are hidden first so that slots beyond the racer count stay hidden; markArr must
      // hold at least one entry per racer.
      for (int i = 0; i < markArr.Length; i++)
      {
         markArr[i].gameObject.SetActive(false);
      }
      List<RacePlayerInfo> playerList = RaceManager.getInstance().racePlayerList;
      for (int i = 0; i < playerList.Count; i++)
      {
         markArr[i].gameObject.SetActive(true);

         RacePlayerInfo racePlayerInfo = RaceManager.getInstance().racePlayerList[i];
         if (racePlayerInfo.isPlayer)
         {
            // The rank label is shown only for the local player and only when there are two or
            // more racers.
            bool isShowRank = false;
            if (playerList.Count > 1)
            {
               isShowRank = true;
            }
            markArr[i].Init(racePlayerInfo, isShowRank);
         }
         else
         {
            markArr[i].Init(racePlayerInfo, false);
         }
         // Each mark gets the waypoint total for the whole race; for example, 10 waypoints per lap
         // over 3 laps gives 30.
         markArr[i].totalWpCount = totalWpCount * loop;
         
         // The update methods reach a racer's mark through this back-reference, not through
         // markArr.
         racePlayerInfo.progressMark = markArr[i];
      }
      _totalWpCount = totalWpCount * loop;
      _wpCountPerLoop = totalWpCount;

      // The size is cached so that later updates change only x and keep the bar's height.
      _playerProgressSize = imgPlayerProgress.rectTransform.sizeDelta;
      _playerProgressSize.x = 0;
      imgPlayerProgress.rectTransform.sizeDelta = _playerProgressSize;
      
   }

   /// <summary>
   /// curWpIndex counts within the current lap, and wpLoopCount is the 1-based lap. For example,
   /// with 10 waypoints per lap and 3 laps, index 4 on lap 2 becomes 14, so the bar width is
   /// 14/30*250, about 116.7.
   /// </summary>
   public void UpdatePlayerProgress(RacePlayerInfo racePlayerInfo, int curWpIndex, int wpLoopCount)
   {
      if (wpLoopCount > 1)
      {
         curWpIndex += (wpLoopCount - 1)*_wpCountPerLoop;
      }
      if (racePlayerInfo.isPlayer)
      {
         // Multiplying by 1f forces float division; integer division would give 0 until the race
         // ends.
         _playerProgressSize.x = 1f * curWpIndex /_totalWpCount * _barWidth;
         imgPlayerProgress.rectTransform.sizeDelta = _playerProgressSize;
      }
      racePlayerInfo.progressMark.UpdatePos(curWpIndex);

   }

   /// <summary>
   /// Endless mode uses only the first mark, for the local player, and never shows a rank.
   /// </summary>
   public void Init4Endless(float dist)
   {
      RacePlayerInfo racePlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;
      for (int i = 0; i < markArr.Length; i++)
      {
         markArr[i].gameObject.SetActive(false);
      }
      markArr[0].gameObject.SetActive(true);
      
      markArr[0].Init(racePlayerInfo, false);
      
      racePlayerInfo.progressMark = markArr[0];
      
      _playerProgressSize = imgPlayerProgress.rectTransform.sizeDelta;
      _playerProgressSize.x = 0;
      imgPlayerProgress.rectTransform.sizeDelta = _playerProgressSize;

      // This sets _curDist and the mark's targetDist before any UpdateEndlessProgress call divides
      // by them.
      UpdateEndlessDist(dist);

   }

   public void UpdateEndlessDist(float dist)
   {
      _curDist = dist;
      markArr[0].targetDist = dist;
   }

   public void UpdateEndlessProgress(RacePlayerInfo racePlayerInfo)
   {
      // The width is distance over target times 250; for example, 300 of 1200 gives 62.5.
      _playerProgressSize.x = 1f * racePlayerInfo.distance4Endless / _curDist * _barWidth;
      imgPlayerProgress.rectTransform.sizeDelta = _playerProgressSize;
      
      racePlayerInfo.progressMark.UpdatePos4Endless( racePlayerInfo.distance4Endless);
   }
}
