using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queues unlocked system ids and plays at most one unlock effect per ProcessInstance call, only
/// while no Lua canvas is current. Pvp, Ladder and Endless ids trigger the model-unlock effect, and
/// every other id triggers the function-unlock effect, with the raw id passed to Lua.
/// </summary>
public class SystemOpenInstance : EventInstance
{
    Queue<int> systemOpenQueue = new Queue<int>();

    public override void AddPlan(object para)
    {
        // para must be a boxed int; any other type throws on unboxing.
        systemOpenQueue.Enqueue((int)para);
    }


    public override void ProcessInstance()
    {
        if (LuaCavManager.Current == null && systemOpenQueue.Count > 0)
        {
            int temp = systemOpenQueue.Dequeue();
            SystemOpenEventType type = (SystemOpenEventType)temp;
            if(type == SystemOpenEventType.Pvp ||
                type == SystemOpenEventType.Ladder ||
                type == SystemOpenEventType.Endless)
            {
                LuaCmdSender.SendLuaCommander(LuaCmdType.TriggerModelUnlockEffect, temp);
            }
            else
            {
                LuaCmdSender.SendLuaCommander(LuaCmdType.TriggerFunctionUnlockEffect, temp);
            }
        }
    }

    public override void ProcessInstance(object para)
    {
    }

    public override bool HavePlan
    {
        get
        {
            return systemOpenQueue.Count > 0;
        }
    }
}
