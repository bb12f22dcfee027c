/*
 * Opens and closes a pop-up canvas through the pnl_open bool on popCanvasAni. Opening also fires
 * pnl_open_trigger when the state isn't Normal. Closing starts a coroutine that polls, once per
 * frame, until layer 0 is in Normal outside a transition.
 */
using UnityEngine;
using System.Collections;


public class PopCanvasAniController : MonoBehaviour
{
    public Animator popCanvasAni;

    public void OpenCanvas()
    {
        if (!popCanvasAni.GetCurrentAnimatorStateInfo(0).IsName("Normal"))
        {
            popCanvasAni.SetTrigger("pnl_open_trigger");
        }
        popCanvasAni.SetBool("pnl_open", true);
    }

    public void CloseCanvas()
    {
        popCanvasAni.SetBool("pnl_open", false);
        StartCoroutine(PanelCoseDeleyed(popCanvasAni));
    }

    IEnumerator PanelCoseDeleyed(Animator ani)
    {
        bool closedStateReached = false;
        bool wantToClose = true;
        while (!closedStateReached && wantToClose)
        {
            if (!ani.IsInTransition(0))
            {
                closedStateReached = ani.GetCurrentAnimatorStateInfo(0).IsName("Normal");
            }
            yield return new WaitForEndOfFrame();
        }

    }
}
