/*
 * Runs the add-friend panel. It shows the player's own short id with a copy button, validates a
 * typed id and sends a friend application. It also lists recommended players as FriendAddItem rows
 * synced with the player's recommendation list. Depending on backToPop, the black background
 * either pops the PopFriend node or just hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class FriendAddPanel : MonoBehaviour
{
    private const string regexEnglish = "^[0-9a-zA-Z_]{1,}$";
    private const string regexChinese = "[\\u4E00-\\u9FA5]";
    private const string regexNumber = "^[0-9]*$";

    public Text MyNameText;
    public InputField NameInput;
    public GameObject Gride;
    
    public GameObject CopyBtn;
    public GameObject AddBtn;

    public Text MyIdText;

    public SingleUIResponse blackBg;

    public bool backToPop = false;

    private FriendManager _manager;
    /// <summary>
    /// If none was assigned, finds the first FriendManager in the scene and caches it.
    /// </summary>
    public FriendManager Manager
    {
        get
        {
            if (!_manager)
            {
                _manager = FindObjectOfType<FriendManager>();
            }
            return _manager;
        }
        set
        {
            _manager = value;
        }
    }

    public GameObject AddFriendPrefab;
    List<FriendAddItem> friendAddItems = new List<FriendAddItem>();
    /// <summary>
    /// Drops null or destroyed entries before each use, so loops over the rows don't touch dead
    /// items.
    /// </summary>
    List<FriendAddItem> FriendAddItems
    {
        get
        {
            uGUIPlayTool.ListRemoveNull(friendAddItems);
            return friendAddItems;
        }
        set { friendAddItems = value; }
    }

    // Use this for initialization
    void Awake()
    {

    }

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Hides every existing row whenever the panel is enabled.
    /// </summary>
    void OnEnable()
    {
        foreach (FriendAddItem item in FriendAddItems)
        {
            item.Visible( false);
        }
    }

    void OnDisable()
    {

    }

    void Init()
    {
        MyNameText.text = GameManager._Player.ShortUserId;
        MyIdText.text = "invite_title_1".GetLanguage() + ":";
        AddEvent();
    }

    void AddEvent()
    {
        blackBg.AddEvent(Close, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        EventTriggerListener.Get(CopyBtn).onClick = delegate(GameObject go)
        {
            CopyText();
        };

        EventTriggerListener.Get(AddBtn).onClick = delegate(GameObject go)
        {
            // Spaces are stripped before any check, so "12 34" becomes "1234". Entering one's own
            // id shows an error tip and sends nothing.
            string str = NameInput.text.Replace(" ",string.Empty);

            if (string.Equals(str, GameManager._Player.ShortUserId))
            {
                GameManager.DynamicWin.ShowTips(uGUIPlayTool.FormatLang(LanguageConstantType.tip_ApplySelfEro), 2.0f);
                return;
            }

            if (CheckInputName(str))
            {
                Message_Friend.FriendApply(str);
            }
            else
            {
                GameManager.DynamicWin.ShowTips(uGUIPlayTool.FormatLang(LanguageConstantType.tip_ApplyInputEro), 2.0f);
            }
        };
    }
    
    void CopyText()
    {
        GameManager.CopyStringToClipboard(GameManager._Player.ShortUserId);
        string text = uGUIPlayTool.FormatLang(LanguageConstantType.tip_CopyNameOk);
        GameManager.DynamicWin.ShowTips(text, 2.0f);
    }

    /// <summary>
    /// Accepts only non-empty, all-digit text: "1234" passes and "ab12" fails. The length check is
    /// needed because regexNumber also matches an empty string.
    /// </summary>
    public bool CheckInputName(string str)
    {
        if (str.Length == 0)
        {
            return false;
        }
        return Regex.IsMatch(str, regexNumber);
    }

    public void CreateRecommendGride()
    {
        RefreshGride();
    }

    void RefreshGride()
    {
        List<FriendInfoBase> friendInfos = GameManager._Player.GetFriend.RecommendFriendList;

        // Syncs FriendAddItems with RecommendFriendList, using AddFriendPrefab under Gride.
        uGUIPlayTool.SyncDynamicScrList(FriendAddItems, friendInfos, AddFriendPrefab, Gride.transform);
    }

    private void Close()
    {
        if (backToPop)
        {
            LuaCavManager.PopCavNode(UIRootType.PopFriend);
        }
        else
        {
            this.Visible( false);
        }
    }
}
