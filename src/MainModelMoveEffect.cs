/*
 * Runs the lock-break effect: it sets the break and brighten triggers, starts the effect object
 * and, one second later, calls the Lua callback from the given info. GameManager.CurrEvent is
 * disabled until that call.
 */
using UnityEngine;
using System.Collections;

public class MainModelMoveEffect : MonoBehaviour
{
    public Animator lockAni;
    public Animator bgAni;
    public GameObject effectGo;

    private LuaModelEffetInfo mModelInfo;

    void OnLockShrink()
    {
        // Skips the shrink while layer 0 is in a transition, so no trigger is set then.
        if (!lockAni.IsInTransition(0))
        {
            lockAni.SetTrigger("ShrinkTrigger");
        }
    }

    public void OnLockBreak(LuaModelEffetInfo modelInfo)
    {
        lockAni.SetTrigger("BreakTrigger");
        bgAni.SetTrigger("BrightTrigger");

        effectGo.SetActive(true);
        // With DontRequireReceiver, nothing is logged if no component on effectGo handles
        // PlayEffect.
        effectGo.SendMessage("PlayEffect", SendMessageOptions.DontRequireReceiver);

        // The coroutine keeps its own copy of mModelInfo, which is assigned just before it starts.
        mModelInfo = modelInfo;

        StartCoroutine(OnLockBreakComplete());

        GameManager.CurrEvent.enabled = false;
    }

    IEnumerator OnLockBreakComplete()
    {
        LuaModelEffetInfo info = mModelInfo;
        // WaitForSeconds uses scaled time, unlike the unscaled DOTween tweens elsewhere.
        yield return new WaitForSeconds(1f);
        LuaCmdSender.OnLua(info.onLua, info.id);
        GameManager.CurrEvent.enabled = true;
    }

    void OnDisable()
    {
        mModelInfo = null;
    }
}
