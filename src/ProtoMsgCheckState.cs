/*
 * Tracks, for each proto id in one static instance, whether a request is waiting and the parameter
 * object attached to it. Push marks an id as waiting, stores its parameter and registers a task
 * with TaskProtoMgr. GetParas returns the parameter and resets the id to idle with no parameter,
 * so a second call before the next Push returns null. Pop only reports the reply to TaskProtoMgr
 * and leaves the stored state unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProtoMsgCheckState
{
    private Dictionary<short, ProtoState> mProtoStateDict = new Dictionary<short, ProtoState>();
    /// <summary>
    /// state true means idle and false means a request is waiting; new entries start idle with no
    /// parameter.
    /// </summary>
    private class ProtoState
    {
        private object para;
        private bool state;

        public ProtoState()
        {
            RestOption();
        }

        public object GetMsgPara()
        {
            return para;
        }

        public bool GetMsgState()
        {
            return state;
        }

        public void ProtoBegin(object para = null)
        {
            this.para = para;
            state = false;
        }
        public void RestOption()
        {
            state = true;
            para = null;
        }
    }


    static ProtoMsgCheckState msg = new ProtoMsgCheckState();

    /// <summary>
    /// An unknown id is registered as idle and reported as true.
    /// </summary>
    public static bool GetProtoState(short protoId)
    {
        ProtoState st;
        if (msg.mProtoStateDict.TryGetValue(protoId, out st))
        {
            return st.GetMsgState();
        }
        msg.mProtoStateDict[protoId] = new ProtoState();
        return true;
    }

    /// <summary>
    /// Reads without resetting, and throws KeyNotFoundException for an id never seen by
    /// GetProtoState or Push.
    /// </summary>
    public static object GetProtoPara(short protoId)
    {
        return msg.mProtoStateDict[protoId].GetMsgPara();
    }

    public static void Push(short protoId, object para)
    {
        ProtoState st;
        if (!msg.mProtoStateDict.TryGetValue(protoId, out st))
        {
            st = new ProtoState();
            msg.mProtoStateDict[protoId] = st;
        }
        st.ProtoBegin(para);

        TaskProtoMgr.getInstance().PushProtoTaskEle(protoId);
    }

    public static void Pop(short protoId)
    {
        if (!msg.mProtoStateDict.ContainsKey(protoId))
            return;

        TaskProtoMgr.getInstance().RecevieProtoToStack(protoId, true);
    }


    /// <summary>
    /// Throws KeyNotFoundException for an id that was never registered.
    /// </summary>
    public static object GetParas(short protoId)
    {
        var state = msg.mProtoStateDict[protoId];

        var reval = state.GetMsgPara();
        state.RestOption();

        return reval;

    }
}
