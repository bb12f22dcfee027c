/*
 * Alert kinds numbered 1 to 3, with None at 0 for no alert.
 */
using UnityEngine;
public enum CakeAlertType
{
    None = 0, 
    Invitation =1,
    Award =2, 
    Gratullation= 3, 
}
