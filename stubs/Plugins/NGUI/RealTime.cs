// Stand-in for NGUI's RealTime: time since start and the last frame's delta in real (unscaled wall-clock) seconds,
// from Time.realtimeSinceStartup, sampled at the start of every engine frame (the delta is clamped to 0..1 as NGUI does).
using UnityEngine;

public static class RealTime
{
    private static float last = Time.realtimeSinceStartup;
    private static float delta;

    static RealTime() { Engine.BeforeUpdate += Sample; }

    private static void Sample()
    {
        float now = Time.realtimeSinceStartup;
        delta = Mathf.Clamp01(now - last);
        last = now;
    }

    public static float time { get { return Time.realtimeSinceStartup; } }
    public static float deltaTime { get { return delta; } }
}
