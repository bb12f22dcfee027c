/*
 * Caches its Animator in Awake and offers two methods that fire either the "showUnlock" or the
 * "showUpgrade" trigger.
 */
using UnityEngine;

/// <summary>
/// 需求 兔子升级技能的 特效
/// </summary>
public class SkillEffectDesire : MonoBehaviour {
    Animator ani;

    void Awake()
    {
        ani = GetComponent<Animator>();
    }
	
	void ShowUnlockEffect () {
        ani.SetTrigger("showUnlock");
	}

    void ShowUpgradeEffect()
    {
        ani.SetTrigger("showUpgrade");
    }
}
