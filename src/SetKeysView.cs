/*
 * Key settings window. On open it copies the live bindings into SetKeyManager's temporary array
 * and refreshes every row. The confirm button commits that array to the globals and PlayerPrefs
 * before closing, while the close button only closes. Unsaved edits are therefore replaced when
 * the next open copies the bindings again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetKeysView : UIScriptBase
{
    public Transform grid;
    public SingleUIResponse SetKeyBtn;
    public SingleUIResponse CloseBtn;
    public List<SetKeysItem> items = new List<SetKeysItem>();
    protected override void Awake()
    {
        SetKeyBtn.AddEvent(()=>
        {
            SetKeyManager.getInstance().SetBtnKeyActual();
            LuaCavManager.PopCavNode(UIRootType.QQSetKey, null);
        });
        CloseBtn.AddEvent(()=>
        {
            LuaCavManager.PopCavNode(UIRootType.QQSetKey, null);
        });
        base.Awake();
    }
    protected override void ImplentOnRender()
    {
        SetKeyManager.getInstance().InitTmpKeyCodeArr();
        var tmpV3 = grid.localPosition;
        // Resets y and z to 0, keeping x.
        grid.localPosition = new Vector3(tmpV3.x,0,0);
        RefreshItems();
        base.ImplentOnRender();
    }
    protected override void CloseOnRender()
    {
        base.CloseOnRender();
    }

    protected override void OnUpdata()
    {
        // Rows are redrawn from the temporary array, so a key changed there shows once this runs.
        RefreshItems();
        base.OnUpdata();
    }
    private void RefreshItems()
    {
        foreach (var item in items)
        {
            item.Init();
        }
    }
}
