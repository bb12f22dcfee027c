// Stand-in for William Ravaine's FingerGestures: the global touch filter and the tap gesture that a TapRecognizer
// hands to OnTap(TapGesture). Recognition itself (reading touches, raycasting the selection) is not part of it: the
// console's click on an object with an enabled collider is the tap (TapRecognizer.Tap). The enums the game uses are in
// src/GestureTypes.cs.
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

public class TapRecognizer : MonoBehaviour
{
    /// <summary>A tap on an object with an enabled collider: each active recognizer hands it to OnTap on its object.</summary>
    public static bool Tap(GameObject selection)
    {
        Collider collider = selection.GetComponent<Collider>();
        if (collider == null || !collider.enabled) return false;
        foreach (TapRecognizer r in FindObjectsOfType(typeof(TapRecognizer)))
            if (r.isActiveAndEnabled) r.SendMessage("OnTap", new TapGesture { Selection = selection }, SendMessageOptions.DontRequireReceiver);
        return true;
    }
}
