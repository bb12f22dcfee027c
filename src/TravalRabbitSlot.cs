/*
 * Trip slot that shows a chosen rabbit. ShowRabbit stores the info, attaches a 2D overlay to the
 * 3D rabbit object returned by func, and turns the slot on. Rest turns the slot off and resets the
 * pending state to the saved one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TravalRabbitSlot : MonoBehaviour
{
    public GameObject FG;
    public UI3DFollowTarget FollowTarget;
    public Text FrdName;
    public bool ItsOn;
    public TravalFrdInfo Info;
    public SingleUIResponse AddBtn;

    public void ShowRabbit(TravalFrdInfo info, Camera cmr3d, Camera cmr2d, System.Func<int, CheckRabbitUsed> func)
    {
        Info = info;
        // func maps the rabbit's RabbitAvCode to a CheckRabbitUsed component whose transform the
        // overlay follows.
        var target = func(info.RabbitAvCode).transform;
        FollowTarget.Init(cmr2d, cmr3d, target);
        if (FrdName)
        {
            FrdName.text = info.UserName;
        }
        ItsOn = true;
        ShowOn(true);
    }

    public void ShowOn(bool on)
    {
        // Acts only while Info's pending state is On; otherwise nothing is shown or hidden.
        if (Info != null && Info.CurState == TravalRabbitType.On)
        {
            FG.SetActive(on);
            FollowTarget.gameObject.SetActive(on);
            FollowTarget.FollowOnOff(on);
        }
    }

    public void Rest()
    {
        ItsOn = false;
        ShowOn(false);

        if (Info != null)
        {
            // Hides while the pending choice is still set, then discards it; ShowOn runs again
            // below for a saved State of On.
            Info.CurState = Info.State;
        }

        ShowOn(false);
    }
}
