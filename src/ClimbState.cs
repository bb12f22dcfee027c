/// <summary>
/// Value of the animator's climbState parameter. 0 (what AnimatorParamInfo resets to) means not
/// climbing, so Hang starts at 1.
/// </summary>
public enum ClimbState
{
    Hang = 1,
}
