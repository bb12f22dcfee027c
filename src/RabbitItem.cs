/*
 * Shows one rabbit in a picker. Init sets star art by quality, the rabbit image, a mark for the
 * last used rabbit and a black tint for unowned rabbits, then leaves the item unselected.
 * SelectRabbit switches between a large selected size and a small scaled-down size with the
 * matching background. Clicking an unselected item calls the view's UnselectAllRabbits and then
 * selects this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class RabbitItem : MonoBehaviour, IItems<RabbitInfo>
{
    public Transform layout;
    public Image imgBgOwn;
    public Image imgBgLock;
    public Image imgBgSelected;
    public Image imgStar;
    public Image imgMark;
    public Image imgRabbit;
    public SingleUIResponse btnRabbit;

    public Transform onRaceTrans;

    /// <summary>
    /// Cached on the first Init; SelectRabbit writes to it, so Init has to run before any
    /// selection.
    /// </summary>
    LayoutElement _layoutElement;
    RabbitInfo _rabbitInfo;
    bool _isSelected;

    void Awake()
    {
        btnRabbit.AddEvent(OnBtnRabbitClick, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }

    public void Init(RabbitInfo info, int index, object[] objs)
    {
        _rabbitInfo = info;
        if (_layoutElement == null)
        {
            _layoutElement = GetComponent<LayoutElement>();
        }

        // Quality is used directly as an index into RabbitStarPaths, so it must fall inside that
        // array.
        uGUIPlayTool.LoadTextruePrefab(GlobalConstant.RabbitStarPaths[info.Quality], imgStar, true);        
        uGUIPlayTool.LoadTextruePrefab(info.BaseProp.rabbitBgIcon, imgRabbit, true);

        TreasureSpaceInfo tsInfo = TreasureSpaceManager.getInstance().GetTSInfo();
        if (tsInfo.lastRabbitId == info.Id)
        {
            imgMark.gameObject.SetActive(true);
        }
        else
        {
            imgMark.gameObject.SetActive(false);
        }

        if (info.IsOwn)
        {
            imgRabbit.color = new UnityEngine.Color(1, 1, 1, 1);
        }
        else
        {
            // Multiplying the image colour by black leaves an unowned rabbit as a dark shape at
            // full alpha.
            imgRabbit.color = new UnityEngine.Color(0, 0, 0, 1);
        }
        onRaceTrans.gameObject.SetActive(false);
        SelectRabbit(false);
    }

    public void SelectRabbit(bool isSelected)
    {
        _isSelected = isSelected;
        if (isSelected)                                    
        {
            imgBgOwn.gameObject.SetActive(false);
            imgBgLock.gameObject.SetActive(false);
            imgBgSelected.gameObject.SetActive(true);
            // Selected items are 140 by 140 at scale 1, and unselected items are 86 by 86 with the
            // content scaled to 0.7. The race marker shows only for an owned rabbit that is
            // selected.
            _layoutElement.preferredWidth = 140;
            _layoutElement.preferredHeight = 140;
            layout.localScale = Vector3.one;
            if (_rabbitInfo.IsOwn)
            {
                onRaceTrans.gameObject.SetActive(true);
            }
        }
        else
        {
            _layoutElement.preferredWidth = 86;
            _layoutElement.preferredHeight = 86;
            layout.localScale = new Vector3(0.7f, 0.7f, 1);
            if (_rabbitInfo.IsOwn)
            {
                imgBgOwn.gameObject.SetActive(true);
                imgBgLock.gameObject.SetActive(false);
                imgBgSelected.gameObject.SetActive(false);
            }
            else
            {
                imgBgOwn.gameObject.SetActive(false);
                imgBgLock.gameObject.SetActive(true);
                imgBgSelected.gameObject.SetActive(false);
            }
            onRaceTrans.gameObject.SetActive(false);
        }
    }

    private void OnBtnRabbitClick()
    {
        if (_isSelected)
        {
            return;
        }
        // The current view script is cast to TreasureView, so any other view here throws
        // InvalidCastException.
        TreasureView tv = (TreasureView)(LuaCavManager.Current.csharpScript);
        tv.UnselectAllRabbits();
        SelectRabbit(true);
    }
}
