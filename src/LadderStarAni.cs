/*
 * Plays star show and death effects through Animator triggers. Stop disables the Animator, so each
 * play re-enables it before setting its trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LadderStarAni : MonoBehaviour
{
    public Animator ani; 
    void OnStarShow()
    {
        ani.enabled = true;
        ani.SetTrigger("ShowEffect");
    }
    void OnStarDeath()
    {
        ani.enabled = true;
        ani.SetTrigger("DeathEffect");
        Debug.Log(gameObject.name);
    }

    void Stop()
    {
        ani.enabled = false;
    }
}
