/*
 * Plays every child Animation found in Awake when the object is enabled: the first starts at once,
 * then a coroutine plays the whole array in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationDelayPlay : MonoBehaviour
{
    private Animation[] animGather;
    public float queDelay;
    private int animLength;
    private int index=0;
    private Graphics mG;

    void Awake()
    {
        animGather = GetComponentsInChildren<Animation>();
        animLength = animGather.Length;
    }

    void OnEnable()
    {
        StartCoroutine(QueueExucte());
        animGather[0].Play();
    }

    IEnumerator QueueExucte()
    {
        for (int i = 0; i < animGather.Length; i++)
        {
            // The wait comes before each play, so entry i starts (i+1)*queDelay seconds after
            // enabling.
            yield return new WaitForSeconds(queDelay);
            animGather[i].Play();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
