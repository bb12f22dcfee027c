/// <summary>
/// Phase of a scene touch: none, just pressed, or dragging.
/// </summary>
public enum TouchStateType
{
    TouchDefault = 0,
    TouchBegin = 1,
    TouchDraging = 2,
}
