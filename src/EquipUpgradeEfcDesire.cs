/*
 * Plays an upgrade burst on a copy of this object: InstaniateEffect clones it in place under the
 * same parent and sends PlayAnimation to the clone, which shows, scales and fades both graphics
 * and destroys itself when a scale tween completes, leaving the original untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EquipUpgradeEfcDesire : MonoBehaviour {

    public GrahpicAniSettle lvAni;

    public GrahpicAniSettle frameAni;

    private void InstaniateEffect()
    {
        GameObject go = uGUIPlayTool.CloneSingleObject(gameObject, transform.position, transform.eulerAngles, transform.parent);
        go.SendMessage("PlayAnimation");
    }

    private void PlayAnimation()
    {
        uGUIPlayTool.ToggleVisible(lvAni,true);
        uGUIPlayTool.ToggleVisible(frameAni, true);
        lvAni.DoTweenerScaleAni(new Vector3(1.2f,1.2f,1),0.5f,Complete);
        frameAni.DoTweenerScaleAni(new Vector3(1.2f, 1.2f, 1), 0.5f, Complete);
        frameAni.DoTweenFadeAni(0, 0.25f, 0.25f,null,true);
        lvAni.DoTweenFadeAni(0, 0.25f, 0.25f, null, true);
    }

    private void Complete()
    {
        Destroy(gameObject);
    }

}
