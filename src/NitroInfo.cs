/*
 * A struct of two flags, both false by default, and three stages.
 */
using UnityEngine;


public struct NitroCoreTipStatus
    {
   public bool haveTipInUnlock;
   public bool haveTipInLock;
}
public enum NitroStageType
{
	Inactvie = 0,
	Normal = 1,
	Max = 2,
}
