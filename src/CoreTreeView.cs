/*
 * Lays out four core trees (Base, Survival, Resource, Speed), one row of CoreTreeItem per tree.
 * Each row is built by ItemsCreater into the matching grid. A render parameter sets which core is
 * chosen, and CountBgWidth (passed to ItemsCreater) sizes the background and restarts the
 * selection animation. The animation is one coroutine that lights the chosen node, the connect
 * lines along the base row, the effect grids for the chosen tree's type, and then the lines
 * leading to the chosen node in its row. Rendering switches the top bar and 3D platform on, and
 * closing switches them back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CoreTreeView : UIScriptBase
{
    /// <summary>
    /// Indexed in parallel with tmpTreeType. Grids[0] holds the base row and sets the base width in
    /// CountBgWidth.
    /// </summary>
    public List<Transform> Grids;
    public GameObject Prefab;
    public RectTransform BG;
    /// <summary>
    /// Effect containers whose children are revealed one at a time. GetEFXList picks indexes 0–5
    /// from this list by tree type.
    /// </summary>
    public List<Transform> EFXGrid;

    /// <summary>
    /// Changed only when a render parameter is present. Otherwise it keeps its last value (0 at
    /// first).
    /// </summary>
    int choosenId;
    /// <summary>
    /// Kept so that starting a new animation stops the one still running.
    /// </summary>
    Coroutine EFXCoroutine;
    UnityEngine.Events.UnityAction tmpGuideAct;    
    /// <summary>
    /// One item list per tree type, in the same order as tmpTreeType. ItemsCreater fills and reuses
    /// these lists.
    /// </summary>
    List<List<CoreTreeItem>> treeItems = new List<List<CoreTreeItem>>(); 
    List<CoreTreeType> tmpTreeType = new List<CoreTreeType>()
    {
        CoreTreeType.Base,
        CoreTreeType.Survival,
        CoreTreeType.Resource,
        CoreTreeType.Speed
    };
    /// <summary>
    /// False until the first render finishes. This stops the guide push on the very first open.
    /// </summary>
    bool Init;
    protected override void Awake()
    {
        InitItems();
        base.Awake();
    }
    protected override void ImplentOnRender()
    {
        LuaCavManager.TopBarCanvasExtract.luaScript.func("ChangeToEnergy");
        var para = GetPara();
        if(para != null)
        {
            // The parameter is unboxed as int, so any other boxed type throws here.
            choosenId = (int)para;
        }
        else
        {
            if(Init)
            {
                // On a later render with no parameter, reopens the guide for the core last stored
                // by CoreTreeItem's source button.
                var info = NitroCoreInfoController.Instance.GetCoreInfo(GameManager.getInstance().tmpChoosenCoreId);
                LuaCavManager.PushCavNode(UIRootType.PopGuide, info.BaseInfo.coreChipId);
            }
        }


        Create();
        BG.localPosition = Vector3.zero;
        GameHomeland.Ghl.Toggle3DPlatform(true, false);
        ModelObjectLoader.Instance.InactiveModels();

       
        BpUtil.DoAction(tmpGuideAct); 
        // Set only after the guide check, so the check sees false on the first render.
        Init = true;
        base.ImplentOnRender();
    }
    protected override void CloseOnRender()
    {
        LuaCavManager.TopBarCanvasExtract.luaScript.func("ChangeToDefult");
        GameHomeland.Ghl.Toggle3DPlatform(false);
        GameManager.DynamicWin.CloseInfoPopModule();
        base.CloseOnRender();
    }
    protected override void OnUpdata()
    {
        Create();
        base.OnUpdata();
    }

    void InitItems()
    {
        // Starting from an empty list, i equals Count on each pass, so one list is added per tree
        // type, giving four.
        for (int i = 0; i < tmpTreeType.Count; i++)
        {
            if(i <= treeItems.Count)
            {
                treeItems.Add(new List<CoreTreeItem>());
            }
        }
    }

    void Create()
    {
        for (int i = 0; i < tmpTreeType.Count; i++)
        {
            List<NitroCoreInfo> coreInfos = NitroCoreInfoController.Instance.GetCoreTreeInfo(tmpTreeType[i]);
            // The key differs per row ("CoreTree0" to "CoreTree3"). CountBgWidth is handed over as
            // the last argument.
            ItemsCreater.getInstance().Create<CoreTreeItem, NitroCoreInfo>("CoreTree" + i, treeItems[i], coreInfos, Prefab, Grids[i], CountBgWidth);
        }
    }

    /// <summary>
    /// The width is the base row's width, plus the widest other row, plus 200. For example, with a
    /// base of 400 and others of 300 and 550, the width is 400 + 550 + 200 = 1150. The height is
    /// kept unchanged.
    /// </summary>
    void CountBgWidth()
    {
        EFXShow();
        float baseWidth = GetWidth(Grids[0]);
        float longestWidth = 0;
        for (int i = 1; i < Grids.Count; i++)
        {
            float tmpW = GetWidth(Grids[i]);
            if(longestWidth < tmpW)
            {
                longestWidth = tmpW;
            }
        }
        float width = baseWidth + longestWidth + 200;
        BG.sizeDelta = new Vector2(width, BG.rect.height);
    }

    float GetWidth(Transform trans)
    {
        // A grid that is not a RectTransform counts as zero width.
        RectTransform tmp = trans as RectTransform;
        if(tmp == null)
        {
            return 0;
        }
        return tmp.rect.width;
    }

    /// <summary>
    /// Scans every row and toggles each item whose id matches. Items with other ids are left alone.
    /// </summary>
    public void ShowChoosen(int id, bool show)
    {
        for (int i = 0; i < treeItems.Count; i++)
        {
            for (int j = 0; j < treeItems[i].Count; j++)
            {
                var tmp = treeItems[i][j];
                if(tmp.Info.Id == id)
                {
                    tmp.ShowChoosenEFX(show);
                }
            }
        }
    }

    /// <summary>
    /// Maps the chosen core's tree type to the effect grids to reveal. Base and unlisted types
    /// return an empty list.
    /// </summary>
    List<Transform> GetEFXList(int id)
    {
        var res = new List<Transform>();
        var info = NitroCoreInfoController.Instance.GetCoreInfo(id);
        switch (info.BaseInfo.CoreType)
        {
            case CoreTreeType.Base:
                break;
            case CoreTreeType.Survival:
                res.Add(EFXGrid[0]);
                res.Add(EFXGrid[1]);
                res.Add(EFXGrid[3]);
                break;
            case CoreTreeType.Resource:
                res.Add(EFXGrid[0]);
                res.Add(EFXGrid[4]);
                break;
            case CoreTreeType.Speed:
                res.Add(EFXGrid[0]);
                res.Add(EFXGrid[2]);
                res.Add(EFXGrid[5]);
                break;
            default:
                break;
        }
        return res;
    }

    void EFXShow()
    {
        if(EFXCoroutine != null)
        {
            StopCoroutine(EFXCoroutine);
        }
        EFXCoroutine = StartCoroutine(WaitSecShow(GetEFXList(choosenId), 0.08f));
    }

    /// <summary>
    /// After a reset and a 0.25 s pause, the chosen node lights up. The base row's lines light
    /// next, 0.4 s apart (0.08 × 5), unless the chosen core is the first base node. Then each child
    /// of the selected grids appears 0.08 s apart. Finally, the lines of items 1..j in the chosen
    /// core's row light up.
    /// </summary>
    IEnumerator WaitSecShow(List<Transform> grids, float interval)
    {
        RestEFX();
        yield return new WaitForSeconds(0.25f);
        ShowChoosen(choosenId, true);

        // Reads the first base node, so the base row must already contain at least one item.
        if(treeItems[0][0].Info.Id != choosenId)
        {
            for (int i = 1; i < treeItems[0].Count; i++)
            {
                treeItems[0][i].ShowConnectLineEFX(true);
                yield return new WaitForSeconds(interval * 5);
            }
        }

        for (int i = 0; i < grids.Count; i++)
        {
            var tmpGrid = grids[i];
            for (int j = 0; j < tmpGrid.childCount; j++)
            {
                yield return new WaitForSeconds(interval);
                ExtensionFunction.Visible(tmpGrid.GetChild(j), true);
            }
        }

        for (int i = 0; i < treeItems.Count; i++)
        {
            for (int j = 0; j < treeItems[i].Count; j++)
            {
                if(choosenId == treeItems[i][j].Info.Id)
                {
                    for (int k = 1; k <= j; k++)
                    {
                        treeItems[i][k].ShowConnectLineEFX(true);
                        yield return new WaitForSeconds(interval * 5);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the chosen highlight and hides the children of every effect grid, not only the ones
    /// the current type uses.
    /// </summary>
    void RestEFX()
    {
        ShowChoosen(choosenId, false);
        for (int i = 0; i < EFXGrid.Count; i++)
        {
            var tmpGrid = EFXGrid[i];
            for (int j = 0; j < tmpGrid.childCount; j++)
            {
                ExtensionFunction.Visible(tmpGrid.GetChild(j), false);
            }
        }
    }
}
