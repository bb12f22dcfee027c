// Stand-in for William Ravaine's FingerGestures: the global touch filter and the tap gesture that a TapRecognizer
// hands to OnTap(TapGesture). Recognition itself (reading touches, raycasting the selection) is not part of it; the
// enums the game uses are in src/GestureTypes.cs.
using UnityEngine;

public static class FingerGestures
{
    public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);

    public static GlobalTouchFilterDelegate GlobalTouchFilter;
}

public class TapGesture
{
    public GameObject Selection { get; set; }
}
