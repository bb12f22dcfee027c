/*
 * Runs the pre-race and post-race dialogue between a left and a right portrait, and remembers for
 * each player which level and talk type has been seen. InitTalk reads the seen list from
 * PlayerPrefs under "tk_" plus the player id, and keeps a start or end list only if its key
 * "<levelId>_<TalkType>" is not already there. ShowTalk begins a sequence and shows its first
 * line; each screen click then advances through NextTalk. When the lines run out, the panel hides,
 * raceInfo.isTalkDone is set and the key is appended to the saved list. When the speaker switches
 * sides, the other portrait is dimmed and shrunk while the new one bounces in with a bobbing
 * arrow.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class UIRaceTalk : MonoBehaviour
{
   //左侧表情和背景
   public Image leftHead;
   public Image leftRabbit;
   public Image leftBg;
   public Text leftContent;
   public Image leftArrow;

   //右侧表情和背景
   public Image rightHead;
   public Image rightRabbit;
   public Image rightBg;
   public Text rightContent;
   public Image rightArrow;

   /// <summary>
   /// This is a full-screen click target that advances the dialogue; it is active only while a talk
   /// is running.
   /// </summary>
   public SingleUIResponse btnScreen;

   private List<DataTalk> _talkStartList;
   private List<DataTalk> _talkEndList;

   /// <summary>
   /// Holds the keys already seen; InitTalk fills it from the saved string.
   /// </summary>
   private Dictionary<string,Boolean> _talkDict = new Dictionary<string, bool>();
   /// <summary>
   /// A comma-separated list of seen keys, each followed by a comma, for example "3_Start,3_End,".
   /// </summary>
   private  string _talkStatus;

   private int _curLevelId;
   private TalkType _curTalkType;

   //对话行数
   private int _curTalkIndex = 0;
   /// <summary>
   /// The last line shown; it is compared with the next line to tell whether the speaker side
   /// changed.
   /// </summary>
   private DataTalk _curDataTalk = null;

   //箭头和头像位置
   private Vector2 _leftArrowOldPos;
   private Vector2 _rightArrowOldPos;
   private Vector2 _leftRabbitOldPos;
   private Vector2 _rightRabbitOldPos;

   //对话开始时间，开始一段时间后可以点击屏幕跳过
   private float _talkStartTime = 0;
   private float _talkNextTime;

	// Use this for initialization
	void Start ()
   {
      btnScreen.AddEvent(OnBtnScreenClick, EventTriggerType.PointerClick);

      //初始化UI
      HideAll();

      // Layout positions are recorded before any tween moves the arrows or heads; every show and
      // hide tween is relative to them. The rabbit positions are read from the head transforms.
      _leftArrowOldPos = leftArrow.rectTransform.anchoredPosition;
      _rightArrowOldPos = rightArrow.rectTransform.anchoredPosition;

      _leftRabbitOldPos = leftHead.rectTransform.anchoredPosition;
      _rightRabbitOldPos = rightHead.rectTransform.anchoredPosition;
	}

   // Update is called once per frame
   void Update ()
	{
		
	}

   void OnBtnScreenClick()
   {
      // For a start dialogue, clicks within the first second are ignored so an early tap does not
      // skip the first line.
      if (_curTalkType == TalkType.Start && Time.time-_talkStartTime <1f)
      {
         return;
      }

      bool isShow = NextTalk();
      // 对话已完成
      if (!isShow)
      {
         HideAll();

         RaceManager.getInstance().raceInfo.isTalkDone = true;

         // Only the start dialogue passes control on to the race-ready screen.
         if (_curTalkType == TalkType.Start)
         {
            UIRacePlayerController.Instance.ShowTargetRaceReady(0.5f);
         }

         _talkStatus += _curLevelId+"_"+_curTalkType+",";
         PlayerPrefs.SetString("tk_"+ GameManager._Player.PlayerId, _talkStatus);
      }
   }

   /// <summary>
   /// Must run before ShowTalk. A list whose key was already seen stays null, so GetCurTalk finds
   /// nothing and ShowTalk ends at once.
   /// </summary>
   public void InitTalk(int levelId, List<DataTalk> startTalkList, List<DataTalk> endTalkList)
   {
      // GetString returns an empty string when the key is missing, so a first run skips the
      // parsing.
      _talkStatus = PlayerPrefs.GetString("tk_" + GameManager._Player.PlayerId);
      if (!string.IsNullOrEmpty(_talkStatus))
      {
         string[] talkIdArr = _talkStatus.Split(',');
         for (int i = 0; i < talkIdArr.Length; i++)
         {
            _talkDict.Add(talkIdArr[i], true);
         }
      }

      _curLevelId = levelId;

      if (!_talkDict.ContainsKey(levelId+"_"+TalkType.Start))
      {
         _talkStartList = startTalkList;
      }

      if (!_talkDict.ContainsKey(levelId+"_"+TalkType.End))
      {
         _talkEndList = endTalkList;
      }
   }

   /// <summary>
   /// The return value is inverted: false means a dialogue is now showing, and true means there was
   /// nothing to show and the caller can go on.
   /// </summary>
   public bool ShowTalk(TalkType talkType)
   {
      //记录对话开始时间
      _talkStartTime = Time.time;

      _curTalkType = talkType;
      _curTalkIndex = 0;

      btnScreen.gameObject.SetActive(true);

      //开始对话
      bool isOk =  NextTalk();

      //有对话内容
      if (isOk)
      {
         RaceManager.getInstance().raceInfo.isTalkDone = false;
         return false;
      }
      else
      {
         RaceManager.getInstance().raceInfo.isTalkDone = true;
         // A talk with no lines is also recorded as seen, unless its key was loaded in InitTalk.
         if (!_talkDict.ContainsKey(_curLevelId+"_"+_curTalkType))
         {
            _talkStatus += _curLevelId + "_" + _curTalkType + ",";
            PlayerPrefs.SetString("tk_" + GameManager._Player.PlayerId, _talkStatus);
         }

         //没有对话内容
         btnScreen.gameObject.SetActive(false);

         return true;
      }
   }

   /// <summary>
   /// Returns the line at _curTalkIndex from the list for the current type, or null when that list
   /// is null or used up.
   /// </summary>
   private DataTalk GetCurTalk()
   {
      if (_curTalkType == TalkType.Start
          && _talkStartList != null
          && _curTalkIndex < _talkStartList.Count)
      {
         return _talkStartList[_curTalkIndex];
      }
      else if (_curTalkType == TalkType.End
              && _talkEndList != null
              && _curTalkIndex < _talkEndList.Count)
      {
         return _talkEndList[_curTalkIndex];
      }

      return null;
   }

   private bool NextTalk()
   {
      //找到当前需要对话的内容
      DataTalk dataTalk = GetCurTalk();

      //当前类型中没有对话内容，则对话完成
      if (dataTalk == null)
      {
         return false;
      }

      // A showPos of 0 puts the line on the left; any other value puts it on the right.
      if (dataTalk.showPos == 0)
      {
         ShowLeft(dataTalk);
      }
      else
      {
         ShowRight(dataTalk);
      }

      // This is stored only after ShowLeft or ShowRight, because both compare the new line with
      // the previous one.
      _curDataTalk = dataTalk;

      //准备对话下一条记录
      _curTalkIndex++;

      return true;
   }

   private void HideAll()
   {
      // Passing true removes the heads entirely instead of dimming them.
      HideLeft(true);
      HideRight(true);
      btnScreen.gameObject.SetActive(false);
   }

   /// <summary>
   /// By default the idle speaker stays visible: it turns gray, scales to 0.8 and slides 50 left
   /// and 40 down over 0.5 seconds.
   /// </summary>
   private void HideLeft(bool isHideRabbit = false)
   {
      if (isHideRabbit)
      {
         leftHead.gameObject.SetActive(false);
      }
      else
      {
         leftRabbit.color = Color.gray;
         leftHead.rectTransform.DOScale(0.8f, 0.5f);
         Vector2 pos = _leftRabbitOldPos + new Vector2(-50, -40);
         leftHead.rectTransform.DOAnchorPos(pos, 0.5f, false);
      }

      leftBg.gameObject.SetActive(false);
      leftContent.gameObject.SetActive(false);
      // Any looping arrow bob is stopped before the arrow is hidden.
      leftArrow.rectTransform.DOKill();
      leftArrow.gameObject.SetActive(false);
   }

   private void HideRight(bool isHideRabbit= false)
   {
      if (isHideRabbit)
      {
         rightHead.gameObject.SetActive(false);
      }
      else
      {
         rightRabbit.color = Color.gray;
         rightHead.rectTransform.DOScale(0.8f, 0.5f);
         Vector2 pos = _rightRabbitOldPos + new Vector2(50, -40);
         rightHead.rectTransform.DOAnchorPos(pos, 0.5f, false);
      }

      rightBg.gameObject.SetActive(false);
      rightContent.gameObject.SetActive(false);
      rightArrow.rectTransform.DOKill();
      rightArrow.gameObject.SetActive(false);
   }

   private void ShowLeft(DataTalk dataTalk)
   {
      // The right side is dimmed rather than hidden, so both speakers remain on screen.
      HideRight();

      leftBg.gameObject.SetActive(true);
      leftContent.gameObject.SetActive(true);
      leftArrow.gameObject.SetActive(true);
      leftHead.gameObject.SetActive(true);
      // The portrait is loaded from "talk_rabbit_" followed by the line's talkRabbitPic.
      uGUIPlayTool.LoadTextruePrefab("talk_rabbit_" + dataTalk.talkRabbitPic, leftRabbit, true);

      // talkContent is a word id, resolved through the config word table.
      string content = ConfigDataModel.getInstance().GetBpWordById(dataTalk.talkContent);

      // If the same side speaks again, only the text changes and the arrow's bob keeps running.
      if (_curDataTalk != null && dataTalk.showPos == _curDataTalk.showPos)
      {
         //相同，则不做头像位置改变
         leftContent.text = ExtensionFunction.ReplaceNewLine(BpUtil.ReplaceRichText(content));
      }
      else
      {
         leftRabbit.color = Color.white;
         leftHead.rectTransform.DOScale(1, 0.5f).SetEase(Ease.OutBounce);
         leftHead.rectTransform.DOAnchorPos(_leftRabbitOldPos, 0.2f, false);
         leftContent.text = ExtensionFunction.ReplaceNewLine(BpUtil.ReplaceRichText(content));
         // The arrow is reset to its layout position before a new endless 5-unit yoyo starts, so
         // repeated speaker changes do not drift it.
         leftArrow.rectTransform.anchoredPosition = _leftArrowOldPos;
         Vector2 arrowPos = leftArrow.rectTransform.anchoredPosition + new Vector2(0, -5);
         leftArrow.rectTransform.DOAnchorPos(arrowPos, 0.5f, false).SetLoops(-1, LoopType.Yoyo);
      }
   }

   private void ShowRight(DataTalk dataTalk)
   {
      // Mirrors ShowLeft, with the left speaker dimmed.
      HideLeft();

      rightHead.gameObject.SetActive(true);
      rightBg.gameObject.SetActive(true);
      rightContent.gameObject.SetActive(true);
      rightArrow.gameObject.SetActive(true);

      uGUIPlayTool.LoadTextruePrefab("talk_rabbit_" + dataTalk.talkRabbitPic, rightRabbit, true);

      string content = ConfigDataModel.getInstance().GetBpWordById(dataTalk.talkContent);
      if (_curDataTalk != null && dataTalk.showPos == _curDataTalk.showPos)
      {
         //相同，则不做头像位置改变
         rightContent.text = ExtensionFunction.ReplaceNewLine(BpUtil.ReplaceRichText(content));
      }
      else
      {
         rightRabbit.color = Color.white;
         rightHead.rectTransform.DOScale(1, 0.5f).SetEase(Ease.OutBounce);
         rightHead.rectTransform.DOAnchorPos(_rightRabbitOldPos, 0.2f, false);
         rightContent.text = ExtensionFunction.ReplaceNewLine(BpUtil.ReplaceRichText(content));
         rightArrow.rectTransform.anchoredPosition = _rightArrowOldPos;
         Vector2 arrowPos = rightArrow.rectTransform.anchoredPosition + new Vector2(0, -5);
         rightArrow.rectTransform.DOAnchorPos(arrowPos, 0.5f, false).SetLoops(-1, LoopType.Yoyo);
      }

   }
}
