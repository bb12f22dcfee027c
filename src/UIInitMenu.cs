/*
 * Declares nothing of its own; all behavior comes from CavansTweenBase.
 */
using UnityEngine;

public class UIInitMenu : CavansTweenBase{
    
}
