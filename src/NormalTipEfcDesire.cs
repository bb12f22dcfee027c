using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class NormalTipEfcDesire : MonoBehaviour
{
    public GrahpicAniSettle ani;
    public Text text;
    object mOnLuaFunc;

    /// <summary>
    /// Scales to 1.1 over 0.3 s. The fade starts 0.1 s in and lasts 0.2 s, so both end at 0.3 s;
    /// combine keeps the scale tween alive. Lua is called when the scale completes, also when
    /// OnDisable has cleared the function in between.
    /// </summary>
    void Excute(object luaFunc)
    {
        mOnLuaFunc = luaFunc;
        ani.DoTweenerScaleAni(new Vector3(1.1f, 1.1f, 1), 0.3f, () =>
        {
            mOnLuaFunc = luaFunc;
            Complete();
        });
        StartCoroutine(DelayPlay());
    }

    IEnumerator DelayPlay()
    {
        yield return new WaitForSeconds(0.1f);
        ani.DoTweenFadeAni(0, 0, 0.2f, null, true);
    }

    void Complete()
    {
        LuaCmdSender.OnLua(mOnLuaFunc);
    }

    void OnDisable()
    {
        mOnLuaFunc = null;
    }
}
