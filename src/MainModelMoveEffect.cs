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
        // The shrink is skipped while layer 0 is in a transition.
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
        effectGo.SendMessage("PlayEffect", SendMessageOptions.DontRequireReceiver);

        // The coroutine reads mModelInfo one second later, after it is assigned below in this same
        // call.
        StartCoroutine(OnLockBreakComplete());

        mModelInfo = modelInfo;

        GameManager.CurrEvent.enabled = false;
    }

    /// <summary>
    /// If the object is disabled within that second, the coroutine stops, so neither the Lua
    /// callback nor the input re-enabling runs.
    /// </summary>
    IEnumerator OnLockBreakComplete()
    {
        yield return new WaitForSeconds(1f);
        LuaCmdSender.OnLua(mModelInfo.onLua, mModelInfo.id);
        GameManager.CurrEvent.enabled = true;
    }

    void OnDisable()
    {
        mModelInfo = null;
    }
}
