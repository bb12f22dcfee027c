/*
 * Displays one player avatar: an icon image, an optional frame drawn over it, a name label, a
 * bouncing arrow indicator, a selection toggle and optional click handlers. SetContent is the main
 * entry point. It parses an icon descriptor of the form type|value, loads either a local texture
 * or a remote head picture, loads a frame chosen by vip id, and replaces or clears the click
 * handlers on iconResponse and button. FirstInit, ShowIcon and UpdatePlayerIcon are thin wrappers
 * that feed it the local or a given player's data. _oldArrowPos, captured in Awake, is the rest
 * point that each ShowArrow call restarts from.
 */
using cn.sharesdk.unity3d;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPlayerIconItem : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// 头像
    /// </summary>
    public Image icon;
    /// <summary>
    /// 相框
    /// </summary>
    public Image frame;
    /// <summary>
    /// 头像事件响应器
    /// </summary>
    public SingleUIResponse iconResponse;
    /// <summary>
    /// 头像点击按钮
    /// </summary>
    public Button button;
    /// <summary>
    /// 玩家名字
    /// </summary>
    public Text nameTxt;
    /// <summary>
    /// 扇形指示器
    /// </summary>
    public Image arrow;
    /// <summary>
    /// 蓝钻VIP图标
    /// </summary>
    public BlueVipIcon blueVipIcon;
    /// <summary>
    /// 扇形原始坐标
    /// </summary>
    private Vector2 _oldArrowPos;
    /// <summary>
    /// 选择组
    /// </summary>
    private Toggle _selectionTg;
    /// <summary>
    /// Resolved lazily on first use with the first Toggle found on this object or its children,
    /// then cached for later calls.
    /// </summary>
    private Toggle selectionTg
    {
        get
        {
            if (_selectionTg == null)
            {
                _selectionTg = GetComponentInChildren<Toggle>();
            }
            return _selectionTg;
        }
    }

    void Awake()
    {
        if (frame)
        {
            // Stretches the frame to fill its parent with zero offsets, then scales it to 115% so
            // it is drawn larger than the area it fills.
            RectTransform tran = frame.rectTransform;
            tran.anchorMin = Vector2.zero;
            tran.anchorMax = Vector2.one;
            tran.offsetMax = Vector2.zero;
            tran.offsetMin = Vector2.zero;
            tran.anchoredPosition = Vector3.zero;
            tran.localScale = new Vector3(1.15f, 1.15f, 1.0f);
        }
        // Starts with the arrow hidden and its tweens stopped; the anchored position read next
        // becomes the rest point that ShowArrow returns to.
        HideArrow();
        if (arrow)
        {
            _oldArrowPos = arrow.rectTransform.anchoredPosition;
        }
    }
    public void FirstInit()
    {
        // Passing no callback makes SetContent clear all click handlers, so the PointerClick
        // handler must be added after this call or it would be wiped.
        SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, 0);
        iconResponse.AddEvent(() => {
            GameHomeland.Ghl.OnPlayerEnter();
        }, EventTriggerType.PointerClick);
        SetNameTxt(GameManager._Player.PlayerName);
        if (GameManager.publisher == Publisher.QQClient && blueVipIcon)
        {
            blueVipIcon.SetContent(QQBP.getInstance().QQUserInfo.blueVipInfo);
        }
    }
    /// <summary>
    ///  设置选中态
    /// </summary>
    public void ToggleSelection(bool selection, Toggle.ToggleEvent toggleAction)
    {
        // The whole event object is replaced before isOn is set, so the new handler, not a
        // previous one, is notified if the value changes here.
        selectionTg.onValueChanged = toggleAction;
        selectionTg.isOn = selection;
    }
    public bool ToggleActive
    {
        get { return selectionTg.isOn; }
        set { selectionTg.isOn = value; }
    }
    /// <summary>
    /// 显示头像
    /// </summary>
    /// <param name="url">Url.</param>
    /// <param name="vipLv">Vip lv.</param>
    public void ShowIcon(string url, int vipLv)
    {
        SetContent(url, null, vipLv);
    }
    /// <summary>
    /// 更新头像到当前玩家头像
    /// </summary>
    public void UpdatePlayerIcon()
    {
        SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, GameManager._Player.GetVip.VipShipId);
    }
    /// <summary>
    /// 设置头像和相框
    /// </summary>
    /// <param name="srvUrl"></param>
    public void SetContent(string srvUrl, string playerId = "", int vipId = 0, Action<string> callback = null)
    {
        // A null or empty descriptor leaves icon and frame as they are, but the click handlers
        // below are still replaced or cleared.
        if (!string.IsNullOrEmpty(srvUrl))
        {
            // Descriptor format is type|value. Type 0 treats value as a file under
            // PlayerIconFolder, so "0|3" loads PlayerIconFolder + "3"; any other type treats value
            // as a head-picture key. A descriptor without '|' or with a non-numeric type fails in
            // Split indexing or int.Parse.
            string[] args = srvUrl.Split('|');
            int iconType = int.Parse(args[0]);
            if (iconType == 0)
            {
                string iconLocalPath = args[1];
                uGUIPlayTool.LoadTextruePrefab(GlobalConstant.PlayerIconFolder + iconLocalPath, icon);
            }
            else
            {
                // Only this branch defaults an empty playerId to the local player's id; the click
                // lambdas below capture the variable, so they receive the defaulted value.
                if (string.IsNullOrEmpty(playerId))
                {
                    playerId = GameManager._Player.PlayerId;
                }
                // An empty key falls back to local icon "2".
                if (args[1] == string.Empty) uGUIPlayTool.LoadTextruePrefab(GlobalConstant.PlayerIconFolder + "2", icon);
                else HeadPicManager.getInstance().ShowHeadPic(icon, args[1], playerId);
            }

            if (frame)
            {
                // The vip id is appended to the frame texture name, so vipId 2 loads
                // Main_icon_frame2.
                uGUIPlayTool.LoadTextruePrefab(GlobalConstant.PlayerIconFolder + "Main_icon_frame" + vipId, frame);
            }
        }
        // Each handler passes playerId to callback. The button's listeners are removed before the
        // new one is added, so reusing an item does not stack callbacks on it.
        if (callback != null)
        {
            if (iconResponse)
            {
                iconResponse.ResetEvent(() => {
                    callback.Invoke(playerId);
                }, EventTriggerType.PointerClick);
            }
            if (button)
            {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => {
                    callback.Invoke(playerId);
                });
            }
        }
        else
        {
            // With no callback, both click sources are emptied rather than left with an earlier
            // handler.
            if (iconResponse)
            {
                iconResponse.ClearEvent();
            }
            if (button)
            {
                button.onClick.RemoveAllListeners();
            }
        }
    }
    /// <summary>
    ///  设置为随机头像和相框
    /// </summary>
    public void SetRandomContent()
    {
        // Random.Range with int bounds excludes the maximum, so icons 0 to 7 and frames 0 to 2 can
        // be picked.
        uGUIPlayTool.LoadTextruePrefab(GlobalConstant.PlayerIconFolder + UnityEngine.Random.Range(0, 8), icon);
        uGUIPlayTool.LoadTextruePrefab(GlobalConstant.PlayerIconFolder + "Main_icon_frame" + UnityEngine.Random.Range(0, 3), frame);
    }
    /// <summary>
    /// 更新玩家昵称
    /// </summary>
    public void UpdatePlayerName()
    {
        SetNameTxt(GameManager._Player.PlayerName);
    }
    /// <summary>
    /// 设置玩家昵称
    /// </summary>
    /// <param name="name"></param>
    public void SetNameTxt(string name)
    {
        if (nameTxt)
        {
            nameTxt.text = name;
        }
    }
    /// <summary>
    /// 设置随机玩家昵称
    /// </summary>
    public void SetRandomNameTxt()
    {
        if (nameTxt)
        {
            // Picks keys random_name_1 to random_name_29, since the int upper bound is exclusive.
            string dicKey = string.Format("random_name_{0}", UnityEngine.Random.Range(1, 30));
            nameTxt.text = ConfigDataModel.getInstance().GetBpWordById(dicKey);
        }
    }
    /// <summary>
    /// 设置头像和相框
    /// </summary>
    /// <param name="srvUrl"></param>
    public void SetContent(string localPath, Action<string> callback)
    {
        // Unlike the descriptor overload, localPath is appended to PlayerIconFolder directly with
        // no type prefix and the frame is untouched. Callback is invoked without a null check, so
        // callers must supply one; it receives localPath.
        uGUIPlayTool.LoadTextruePrefab(GlobalConstant.PlayerIconFolder + localPath, icon);
        if (iconResponse)
        {
            iconResponse.ResetEvent(() =>
            {
                callback(localPath);
            }, EventTriggerType.PointerClick);
        }
        if (button)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                callback(localPath);
            });
        }
    }

    /// <summary>
    /// 添加头像上的事件回调
    /// </summary>
    /// <param name="callback"></param>
    public void AddIconEvent(UnityAction callback)
    {
        // Replaces rather than adds handlers on both click sources.
        if (iconResponse) iconResponse.ResetEvent(callback, EventTriggerType.PointerClick);
        if (button)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(callback);
        }
    }
    /// <summary>
    /// 显示扇形指示器
    /// </summary>
    public void ShowArrow()
    {
        if (arrow)
        {
            arrow.gameObject.SetActive(true);
            // The running tween is killed and the position reset first, so repeated calls restart
            // from the rest point instead of drifting. The arrow then moves 5 units right and
            // back, 0.5 s each way, with endless Yoyo loops.
            float movePos = _oldArrowPos.x + 5f;
            arrow.rectTransform.DOKill();
            arrow.rectTransform.anchoredPosition = _oldArrowPos;
            arrow.rectTransform.DOAnchorPosX(movePos, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }
    /// <summary>
    /// 隐藏扇形指示器
    /// </summary>
    public void HideArrow()
    {
        if (arrow)
        {
            // Stops the endless tween started by ShowArrow before the arrow is deactivated.
            arrow.rectTransform.DOKill();
            arrow.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Set blue icon
    /// </summary>
    void SetBlueIcon()
    {

    }
}
