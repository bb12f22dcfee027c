/*
 * One selectable rabbit in the travel pick list. It keeps a pending State separate from
 * Info.CurState: Init loads State from CurState, and clicks toggle it between On and None. Refresh
 * maps the state to a check mark, a lock icon or a grayed icon. Whether a new selection is allowed
 * is decided by the CheckAction callback that the owning list supplies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TravalChoseItem : MonoBehaviour, IItems<TravalFrdInfo>
{
    public GameObject Hook;
    public GameObject Lock;
    public Button Btn;
    public Text Name;
    public Image Quality;
    public bool ItsMe;
    public UIRabbitImageItem RabbitIcon;
    public System.Func<bool> CheckAction;

    [HideInInspector]
    public TravalRabbitType State
    {
        set
        {
            // Without Info the value is dropped, but Refresh still runs and redraws the current
            // state.
            if (Info != null)
            {
                _state = value;
            }
            Refresh();
        }
        get
        {
            return _state;
        }
    }
    private TravalRabbitType _state;

    public TravalFrdInfo Info { get; set; }
    Material grayMaterial;

    readonly List<string> qualityResPath = new List<string>()
    {
        "Char_Star_C",
        "Char_Star_B",
        "Char_Star_A",
        "Char_Star_S",
        "Char_Star_SS"
    };

    public void Init(TravalFrdInfo info, int index, object[] obj)
    {
        // grayMaterial comes from the first extra argument and is applied to Done rabbits.
        grayMaterial = obj[0] as Material;

        Info = info;
        State = info.CurState;
        InitIcon();
        Refresh();
        InitBtnEvent();
    }

    void InitIcon()
    {
        RabbitIcon.SetContent(new SpawnBase(Info.RabbitId,Info.RabbitLv));

        if (Name)
        {
            Name.text = Info.UserName;
        }

        // Quality 1..5 maps to C through SS; any other value indexes outside the list and throws.
        uGUIPlayTool.LoadTextruePrefab(qualityResPath[Info.Quality - 1], Quality, true);
    }

    void InitBtnEvent()
    {
        // Registered again on every Init; AddEvent clears the earlier listener, so the handler is replaced.
        Btn.AddEvent(() =>
        {
            // Deselecting is allowed in every case and does not consult CheckAction.
            if (State == TravalRabbitType.On)
            {
                State = TravalRabbitType.None;
            }
            else
            {
                // CheckAction runs before the Done/Lock test, so clicking a Done or Lock rabbit
                // can still show the owner's limit tip.
                var result = CheckAction != null && CheckAction();

                if (State != TravalRabbitType.Done && State != TravalRabbitType.Lock && result)
                {
                    State = TravalRabbitType.On;
                }
            }
        });
    }

    public void Refresh()
    {
        // Every marker is reset first so leaving On, Done or Lock clears the old one; None shows
        // no marker.
        Hook.gameObject.SetActive(false);
        Lock.gameObject.SetActive(false);
        RabbitIcon.icon.material = null;
        switch (State)
        {
            case TravalRabbitType.On:
                Hook.gameObject.SetActive(true);
                break;
            case TravalRabbitType.Done:
                RabbitIcon.icon.material = grayMaterial;
                break;
            case TravalRabbitType.Lock:
                Lock.gameObject.SetActive(true);
                break;
        }
    }
}
