/*
 * Blinks an island by firing the "Play" trigger: the first time within 0 to 3 seconds, then at a
 * per-instance interval of 2 to 3 seconds.
 */
using UnityEngine;

/// <summary>
/// 随即闪烁
/// </summary>
public class RandomIslandBlink : AnimatorDesire
{
    TimeMachine blinkTimer;            //随即的闪烁时间区间
    float interval;                    //播放的间隔

    protected override void Awake()
    {
        base.Awake();
        //初始化状态 3S之内
        blinkTimer = new TimeMachine(0f, Random.Range(0,3f));
        //随即的间隔
        interval = Random.Range(2f, 3f);
    }

    protected override void Play()
    {
        animtor.SetTrigger("Play");
        // After each blink the target becomes the fixed interval, so a value such as 2.4 seconds
        // repeats for the life of this instance.
        blinkTimer.ResetWorkTarget(interval);
        blinkTimer.ReCalWorkRate(true);
    }

    void Update()
    {
        blinkTimer.ManualClick();
        if (blinkTimer.IsTimeArrive)
        {
            Play();
        }
    }
}
