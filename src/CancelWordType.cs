/*
 * Three word choices, Cancel at 0 as the default.
 */
using UnityEngine;

public enum CancelWordType
{
    Cancel = 0,
    Ignore = 1,
    Dislike = 2
}
