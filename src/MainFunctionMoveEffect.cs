/*
 * Plays an unlock effect: fg fades in over 1 s with efx shown, then fg is hidden, the stored Lua
 * callback runs and LuaCavManager.OnBGRefresh is called. GameManager.CurrEvent is disabled when
 * the effect starts and re-enabled in OnEffectComplte.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MainFunctionMoveEffect : MonoBehaviour
{

    public Image fg;
    public GameObject efx;
    public GameObject unlockTxt;

    private LuaSystemEffectInfo mEffectInfo;

    void Awake()
    {
        fg.Visible(false);
        efx.Visible(false);
    }

    void OnUnlockPlay(LuaSystemEffectInfo info)
    {
        GameManager.CurrEvent.enabled = false;

        mEffectInfo = info;

        efx.Visible(false);
        unlockTxt.Visible(false);

        // Alpha starts at 0, so the fade goes from transparent to opaque.
        fg.color = new Color(fg.color.r, fg.color.g, fg.color.b, 0);
        fg.Visible(true);
        efx.Visible(true);
        fg.DOFade(1f, 1f).OnComplete(() =>
        {
            fg.Visible(false);
            // Assigned again because OnDisable may have cleared mEffectInfo during the fade.
            mEffectInfo = info;
            OnEffectComplte();
            LuaCavManager.OnBGRefresh();
        });
    }

    void Test()
    {
        OnUnlockPlay(new LuaSystemEffectInfo(null, 1, null));
    }
    void OnEffectComplte()
    {
        // Lua is called only when the info carries a function.
        if (mEffectInfo.onLua != null)
        {
            LuaCmdSender.OnLua(mEffectInfo.onLua, mEffectInfo.systemId);
        }
        GameManager.CurrEvent.enabled = true;
    }

    void OnDisable()
    {
        mEffectInfo = null;
    }
}
