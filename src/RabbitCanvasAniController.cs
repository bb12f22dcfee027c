/*
 * Drives open and close animations for panels through each panel's own Animator, using a
 * "pnl_open" bool and a "Normal" state name. OpenPanel remembers the last opened panel's Animator
 * in currentAni, which OnDisable clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 兔子家园面板的 动画控制器
/// </summary>
public class RabbitCanvasAniController : MonoBehaviour
{
    private Animator currentAni;
    
    /// <summary>
    /// 打开一个UI面板
    /// </summary>
    public void OpenPanel(LuaUIPanel pnl)
    {
        Animator ani = pnl.GetComponent<Animator>();
        currentAni = ani;
        // The open trigger fires only when layer 0 is not already in "Normal". The bool is set in
        // every case, so a panel already in "Normal" only gets pnl_open set to true.
        if (!currentAni.GetCurrentAnimatorStateInfo(0).IsName("Normal"))
        {
            currentAni.SetTrigger("pnl_open_trigger");

        }
        currentAni.SetBool("pnl_open", true);
    }

    /// <summary>
    /// 面板关闭 逻辑
    /// </summary>
    public void ClosePanel(LuaUIPanel pnl, bool withAni)
    {
        if(pnl == null)
        {
            return;
        }
        Animator ani = pnl.GetComponent<Animator>();
        ani.SetBool("pnl_open", false);
        // The coroutine checks the panel's state once per frame until layer 0 is out of any
        // transition and is in "Normal".
        StartCoroutine(PanelCoseDeleyed(ani));
    }

    private IEnumerator PanelCoseDeleyed(Animator ani)
    {
        bool closedStateReached = false;
        bool wantToClose = true;
        while (!closedStateReached && wantToClose)
        {
            // The state is read only outside a transition, so a blend that is passing through
            // "Normal" does not end the loop.
            if (!ani.IsInTransition(0))
            {
                closedStateReached = ani.GetCurrentAnimatorStateInfo(0).IsName("Normal");
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private void OnDisable()
    {
        currentAni = null;
    }
}
