/*
 * Declares no members, so its behavior is entirely CavansTweenBase's.
 */
using UnityEngine;

public class UIResisterCmd : CavansTweenBase {

}
