/// <summary>
/// Gesture and finger phase enums; phase enums start at None, 0, while GestureRecognitionState
/// starts at Ready, 0.
/// </summary>
public enum ContinuousGesturePhase
{
    None = 0,
    Started = 1,
    Updated = 2,
    Ended = 3,
}

public enum DistanceUnit
{
    Pixels = 0,
    Inches = 1,
    Centimeters = 2,
}

public enum FingerHoverPhase
{
    None = 0,
    Enter = 1,
    Exit = 2,
}

public enum FingerMotionPhase
{
    None = 0,
    Started = 1,
    Updated = 2,
    Ended = 3,
}

public enum GestureRecognitionState
{
    Ready = 0,
    Started = 1,
    InProgress = 2,
    Failed = 3,
    Ended = 4,
    /// <summary>
    /// Recognized is an alias of Ended, so both equal 4 and FailAndRetry is 5.
    /// </summary>
    Recognized = Ended,
    FailAndRetry = 5,
}

public enum GestureResetMode
{
    Default = 0,
    NextFrame = 1,
    EndOfTouchSequence = 2,
}
