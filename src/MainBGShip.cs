/*
 * Shows the main background's VIP ship image, name-bar frame and player icon for the player's
 * current VIP ship id. Each ship object is loaded the first time its id is requested, parented
 * under this transform and cached by id. RefreshShip hides every cached ship and then shows the
 * current one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainBGShip : MonoBehaviour {
    //皮肤分类
    public Image NameBarFrame;
    public UIPlayerIconItem PlayerIcon;
    public LuaUIPanel BG;
    /// <summary>
    /// Entries are added and never removed here, so each id loads its prefab once.
    /// </summary>
    private Dictionary<int, GameObject> shipDict = new Dictionary<int, GameObject>();

    void Awake()
    {

    }
    void OnEnable()
    {

    }

    public void RefreshIcon()
    {
        PlayerIcon.UpdatePlayerIcon();
    }
    public void RefreshBGPlayerFrame()
    {
        int shipId = GameManager._Player.GetVip.VipShipId;
        // The path is the icon folder plus "Main_icon_bg" plus the id; id 2 gives
        // "...Main_icon_bg2".
        uGUIPlayTool.LoadTextruePrefab(GlobalConstant.PlayerIconFolder + "Main_icon_bg" + shipId, NameBarFrame, true);
    }

    public void RefreshShip()
    {
        RefreshBGPlayerFrame();
        RefreshIcon();
        // Hides every cached ship, skipping null entries, before the current id's ship is shown.
        foreach (KeyValuePair<int, GameObject> i in shipDict)
        {
            if (i.Value != null)
                i.Value.SetActive(false);
        }

        GameObject ship = getShip(GameManager._Player.GetVip.VipShipId);
        if (ship)
           ship.SetActive(true);
    }

    private GameObject getShip(int id)
    {
        if (shipDict.ContainsKey(id))
        {
            return shipDict[id];
        }
        Object shipObj = GameAssetManager.getInstance().LoadPrefab("Sprite/VipShip/MainShipImg" + id, true);
        GameObject shipGo = shipObj.AddChild(transform);
        RectTransform rect = shipGo.transform as RectTransform;
        rect.anchoredPosition = Vector2.zero;
        if (id == 0)
        {
            // Id 0 becomes the first sibling, so in UI draw order it renders behind the other
            // children.
            shipGo.transform.SetSiblingIndex(0);
        }
        shipDict.Add(id, shipGo);

        return shipGo;
    }
    public void ShowBg(bool show)
    {
        BG.RenderView = show;
    }

}
