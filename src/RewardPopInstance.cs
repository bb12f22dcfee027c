/*
 * Queues reward popups and shows them one at a time on the RewardPop canvas. AddPlan opens the
 * popup at once only when IsSceneDone is false, the state is Game_Homeland and the popup is not
 * already on top; otherwise the entry waits for ProcessInstance(). While the popup is open,
 * ProcessInstance(onRefresh) hands the next reward to Lua. Once the queue is empty, it sends the
 * get-reward guide event and pops the canvas.
 */
using System.Collections;
using System.Collections.Generic;


public class RewardPopInstance : EventInstance
{
    private Queue<LuaRewardInfo> luaRewardQueue = new Queue<LuaRewardInfo>();

    public override void AddPlan(object para)
    {
        AddQueue((LuaRewardInfo)para);
    }

    private void AddQueue(LuaRewardInfo detail)
    {
        luaRewardQueue.Enqueue(detail);

        if (GameManager.IsSceneDone || GameManager.CurrState != GameStateType.Game_Homeland)
        {
            return;
        }

        // If the popup is already on top, the entry stays queued and is delivered later through
        // the refresh callback.
        bool isEffectOpen = LuaCavManager.GetCurrentCavType() == UIRootType.RewardPop;

        if (!isEffectOpen)
        {
            LuaRewardInfo info = luaRewardQueue.Dequeue();
            LuaCavManager.PushCavNode(UIRootType.RewardPop, info);
        }
    }

    public override void ProcessInstance()
    {
        if (luaRewardQueue.Count == 0)
        {
            return;
        }

        bool isEffectOpen = LuaCavManager.GetCurrentCavType() == UIRootType.RewardPop;

        if (!isEffectOpen)
        {
            LuaRewardInfo info = luaRewardQueue.Dequeue();
            LuaCavManager.PushCavNode(UIRootType.RewardPop, info);
        }
    }

    public override void ProcessInstance(System.Object onRefresh)
    {
        if (luaRewardQueue.Count == 0)
        {
            GuideEventSender.SendGetRewardEvt();
            LuaCavManager.PopCavNode(UIRootType.RewardPop);
        }
        else
        {
            MessageUtil.OnLua(onRefresh, luaRewardQueue.Dequeue());
        }
    }

    public override bool HavePlan
    {
        get
        {
            return luaRewardQueue.Count > 0;
        }
    }

}
