/*
 * Canvas animation kinds 0 to 2, None at 0.
 */
using UnityEngine;

public enum CanvasAnimatorType
{
    None = 0,
    PopFade = 1,
    NormalFade = 2,
}
