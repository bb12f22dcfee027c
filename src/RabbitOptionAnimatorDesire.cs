/*
 * Update advances the timer by hand each frame while it plays and stops it when the time arrives.
 * PlayWithAction restarts it for duration seconds and registers a callback that hands the stored
 * object to LuaCmdSender.OnLua.
 */
using UnityEngine;

public class RabbitOptionAnimatorDesire : AnimatorDesire {
    public float duration;

    TimeMachine rabbitAniTimer = new TimeMachine();
	
	// Update is called once per frame
	void Update () {
	    if (rabbitAniTimer.IsPlay)
	    {
            rabbitAniTimer.ManualClick();
            if (rabbitAniTimer.IsTimeArrive)
            {
                rabbitAniTimer.Stop();
            }
	    }
	}

    public void PlayWithAction(object _onComplete)
    {
        rabbitAniTimer.ResetWorkPlan(0f, duration, true);
        rabbitAniTimer.SetComplete(()=> { LuaCmdSender.OnLua(_onComplete); });
    }
}
