/*
 * Empty canvas subclass; everything comes from CavansTweenBase as inherited.
 */
using UnityEngine;

public class UILoginCmd : CavansTweenBase
{

}
