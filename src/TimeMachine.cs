/*
 * A counter x climbs toward a target y and is stepped by its owner instead of by Unity.
 * ManualClick adds a delta, Time.deltaTime by default, clamps x to y, and fires onComplete when a
 * step overshoots. isPlaying only changes what TimeRaido and GetRemainTime report, because clicks
 * advance x whatever its value.
 */
using UnityEngine;

//计时器类，如果不使用Mono只想简单的控制时间就可以使用该类;


public class TimeMachine
{
	private Vector2 timeContent;//x current value; y target value
	private bool isPlaying;
    private object para;
    private System.Action onComplete = null;

	public TimeMachine()
	{
		isPlaying = false;
		timeContent = Vector2.zero;
	}

	public TimeMachine(float x, float y) {
		// The start is clamped so it never begins past the target.
		timeContent.x = (x > y) ? y : x;
		timeContent.y = y;

		isPlaying = true;
	}

    public TimeMachine(float x, float y, System.Action callback) {
        timeContent.x = (x > y) ? y : x;
        timeContent.y = y;

        isPlaying = true;

        onComplete = callback;
    }

    public void SetComplete(System.Action complete){
        onComplete = complete;
    }

    public Vector2 GetProcess(){
        return timeContent;
    }

	public float TimeRaido {
		get {
			// A zero vector marks an unset counter and avoids dividing by zero; otherwise x=3,
			// y=12 gives 0.25.
			if (!isPlaying || timeContent == Vector2.zero) {
                return 0f;
			} else {			
				return Mathf.Clamp(timeContent.x/timeContent.y, 0f, 1f);
			}
		}
	}
	
	public bool IsTimeArrive {
		get {
			return timeContent.x >= timeContent.y;
		}
	}

	public bool IsPlay
	{
		get { return isPlaying; }
	}

	public void Stop()
	{
		isPlaying = false;
	}

	public void ResetWorkPlan(float x, float y, bool nextPlay = false)
	{
		timeContent.x = x;
		timeContent.y = y;
		isPlaying = nextPlay;
	}

    public void AppendWorkDelta(float delta) {
        // The remaining work plus delta becomes a new plan from zero: x=4, y=10, delta=5 gives 0
        // to 11, playing.
        float targetWork = timeContent.y - timeContent.x + delta;
        ResetWorkPlan(0f, targetWork, true);
    }

	public void ResetWorkTarget(float val)
	{
		timeContent.y = val;
	}

	public void ResetWorkOrigin(float val)
	{
		timeContent.x = val;
	}

	public void ReCalWorkRate(bool nextPlay = false)
	{
		timeContent.x = 0f;
		isPlaying = nextPlay;
	}

    public void AutoClick() {
        float nextVal = timeContent.x + 1;
        // Clamps like ManualClick but never fires onComplete.
        timeContent.x = (nextVal > timeContent.y) ? timeContent.y : nextVal;
    }

	public void ManualClick(float delta)
	{
        float nextVal = timeContent.x + delta;
        // Fires only when the step passes the target strictly; landing exactly on y does not fire,
        // while any positive click made at y fires again.
        bool isLargeThanTargetVal = nextVal > timeContent.y;

        timeContent.x = isLargeThanTargetVal ? timeContent.y : nextVal;
        if(isLargeThanTargetVal && onComplete != null){
            onComplete();
        }
	}

    public void ManualClick(){
        ManualClick(Time.deltaTime);
    }

	public void SetZero()//重置计时器；
	{
		isPlaying = false; timeContent = Vector2.zero;
	}


    public object GetPara()
    {
        return para;
    }

    public string GetRemainTimeStr(){
        // Rounds up, so 2.1 remaining counts as 3.
        int remainTime = Mathf.CeilToInt(timeContent.y - timeContent.x);
        return uGUIPlayTool.GetTimeString(remainTime, 3);
    }

    public float GetRemainTime(){
        // Reports zero once stopped, even with time left; GetRemainTimeStr does not check this.
        if(isPlaying == false){
            return 0f;
        }else{
            return (timeContent.y - timeContent.x);
        }
    }
}
