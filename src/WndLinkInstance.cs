using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Queues window-link requests and opens one per ProcessInstance call. Pvp, Ladder, Rabbit, Equip
/// and PopCore get fixed arguments, and the rabbit-related windows use the on-race rabbit id. Level
/// goes through the homeland's level entry, and any other type is pushed with the request's own
/// args.
/// </summary>
public class WndLinkInstance : EventInstance
{
    private Queue<LinkWndPara> _wndParaQueue;

    public WndLinkInstance()
    {
        _wndParaQueue = new Queue<LinkWndPara>();
    }

    public override void AddPlan(object para)
    {
        LinkWndPara param = (LinkWndPara)para;
        _wndParaQueue.Enqueue(param);
    }

    public override void ProcessInstance()
    {
        if (_wndParaQueue.Count == 0)
        {
            return;
        }

        // The flag is set before the type check, so every dequeued request raises it.
        GameManager.HaveWndLinkState = true;
        LinkWndPara para = _wndParaQueue.Dequeue();
        if (para.wndType == UIRootType.Pvp)
        {
            LuaCavManager.PushCavNode(UIRootType.Pvp);
        }
        else if (para.wndType== UIRootType.Ladder)
        {
            LuaCavManager.PushCavNode(UIRootType.Ladder, 0);
        }
        else if (para.wndType == UIRootType.Level)
        {
            UnityEngine.Debug.Log("ProcessInstance level");
            GameHomeland.Ghl.OnLevelEnter1();
        }
        else if (para.wndType == UIRootType.Rabbit)
        {
            LuaCavManager.PushCavNode(para.wndType, GameManager._Player.GetOnRaceRabbitId(), 0);
        }
        else if (para.wndType == UIRootType.Equip)
        {
            LuaCavManager.PushCavNode(UIRootType.Equip, GameManager._Player.GetOnRaceRabbitId());
        }
        else if (para.wndType == UIRootType.PopCore)
        {
            // PopCore opens the Rabbit canvas with 3 as its last argument, where the Rabbit branch
            // passes 0.
            LuaCavManager.PushCavNode(UIRootType.Rabbit, GameManager._Player.GetOnRaceRabbitId(), 3);
        }
        else
        {
            LuaCavManager.PushCavNode(para.wndType, para.args);
        }
    }

    public override void ProcessInstance(object para)
    {
    }

    public override bool HavePlan
    {
        get
        {
            return _wndParaQueue.Count > 0;
        }
    }
}
