/*
 * Renders the piece list screen. The remaining-count label and the double-count marker come from
 * the manager's piece fields, and one PieceItem is created for each entry in its pieceList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PieceMainView : UIScriptBase
{
    public GameObject pieceItemPrefab;
    public GameObject doubleCount;
    public Text lbRemainCount;
    public GameObject rulePanel;

    List<PieceItem> pieceItemList = new List<PieceItem>();

    protected override void ImplentOnRender()
    {
        TreasureSpaceManager tsManager = TreasureSpaceManager.getInstance();
        lbRemainCount.text = ExtensionFunction.GetLanguage("resource_title_5") + tsManager.pieceRemainCount;
        if (tsManager.pieceIsDoubleCount)
        {
            doubleCount.SetActive(true);
        }
        else
        {
            doubleCount.SetActive(false);
        }

        // The same pieceItemList field is passed on every render, so the created items are held
        // across renders.
        ItemsCreater.getInstance().Create<PieceItem, TreasureSpaceInfo>("PieceItemList",
           pieceItemList, tsManager.pieceList, pieceItemPrefab, null, null,
           true);
        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        base.CloseOnRender();
    }
}
