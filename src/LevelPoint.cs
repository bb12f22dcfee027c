/*
 * Shows one level marker's state and animates the item standing on it. UpdateLevelPoint switches
 * the marker between an open look (normal material, collider on, stars and evaluation marker by
 * progress) and a locked look (gray material, collider off, all extras hidden). Awake records the
 * evaluation marker's resting height, and the Move and Reset methods tween or snap either that
 * marker or the ship part relative to their resting heights.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class LevelPoint : MonoBehaviour
{
    public Transform[] starTrans;
    public Transform evaSTrans;
    public LevelPointType levelPointType = LevelPointType.Normal;
    public List<LevelPoint> bridgePointList = new List<LevelPoint>();
    public GameObject shipPartGo;                                           // 飞船组件

    private BoxCollider _collider;

    /// <summary>
    /// World-space y of evaSTrans captured in Awake; the up, down and reset methods all measure
    /// from it, so it has to be read before any tween moves the marker.
    /// </summary>
    private float _evaOldY;
    /// <summary>
    /// 飞船最后一块板子有飞船部件，该距离表示飞船部件y轴原始位置距离摄像机高度
    /// </summary>
    public float shipPartOldY;

    void Awake()
    {
        if (_collider == null)
        {
            _collider = GetComponent<BoxCollider>();
        }
        if (evaSTrans != null)
        {
            _evaOldY = evaSTrans.position.y;
        }
    }

    public void InitWithLevelInfo(LevelInfo levelInfo, Material grayMat, Material normalMat)
    {
        // Fetched again here so this works even when it is called before Awake has run, as happens
        // for an inactive object.
        if (_collider == null)
        {
            _collider = GetComponent<BoxCollider>();
        }
        UpdateLevelPoint(levelInfo, grayMat, normalMat);
    }

    public void UpdateLevelPoint(LevelInfo levelInfo, Material grayMat, Material normalMat)
    {
        // A level flagged isJustUnlock gets the locked look even though IsUnLocked is true.
        if (levelInfo.IsUnLocked && !levelInfo.isJustUnlock)
        {
            _collider.enabled = true;
            if (levelInfo.Eva == 4)
            {
                evaSTrans.gameObject.SetActive(true);
            }
            else
            {
                evaSTrans.gameObject.SetActive(false);
            }
            // With NowStar 0 every star is hidden; otherwise all are shown and the first NowStar
            // get normalMat. For three stars and NowStar 2, stars 0 and 1 are normal and star 2 is
            // gray.
            for (int i = 0; i < starTrans.Length; i++)
            {
                if (levelInfo.NowStar == 0)
                {
                    starTrans[i].gameObject.SetActive(false);
                }
                else
                {
                    starTrans[i].gameObject.SetActive(true);
                    if (i + 1 <= levelInfo.NowStar)
                    {
                        starTrans[i].renderer.material = normalMat;
                    }
                    else
                    {
                        starTrans[i].renderer.material = grayMat;
                    }
                }
            }
            renderer.material = normalMat;
        }
        else
        {
            renderer.material = grayMat;
            _collider.enabled = false;
            evaSTrans.gameObject.SetActive(false);
            for (int i = 0; i < starTrans.Length; i++)
            {
                starTrans[i].gameObject.SetActive(false);
            }
        }
    }

    public void AddBridgePoint(LevelPoint lp)
    {
        bridgePointList.Add(lp);
    }

    public void MoveEvaOrShipUp(float delayTime = 0f)
    {
        // Only one object is lifted: the evaluation marker if it is visible, else the ship part.
        // It rises 0.5 above its resting height over 0.3 s, after delayTime.
        if (evaSTrans.gameObject.activeSelf)
        {
            evaSTrans.DOMoveY(_evaOldY + 0.5f, 0.3f).SetDelay(delayTime).SetEase(Ease.OutBack);
        }
        else if (shipPartGo != null)
        {
            shipPartGo.transform.DOMoveY(shipPartOldY + 0.5f, 0.3f).SetDelay(delayTime).SetEase(Ease.OutBack);
        }
    }

    public void MoveEvaOrShipDown(float delayTime = 0f)
    {
        if (evaSTrans.gameObject.activeSelf)
        {
            evaSTrans.DOMoveY(_evaOldY, 0.3f).SetDelay(delayTime).SetEase(Ease.OutBack);
        }
        else if (shipPartGo != null)
        {
            shipPartGo.transform.DOMoveY(shipPartOldY, 0.3f).SetDelay(delayTime).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Unlike the tweened moves, this resets both objects independently; killing their tweens first
    /// keeps a running DOMoveY from overwriting the snapped height.
    /// </summary>
    public void ResetEvaOrShipDown()
    {
        if (evaSTrans.gameObject.activeSelf)
        {
            evaSTrans.DOKill(false);
            Vector3 pos = evaSTrans.position;
            pos.y = _evaOldY;
            evaSTrans.position = pos;
        }
        
        if (shipPartGo != null)
        {
            shipPartGo.transform.DOKill(false);
            Vector3 pos = shipPartGo.transform.position;
            pos.y = shipPartOldY;
            shipPartGo.transform.position = pos;
        }
    }

    public Vector3 GetFriendIconPos()
    {
        // Offset 0.25 along world x from the marker's centre.
        return transform.position + Vector3.right * 0.25f;
    }
}
