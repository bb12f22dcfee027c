/*
 * Handles a click on this object by calling Ghl.OnFriendEnter with 0, the static entry from
 * GameHomeland that opens the friend window.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using static GameHomeland;
public class FriendMainBtn : MonoBehaviour, IPointerClickHandler
{
    public GameObject FriendPanelPrefab;

    #region IPointerClickHandler implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        OpenFriendWindow();
    }

    #endregion

    private void OpenFriendWindow()
    {
        Ghl.OnFriendEnter(0);
    }
}
