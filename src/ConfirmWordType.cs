/*
 * Confirm-button wordings numbered 0 to 5, Confirm at 0.
 */
using UnityEngine;

public enum ConfirmWordType
{
    Confirm = 0,
    Origin = 1,
    Fix = 2,
    AskStamina = 3,
    BuyStamina = 4,
    Like = 5
}
