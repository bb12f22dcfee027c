/// <summary>
/// A JumpHeight rule buff: while it lasts, jumps use BuffValue as their height. Every jump spends one
/// of buffCount, which the buff sets high enough for all jumps in its time.
/// </summary>
public class JumpHeightBuff : BuffTask
{
    private float _buffValue;

    public JumpHeightBuff(float height)
    {
        _buffValue = height;
    }

    public float BuffValue
    {
        get { return _buffValue; }
    }
}
