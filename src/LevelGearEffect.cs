/*
 * Fires the FullOutsideGear trigger on the inherited animtor once, right after the base Awake
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelGearEffect : AnimatorDesire
{

    protected override void Awake()
    {
        base.Awake();
        animtor.SetTrigger("FullOutsideGear");
    }
}
