/*
 * On click, makes target visible when open is true or hides it when false. Nothing happens when
 * target is unassigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 对一个物体点击触发激活另一个
/// </summary>
public class SimpleClickOpen : MonoBehaviour, IPointerClickHandler
{
    public Transform target;
    public bool open;

    
    #region IPointerClickHandler 成员

    public void OnPointerClick(PointerEventData eventData)
    {
        if (target)
        {
            ExtensionFunction.Visible(target, open);
        }
    }

    #endregion
}
