/*
 * Pops UI nodes from LuaCavManager when this object is clicked: PopAll passes 99; otherwise it
 * pops panelType's node, or passes 1 when panelType is None.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BlackBGCloseWindow : MonoBehaviour, IPointerClickHandler
{
    public UIRootType panelType;
    public bool PopAll = false;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (PopAll)
        {
            LuaCavManager.PopCavNode(99);
        }
        else
        {
            if (panelType == UIRootType.None)
            {
                LuaCavManager.PopCavNode(1);
            }
            else
            {
                LuaCavManager.PopCavNode(panelType);
            }
        }
    }
}
