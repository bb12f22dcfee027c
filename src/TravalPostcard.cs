/*
 * Postcard album panel: Init stores the close callback and builds one item per card in the
 * player's travel model, wiring each item's click to open the detail view. The back button, hooked
 * while the panel is active, first closes the detail view if it is open. Only when the detail view
 * is hidden does it run CloseAction(true) and hide the album.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class TravalPostcard : MonoBehaviour
{
    [HideInInspector]
    public bool Inited;
    System.Action<bool> CloseAction;
    public Button Black;
    public TravalPostcardShow PostcardShow;
    public GameObject CardPrefab;
    List<TravalPostcardItem> items = new List<TravalPostcardItem>();
    TravalModel _model;
    void OnEnable()
    {
        LuaCmdSender.SendLuaCommander(LuaCmdType.SetBackBtnCallback, new UnityAction(Close));
    }

    void OnDisable()
    {
        LuaCmdSender.SendLuaCommander(LuaCmdType.SetBackBtnDefault);
    }

    void Start()
    {

    }

    public void Init(System.Action<bool> action)
    {
        CloseAction = action;
        CreateCard();
    }

    void CreateCard()
    {
        _model = GameManager._Player.GetTraval;
        uGUIPlayTool.SyncDynamicScrList(items, _model.GetCardList(), CardPrefab, null, true);
        // Click handlers are assigned after the list sync, on each item it leaves in the list.
        foreach (var item in items)
        {
            item.OpenShowAction = OpenShow;
        }
    }

    void OpenShow(TravalPostcardInfo info)
    {
        PostcardShow.gameObject.SetActive(true);
        PostcardShow.Show(info);

    }

    void Close()
    {
        if (PostcardShow.gameObject.activeSelf)
        {
            PostcardShow.gameObject.SetActive(false);
            return;
        }

        if (CloseAction != null)
        {
            CloseAction(true);
        }

        gameObject.SetActive(false);
    }
}
