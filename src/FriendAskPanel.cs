/*
 * Lists the player's friends as rows with toggles and sends an energy (vit) request for the ticked
 * friends who have not been asked yet. Each time the panel is enabled, the rows are synced to
 * FriendModel.FriendList and the asked/total counter is redrawn. The ask button gathers the chosen
 * user ids into one FriendApplyVit call. Its callback marks the ticked rows' infos as applied,
 * hides those rows and recounts.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendAskPanel : MonoBehaviour
{

    public GameObject Gride;
    public GameObject AskBtn;
    public Text AskedCount;
    public GameObject askPrefab;
    public GameObject NoFriend;

    private FriendModel model;
    /// <summary>
    /// Backing list that SyncDynamicScrList fills. Reads go through FriendAskItems, which calls
    /// ListRemoveNull on this list before returning it.
    /// </summary>
    private List<FriendAskItem> friendAskItems = new List<FriendAskItem>();

    private List<FriendAskItem> FriendAskItems
    {
        get
        {
            uGUIPlayTool.ListRemoveNull(friendAskItems);
            return friendAskItems;
        }
        set
        {
            friendAskItems = value;
        }
    }

    private void Awake()
    {
        // Cached once in Awake. The friend list and MaxFriendCount are read through this model
        // from then on.
        model = GameManager._Player.GetFriend;
    }
    private void Start()
    {
        EventTriggerListener.Get(AskBtn).onClick = Ask;
    }

    private void OnEnable()
    {
        CreateAskList();
    }
    private void OnDisable()
    {
    }

    private void CreateAskList()
    {
        var list = model.FriendList;
        // RefreshAskedCount is handed to the sync call as a callback. The direct call after it
        // draws the counter for the freshly built list.
        uGUIPlayTool.SyncDynamicScrList(friendAskItems, list, askPrefab, Gride.transform, true, new UnityEngine.Events.UnityAction(RefreshAskedCount));

        RefreshAskedCount();  
    }

    private void RefreshGride()
    {
        foreach (var item in FriendAskItems)
        {
            if (item)
            {
                if (item.Info.IsApplyVit)
                    ExtensionFunction.Visible(item, false);
            }
        }
        RefreshAskedCount();
    }

    private void SendMsgOk()
    {
        // Iterates the backing field directly, so each row is null-checked here instead of being
        // pruned first.
        foreach (FriendAskItem item in friendAskItems)
        {
            if (item)
            {
                // Every ticked row is marked, including rows that were already applied; for those
                // the value is simply set to true again.
                if (item.Tog.isOn)
                    item.Info.IsApplyVit = true;
            }
        }
        RefreshGride();
    }

    private void Ask(GameObject go)
    {
        List<string> stringlist = new List<string>();
        foreach (var item in FriendAskItems)
        {
            if (item == null)
                continue;
            // Rows already marked IsApplyVit are left out, so a friend who was already asked is
            // not sent again even if their toggle is still on.
            if (item.Tog.isOn && !item.Info.IsApplyVit)
            {
                stringlist.Add(item.Info.UserId);
            }
        }
        // An empty selection sends nothing and shows the select-a-friend tip instead.
        if (stringlist.Count > 0)
        {
            Message_Friend.FriendApplyVit(stringlist, SendMsgOk);
        }
        else
        {
            GameManager.getInstance().ShowUITip("tip_select_friend");
        }

    }

    private void RefreshAskedCount()
    {
        int askedCount = CountAskedNum();
        int friendCount = model.FriendList.Count;
        string s = askedCount + "/" + friendCount;
        // NoFriend shows when the list is empty, or when every friend has been asked and the list
        // is below the cap. For example, 3 of 3 asked with a cap of 50 shows it, but 50 of 50
        // asked does not.
        ExtensionFunction.Visible(NoFriend, model.FriendList.Count <= 0 || (askedCount == friendCount && friendCount < model.MaxFriendCount));
        AskedCount.text = s;
    }
    private int CountAskedNum()
    {
        int count = 0;
        // Counts over the rows, not over model entries, so friends without a live row add nothing
        // to askedCount.
        for (int i = 0; i < FriendAskItems.Count; i++)
        {
            if (FriendAskItems[i] != null && FriendAskItems[i].Info.IsApplyVit)
            {
                count++;
            }
        }
        return count;
    }
}
