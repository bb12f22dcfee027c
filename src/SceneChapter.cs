/*
 * Builds a chapter map from waypoints laid out in the scene and drives its boss and treasure box.
 * Awake walks levelPointArr once, pairing each normal point with the chapter's level info by
 * running index, attaching bridge points to the element after them, spawning ship parts on
 * unstarred levels and placing the boss. The resulting levelPointList index equals the level index
 * that the path, lookup, unlock and boss methods take. The boss index moves from -1 (none) to a
 * level index, and to -2 once BossNextPos sends the boss off after the last waypoint, which
 * FinishBossMove checks.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 章节场景，挂在章节场景的root下
/// </summary>
public class SceneChapter : MonoBehaviour
{
    /// <summary>
    /// 路点组，章节包含的路点，编辑器中摆放，载入场景时生成数据
    /// </summary>
    public LevelPoint[] levelPointArr;
    /// <summary>
    /// 宝箱
    /// </summary>
    public GameObject treasureBoxGo;


    /// <summary>
    /// 章节起点 （和车库连在一起）
    /// </summary>
    public LevelPoint startLevelPoint;
    /// <summary>
    /// 章节内的有路点的集合，排除chapterstartpoint和bridgepoint
    /// </summary>
    private List<LevelPoint> levelPointList = new List<LevelPoint>();

    /// <summary>
    /// 灰色材质
    /// </summary>
    private Material _grayMat;
    /// <summary>
    /// 深紫色材质
    /// </summary>
    private Material _normalMat;
    private Animation _treasureBoxAnimation;
    /// <summary>
    /// Set by Awake or SetJustUnlockLevel to the last flagged level seen, and cleared by
    /// UnlockJustUnlockLevelPoint.
    /// </summary>
    private LevelPoint _justUnlockLevelPoint = null;
    private LevelInfo _justUnlockLevelInfo = null;


    /// <summary>
    /// True only when Awake placed the boss on a boss level that was just passed, so BossNextPos
    /// should move it on; BossNextPos clears it.
    /// </summary>
    private bool _isNeedBossMove = false;

    /// <summary>
    /// -1 means no boss was placed, 0 or more is the level index the boss stands on, and -2 marks
    /// the final fly-off.
    /// </summary>
    private int _bossLpIndex = -1;
    private PlayerControllerSimple _bossController;

    void Awake()
    {
        _grayMat = GameAssetManager.getInstance().LoadPrefab("LevelScene/LT_UI_Point_OFF") as Material;
        _normalMat = GameAssetManager.getInstance().LoadPrefab("LevelScene/LT_UI_Point_ON") as Material;

        _isNeedBossMove = false;

        ChapterInfo chapterInfo = LevelInfoController.Instance.curChapter;
        // Counts only Normal points, so it stays equal to levelPointList's count and to the level
        // index used with chapterInfo.
        int lpIndex = 0;
        for (int i = 0, count = levelPointArr.Length; i < count; i++)
        {
            LevelPoint lp = levelPointArr[i];
            if (lp.levelPointType == LevelPointType.Normal)
            {
                this.levelPointList.Add(lp);
                LevelInfo levelInfo = chapterInfo.GetLevelInfoWithIndex(lpIndex);
                lp.InitWithLevelInfo(levelInfo, _grayMat, _normalMat);
                //场景未解锁的解锁关卡
                if (levelInfo.isJustUnlock)
                {
                    _justUnlockLevelPoint = lp;
                    _justUnlockLevelInfo = levelInfo;
                }

                // Unstarred levels get a ship part marker and may hold the boss.
                if (levelInfo.NowStar == 0)
                {
                    if(levelInfo.levelBase.shipPart!=0)
                    {
                        // Two-digit format: shipPart 7 gives ShipPart/ShipPart_07.
                        string path = String.Format("ShipPart/ShipPart_{0:00}",levelInfo.levelBase.shipPart);
                        UnityEngine.Object shipPart = GameAssetManager.getInstance().LoadPrefab(path);
	                    GameObject shipPartGo=Instantiate(shipPart) as GameObject;
                        shipPartGo.transform.parent = transform;
                        // The world position is set after parenting, so the part sits 0.3 units
                        // above the waypoint whatever this root's transform is.
                        shipPartGo.transform.position=lp.transform.position+Vector3.up*0.3f;
                        shipPartGo.transform.localRotation=Quaternion.identity;
                        shipPartGo.transform.localScale=Vector3.one;
                        lp.shipPartGo = shipPartGo;
                        lp.shipPartOldY=shipPartGo.transform.position.y;
                    }


                    if (chapterInfo.IsBossWp(lpIndex))
                    {
                        // Only the first unstarred boss waypoint in array order gets the boss;
                        // later ones are skipped once the index is set.
                        if(_bossLpIndex == -1)
                        {
                            string avModelPath = ConfigDataModel.getInstance().GetRabbitAv(chapterInfo.chapterData.bossAvatarId).modelPath;
                            Action callback = null;
                            _bossController = ModelObjectLoader.Instance.LoadRabbitAvModel(chapterInfo.chapterData.bossAvatarId, avModelPath, false, ref callback);
                            _bossLpIndex = lpIndex;
                            Vector3 bossFix=chapterInfo.GetBossFixDirection(lpIndex);
                            int bossRotate=chapterInfo.GetBossRotate(lpIndex);
                            // The boss stands 0.4 units along the chapter's fix direction from the
                            // point, turned about Y only.
                            _bossController.transform.position = lp.transform.position + bossFix*0.4f;
                            _bossController.transform.rotation = Quaternion.Euler(new Vector3(0,bossRotate,0));
                        }
                        
                    }
                }
                else
                {
                    // A starred boss level that was just passed also gets the boss and is flagged
                    // to move on; a boss already placed earlier in the array takes precedence.
                    if (chapterInfo.IsBossWp(lpIndex) && _bossLpIndex == -1 && levelInfo.isJustPass)
                    {
                        string avModelPath = ConfigDataModel.getInstance().GetRabbitAv(chapterInfo.chapterData.bossAvatarId).modelPath;
                        Action callback = null;
                        _bossController = ModelObjectLoader.Instance.LoadRabbitAvModel(chapterInfo.chapterData.bossAvatarId, avModelPath, false, ref callback);
                        _bossLpIndex = lpIndex;
                        Vector3 bossFix=chapterInfo.GetBossFixDirection(lpIndex);
                        int bossRotate=chapterInfo.GetBossRotate(lpIndex);
                        _bossController.transform.position = lp.transform.position + bossFix*0.4f;
                        _bossController.transform.rotation = Quaternion.Euler(new Vector3(0,bossRotate,0));
                        _isNeedBossMove = true;
                    }
                }

                // The flag is cleared once read, so a later Awake on the same info does not see
                // it.
                levelInfo.isJustPass = false;
                lpIndex++;
            }
            else if (lp.levelPointType == LevelPointType.Start)
            {
                this.startLevelPoint = lp;
            }
            else if (lp.levelPointType == LevelPointType.Bridge)
            {
                // Each bridge is attached to the element right after it in the array, so a bridge
                // belongs before the normal point it leads into.
                LevelPoint nextLp = levelPointArr[i + 1];
                nextLp.AddBridgePoint(lp);
            }
        }

        _treasureBoxAnimation = treasureBoxGo.GetComponent<Animation>();
    }

    void Update()
    {

    }

    /// <summary>
    /// 进入章节
    /// </summary>
    public void Show()
    {
        ChapterInfo chapterInfo = LevelInfoController.Instance.curChapter;
        // The boss reappears only while the chapter is unfinished.
        if (chapterInfo.isFinish == false && _bossController != null)
            _bossController.gameObject.SetActive(true);
    }
    /// <summary>
    /// 退出章节
    /// </summary>
    public void Hide()
    {
        // Resets each point's eva or ship part state before hiding the boss.
        ResetEvaAndShipPart();

        if (_bossController != null)
            _bossController.gameObject.SetActive(false);
    }
    /// <summary>
    /// 获取index路点至index+1的节点集合
    /// </summary>
    /// <param name="index">当前路点编号</param>
    /// <param name="isReverse">是否清空bridge反向（bossfly）</param>
    public List<Vector3> GetLevelPointPath(int index, bool isReverse = false)
    {
        List<Vector3> lpPath = new List<Vector3>();
        // An index past the end yields an empty path.
        if (index >= this.levelPointList.Count)
        {
            return lpPath;
        }
        LevelPoint lp = this.levelPointList[index];

        // Example: a point with bridges b0, b1 gives b0, b1, point forward and b1, b0 reversed;
        // the reversed path leaves out the point itself.
        if (isReverse)
        {
            for (int i = lp.bridgePointList.Count - 1; i >= 0; i--)
            {
                lpPath.Add(lp.bridgePointList[i].transform.position);
            }
        }
        else
        {
            for (int i = 0, count = lp.bridgePointList.Count; i < count; i++)
            {
                lpPath.Add(lp.bridgePointList[i].transform.position);
            }
            lpPath.Add(lp.transform.position);
        }

        return lpPath;
    }
    /// <summary>
    /// 获取编号对应路点Transform(停止标记用)
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public Transform GetLevelPointTrans(int index)
    {
        // Returns null past the end of the list.
        if (index < levelPointList.Count)
            return levelPointList[index].transform;
        return null;
    }
    /// <summary>
    /// 获取route
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public LevelPoint GetLevelPoint(int index)
    {
        // Checks both bounds, returning null for negative or too-large indices.
        if (0 <= index && index < levelPointList.Count)
            return levelPointList[index];
        return null;
    }

    /// <summary>
    /// 获取章节内最后一个路点Transform（终止标志）
    /// </summary>
    /// <returns></returns>
    public Transform GetLastLevelPoint()
    {
        // Last entry of levelPointList, which is the highest level index.
        return this.levelPointList[this.levelPointList.Count - 1].transform;
    }

    public void PlayTreasureBoxIdle()
    {
        _treasureBoxAnimation.Play("idle");
    }
    public void PlayTreasureBoxOpen()
    {
        _treasureBoxAnimation.Play("open");
    }

    public void CloseTreasureBox()
    {
        // Samples the idle clip at time 0 to pose the box closed at once, without playing it.
        treasureBoxGo.SampleAnimation(_treasureBoxAnimation["idle"].clip, 0f);
    }

    public void OpenTreasureBox()
    {
        // Samples the open clip at its full length to show the box already open.
        treasureBoxGo.SampleAnimation(_treasureBoxAnimation["open"].clip, _treasureBoxAnimation["open"].length);
    }


    public bool HasJustUnlockLevelPoint()
    {
        return _justUnlockLevelPoint != null;
    }
    public LevelPoint GetJustUnlockLevelPoint()
    {
        return _justUnlockLevelPoint;
    }
    /// <summary>
    /// 解锁章节内解锁的关卡
    /// </summary>
    public void UnlockJustUnlockLevelPoint()
    {
        if (_justUnlockLevelPoint != null)
        {
            // The flag is cleared before the point is redrawn from the same info.
            _justUnlockLevelInfo.isJustUnlock = false;
            _justUnlockLevelPoint.UpdateLevelPoint(_justUnlockLevelInfo, _grayMat, _normalMat);
            //并不是一个章节内只有一个新关卡，所以不能包含章节解锁状态在内
            _justUnlockLevelPoint = null;
        }
    }
    /// <summary>
    /// 从比赛同步下来的justUnlock设置方法
    /// </summary>
    /// <param name="levelIndex"></param>
    public void SetJustUnlockLevel(int levelIndex)
    {
        // levelIndex indexes both levelPointList and the chapter's level info, relying on the
        // matching order built in Awake; nothing is recorded unless the info is flagged.
        LevelPoint lp = levelPointList[levelIndex];
        LevelInfo levelInfo = LevelInfoController.Instance.curChapter.GetLevelInfoWithIndex(levelIndex);
        if (levelInfo.isJustUnlock)
        {
            _justUnlockLevelPoint = lp;
            _justUnlockLevelInfo = levelInfo;

        }
    }

    /// <summary>
    /// 如果刚孵化，并不马上播放动画
    /// </summary>
    /// <returns></returns>
    public bool IsNeedBossMove()
    {
        return _isNeedBossMove;
    }

    /// <summary>
    /// 隐藏全部章节伊娃
    /// </summary>
    public void ResetEvaAndShipPart()
    {
        // Covers every normal point; start and bridge points are not in this list.
        for (int i = 0; i < levelPointList.Count; i++)
        {
            LevelPoint routePoint = levelPointList[i];
            routePoint.ResetEvaOrShipDown();
        }
    }

    public bool IsBossFly()
    {
        ChapterInfo chapterInfo = LevelInfoController.Instance.curChapter;
        // A next index of -1 means no waypoint is left for the boss, so it will fly off.
        int nextLpIndex=chapterInfo.GetNextLpIndex(_bossLpIndex);
        if(nextLpIndex == -1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// bossCoin收集、分享完成之后的处理
    /// </summary>
    public void BossNextPos()
    {
        ChapterInfo chapterInfo = LevelInfoController.Instance.curChapter;
        int nextLpIndex=chapterInfo.GetNextLpIndex(_bossLpIndex);

        if(nextLpIndex == -1)
        {
            Transform cam=MainScene.getInstance().levelSceneCam.transform;
            //最后一个
            _bossLpIndex = -2;
            Vector3 bossDes;
            // The target sits 0.5 above and 0.5 behind the camera on world axes, shifted 0.5 to
            // the camera's other side: a boss with greater x than the camera heads left, otherwise
            // right.
            if(_bossController.transform.position.x > cam.position.x)                
            {
                bossDes = cam.position + Vector3.up * 0.5f + Vector3.forward * -0.5f + Vector3.right * -0.5f;
            }
            else
            {
                bossDes = cam.position + Vector3.up * 0.5f + Vector3.forward * -0.5f + Vector3.right * 0.5f;
            }
            _bossController.BossNitro();
            // A zero-duration DOLookAt turns the boss to face the target before the move starts.
            _bossController.transform.DOLookAt(bossDes, 0);
            // The final flight takes 1.5 s, against 1 s for a hop to the next waypoint.
            _bossController.transform.DOMove(bossDes, 1.5f).OnComplete(FinishBossMove);
            UILevelMapExcute.getInstance().HideUnlockAndTreasure();
        }
        else
        {
            LevelPoint lp = levelPointList[nextLpIndex];
            Vector3 bossFix = chapterInfo.GetBossFixDirection(nextLpIndex);
            // Same 0.4 offset along the fix direction as the placement in Awake.
            Vector3 bossDes = lp.transform.position + bossFix * 0.4f;
            _bossLpIndex = nextLpIndex;
            _bossController.BossNitro();
            _bossController.transform.DOLookAt(bossDes, 0);
            _bossController.transform.DOMove(bossDes, 1f).OnComplete(FinishBossMove);
        }

        // Cleared on both paths, so IsNeedBossMove reports false afterwards.
        _isNeedBossMove = false;
    }
    //完成旅程
    private void FinishBossMove()
    {

        // After the final flight the boss is hidden, the UI hidden in BossNextPos is shown again
        // and the next chapter is unlocked; after a hop the boss idles facing a fixed 60 degrees
        // about Y.
        if(_bossLpIndex == -2)
        {
            _bossController.gameObject.SetActive(false);
            UILevelMapExcute.getInstance().ShowUnlockAndTreasure();
            //开始下一章绘制
            UILevelMapExcute.getInstance().UnlockChapter(LevelInfoController.Instance.justUnlockChapterId);
        }
        else
        {
            _bossController.BossIdle();
            _bossController.transform.rotation = Quaternion.Euler(new Vector3(0,60,0));
        }
    }
    public void ShowBossBubble(int levelId, bool isDelay = false)
    {
        if (_bossController != null)
        {
            DataDevilTalk talk;
            // A levelId of -1 picks the fly-off line.
            if (levelId == -1)
            {
                talk = ConfigDataModel.getInstance().GetFlyDevilTalk();
            }
            else
            {
                talk = ConfigDataModel.getInstance().GetLevelDevilTalk(levelId);
                // A talk of type 1 is swapped for a single talk when the boss has no sub
                // controller.
                if (_bossController.playerSubController == null && talk != null && talk.talkType == 1)
                {
                    talk = ConfigDataModel.getInstance().GetSingleDevilTalk();
                }
            }
            // Nothing is shown when no talk is configured.
            if (talk != null)
            {
                _bossController.ShowBubbleTalk4Devil(talk, isDelay);
            }
        }
    }
}
