/*
 * Counts down toward the time endTime returns, once per second, passing the remaining TimeSpan to
 * refreshAction and calling timeOutAction at zero. SetParameter must come first. OnEnable starts
 * the countdown, so parameters set while already enabled need an explicit StartCountTime call. A
 * false conditions result ends the loop without a timeout call.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class CountTime : MonoBehaviour
{
    Func<DateTime> endTime;

    Func<bool> conditions;

    Action<TimeSpan> refreshAction;

    Action timeOutAction;

    bool isRunning = false;
    bool isInited = false;

    private void OnEnable()
    {
        StartCountTime();
    }

    private void OnDisable()
    {
        isRunning = false;
    }

    public void SetParameter(Func<DateTime> endTime, Func<bool> conditions, Action<TimeSpan> refreshAction, Action timeOutAction = null)
    {
        this.endTime = endTime;
        this.conditions = conditions;
        this.refreshAction = refreshAction;
        this.timeOutAction = timeOutAction;
        isInited = true;
    }

    public void StartCountTime()
    {
        if (isRunning||(!isInited))return;

        StartCoroutine(IECountTimeCoroutine());
    }

    IEnumerator IECountTimeCoroutine()
    {
        if (endTime==null||conditions==null)
        {
            yield break;
        }

        var span = endTime() - DateTime.Now;

        if (refreshAction != null)
        {
            refreshAction(span);
        }

        // If the end time has already passed, there is one refresh with the negative span, no loop
        // and no timeOutAction.
        if (span.TotalSeconds < 0)
        {
            yield break;
        }

        isRunning = true;
        while (conditions() && span.TotalSeconds > 0)
        {
            span = endTime() - DateTime.Now;

            if (refreshAction != null)
            {
                refreshAction(span);
            }

            yield return new WaitForSeconds(1f);
        }

        isRunning = false;
        // For example, with 2.5 s left refreshAction sees about 2.5 (twice), 1.5, 0.5 and -0.5,
        // then one more second passes before timeOutAction runs.
        if (span.TotalSeconds <= 0 && timeOutAction != null)
        {
            timeOutAction();
        }
    }
}
