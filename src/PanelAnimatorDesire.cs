/*
 * Controls a panel Animator through the inherited animtor: the pnl_open bool opens and closes it,
 * and two triggers move it to Normal or Centre only when layer 0 isn't already in that state.
 * ClosePanel also starts a coroutine that waits for the Normal state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PanelAnimatorDesire : AnimatorDesire
{
    public void OpenPanel()
    {
        animtor.SetBool("pnl_open", true);
    }

    public void ClosePanel()
    {
        animtor.SetBool("pnl_open", false);
        StartCoroutine(PanelCloseDeleyed(animtor));
    }

    public void SetToIdle()
    {
        if (!animtor.GetCurrentAnimatorStateInfo(0).IsName("Normal"))
        {
            animtor.SetTrigger("pnl_close_trigger");
        }
    }
    public void SetToCentre()
    {
        if (!animtor.GetCurrentAnimatorStateInfo(0).IsName("Centre"))
        {
            animtor.SetTrigger("pnl_open_trigger");
        }
    }

    IEnumerator PanelCloseDeleyed(Animator ani)
    {
        bool closedStateReached = false;
        bool wantToClose = true;
        // Polls layer 0 at the end of each frame and stops once it is out of any transition and in
        // Normal. wantToClose stays true, so reaching Normal is the only exit.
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
