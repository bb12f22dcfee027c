/*
 * Panel animation kinds 0 to 2, None at 0.
 */
using UnityEngine;

public enum PanelAnimatorType
{
    None = 0,
    RabbitFade = 1,
    NormalFade = 2,
}
