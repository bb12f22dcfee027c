/*
 * Shows one racer's icon on the progress bar. Init spawns a player-icon prefab under this mark,
 * shows or hides the rank label, and caches the RectTransform with x reset to 0. UpdatePos and
 * UpdatePos4Endless then move only x along a 250-unit track. UpdatePos uses waypoints over
 * totalWpCount and UpdatePos4Endless uses distance over targetDist; UIRaceProgress sets both of
 * those values. UpdateRank repaints the rank label only when the rank changes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIRaceProgressMark : MonoBehaviour
{
   public Text labelRank;
   public Text labelPlayerName;

   /// <summary>
   /// This is the icon's x offset when the rank label is shown, which makes room for the label.
   /// </summary>
   private float _posX = 9f;
   /// <summary>
   /// The value starts at 1, so an early UpdateRank(1) leaves the label as it is.
   /// </summary>
   private int _oldRank = 1;
   
   /// <summary>
   /// UIRaceProgress sets this to waypoints per lap times laps.
   /// </summary>
   public int totalWpCount;
   public float targetDist;

   private Vector2 _markPos;
   private RectTransform _rectTransform;

   // Use this for initialization
   void Start()
   {
      // The cache is filled here only if Init has not already filled it.
      if (_rectTransform == null)
      {
         _rectTransform = GetComponent<RectTransform>();
         _markPos = _rectTransform.anchoredPosition;
         _markPos.x = 0f;
      }

   }

   // Update is called once per frame
   void Update ()
   {
	
   }

   public void Init(RacePlayerInfo racePlayerInfo, bool isShowRank)
   {
      Object iconPrefab =  GameAssetManager.getInstance().LoadPrefab("2D/Player_Icon", true);
      GameObject iconItem = Instantiate(iconPrefab) as GameObject;
      UIPlayerIconItem icon = iconItem.GetComponent<UIPlayerIconItem>();
      icon.SetContent(racePlayerInfo.playerIcon, racePlayerInfo.playerId, racePlayerInfo.playerVip, null);
      // On the QQ client, the blue VIP badge is filled only for the local player, and only when
      // the icon prefab has one.
      if (GameManager.publisher == Publisher.QQClient && racePlayerInfo.isPlayer && icon.blueVipIcon != null)
      {
         icon.blueVipIcon.SetContent(QQBP.getInstance().QQUserInfo.blueVipInfo);
      }

      RectTransform rectTemp = iconItem.GetComponent<RectTransform>();
      uGUIPlayTool.SetRectParentFrame(iconItem.transform, transform, false);
      if (isShowRank)
      {
         rectTemp.anchoredPosition = new Vector2(_posX, 0);
         labelRank.gameObject.SetActive(true);
      }
      else
      {
         rectTemp.anchoredPosition = Vector2.zero;
         labelRank.gameObject.SetActive(false);
      }
      labelPlayerName.text = racePlayerInfo.playerName;

      // The position is re-read and x zeroed, so the mark starts at the bar's left edge while
      // keeping its layout y.
      _rectTransform = GetComponent<RectTransform>();
      _markPos = _rectTransform.anchoredPosition;
      _markPos.x = 0f;
   }

   public void UpdateRank(int rank)
   {
      // The label text and colour are touched only when the rank differs from the last one shown.
      if (rank != _oldRank)
      {
         if (labelRank != null)
         {
            labelRank.text = rank.ToString();
         }

         if (rank == 1)
         {
            labelRank.color = DalsarexConstant.COLOR_RANK_1ST;
         }
         else
         {
            labelRank.color = Color.white;
         }
         _oldRank = rank;
      }

   }

   public void UpdatePos(int curWpIndex)
   {
      // The mark moves along the same 250-unit scale as the bar; for example, waypoint 15 of 30
      // puts x at 125.
      _markPos.x = 1f*curWpIndex/totalWpCount*250;
      _rectTransform.anchoredPosition = _markPos;
   }

   public void UpdatePos4Endless(float dist)
   {
      _markPos.x = dist/targetDist*250f;
      _rectTransform.anchoredPosition = _markPos;
   }
}
