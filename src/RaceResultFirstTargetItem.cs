/*
 * Shows one result number, either tweened in after a horizontal fly-in or set at once, and then
 * toggles an effect object. ShowNormal stores the effect flag so the tween's completion callback
 * can apply it later.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RaceResultFirstTargetItem : MonoBehaviour
{
    [SerializeField]
    public float endlessOffset;
    public Text normalText;
    public Text maxText;
    public Text MaxValueText;
    public Text timeText;
    public GameObject efx;
    public GameObject nameText;

    public UGUITools uguiTools;
    [SerializeField]
    private int numberTweenSpeed = 1;

    private Sequence seq;

    private bool showEfx;

    public void ShowNormal(int num, bool showEfx, bool ani)
    {
        this.showEfx = showEfx;
        if (ani)
        {
            FlyInAni(num);
        }
        else
        {
            Skip();
            normalText.text = num.ToString();
            ExtensionFunction.Visible(efx, showEfx);
        }
    }

    private void FlyInAni(int num)
    {      
        // NumberTween starts only when the 0.5 s fly-in completes, and it calls ShowEfx when it
        // ends.
        uguiTools.FlyInX(0.5f).OnComplete(() => uGUIPlayTool.NumberTween(normalText, num, numberTweenSpeed, true, ShowEfx));
    }

    private void ShowEfx()
    {
        ExtensionFunction.Visible(efx, showEfx);
    }

    private void Skip()
    {
        if (seq != null)
        {
            seq.Kill();
        }
    }
}
