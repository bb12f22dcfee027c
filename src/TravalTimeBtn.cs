/*
 * Toggle for one trip duration: after base handling, it passes its TimeType to DoAction when
 * switched on; switching off sends nothing.
 */
using UnityEngine;

public class TravalTimeBtn : UIToggleChange
{
    public System.Action<TravalTimeType> DoAction;
    public TravalTimeType TimeType;

    protected override void ValueChanged(bool on)
    {
        base.ValueChanged(on);
        if (on && DoAction != null)
        {
            DoAction(TimeType);
        }
    }
}
