/*
 * Builds and reads the network messages for one racer in a PVP race. It also stores action records
 * as comma-separated strings. MakeActBm and InitWithActBm carry single actions. MakeUpdateBm and
 * InitWithUpdateBm carry full position updates, including a batch of animator snapshots gathered
 * by AddPlayerState. The parallel state and speed lists share a fixed three-slot array of animator
 * parameters. The GetCurrent* accessors read all three through the same index from frameIndex and
 * frameCount.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PlayerActionInfo
{
    #region Static

    /// <summary>
    /// Write order: room id, distance, waypoint index, lap as a short, action, player id, QTE
    /// result, generated id.
    /// </summary>
    public static ByteMessage MakeActBm(short cmd, PlayerController playerController, PlayerActType syncAction,
            QTEResult qteResult, string genId)
    {
        RacePlayerInfo racePlayerInfo = playerController.racePlayerInfo;
        //初始化的部分的身份信息
        ByteMessage bm = new ByteMessage(cmd);
        bm.writeString(RaceManager.getInstance().raceInfo.pvpRoomId);
        //游戏状态的部分
        bm.writeFloat(racePlayerInfo.distance.GetValue());
        bm.writeInt(playerController.GetCurrentWaypointIndex());
        bm.writeShort((short)racePlayerInfo.curLoop);
        bm.writeInt((int)syncAction);
        bm.writeString(racePlayerInfo.playerId);
        bm.writeInt((int)qteResult);
        bm.writeString(genId);
        return bm;
    }

    #endregion

    /// <summary>
    /// -1 means no waypoint index was given. InitWithStr sets it for strings of seven fields.
    /// </summary>
    public int wpIndex = -1;            //新的 更新waypoint index
    public PlayerActionInfo()
    {
        //播放动画转换
        frameIndex = 0;
        // Three animator-parameter slots are allocated once and reused. AddPlayerState cycles
        // through them, and ClearPlayerState resets them.
        animatorParamArr = new AnimatorParamInfo[3];
        for (int i = 0; i < animatorParamArr.Length; i++)
        {
            animatorParamArr[i] = new AnimatorParamInfo();
        }
    }

    /// <summary>
    /// Accepts the first seven fields of ToString's layout or all eleven. With more than seven
    /// parts it reads indices 7 to 10, so it needs at least eleven.
    /// </summary>
    public void InitWithStr(string s)
    {
        string[] aStr = s.Split(',');
        distance = float.Parse(aStr[0]);
        actTime = float.Parse(aStr[1]);
        actType = int.Parse(aStr[2]);
        pos = new Vector3(float.Parse(aStr[3]), float.Parse(aStr[4]), float.Parse(aStr[5]));
        qteResult = int.Parse(aStr[6]);

        // Short records leave speed and motorSpeed untouched. They only reset wpIndex and extInfo.
        if (aStr.Length > 7)
        {
            wpIndex = int.Parse(aStr[7]);
            extInfo = aStr[8];
            speed = float.Parse(aStr[9]);
            motorSpeed = float.Parse(aStr[10]);
        }
        else
        {
            wpIndex = -1;
            extInfo = string.Empty;
        }
    }

    public bool InitWithActBm(ByteMessage bm)
    {
        // The leading long is taken as milliseconds and stored as seconds. For example, 12500
        // becomes 12.5.
        serverTime = bm.readLong() / 1000.0;
        // If nothing follows the time, it returns false and leaves the rest of the fields
        // unchanged.
        if (!bm.hasData) return false;
        distance = bm.readFloat();
        // After the time this mirrors MakeActBm's layout from distance onward. The room id is not
        // part of what is read.
        wpIndex = bm.readInt();
        curLoop = bm.readShort();
        actType = bm.readInt();
        playerId = bm.readString();
        qteResult = bm.readInt();
        // The generated id is read only to move past it. It is not stored.
        string genId = bm.readString();
        return true;
    }

    public bool InitWithUpdateBm(ByteMessage bm)
    {
        serverTime = bm.readLong() / 1000.0;
        if (!bm.hasData) return false;
        // After the time, fields follow MakeUpdateBm's layout from player id onward. The room id
        // is not read.
        playerId = bm.readString();
        packIndex = bm.readInt();
        distance = bm.readFloat();
        wpIndex = bm.readInt();
        curLoop = bm.readShort();
        pos = new Vector3(bm.readFloat(), bm.readFloat(), bm.readFloat());
        // Rotation arrives as Euler angles in degrees and is turned back into a quaternion.
        rot = Quaternion.Euler(new Vector3(bm.readFloat(), bm.readFloat(), bm.readFloat()));
        frameCount = bm.readArrLength();
        for (int i = 0; i < frameCount; i++)
        {
            // Entries are appended without clearing, so earlier contents of the lists stay in
            // front. Entry i fills animator slot i.
            playerStateList.Add((PlayerState)bm.readInt());            //角色动画状态
            animatorSpeedList.Add(bm.readFloat());                     //动画振幅速度
            animatorParamArr[i].InitWithBm(bm);
        }
        // The three floats written from the motor velocity land here as curVelocity.
        curVelocity = new Vector3(bm.readFloat(), bm.readFloat(), bm.readFloat());      //当前速度
        DTG = bm.readFloat();                       //当前角色离下个路点距离
        timestamp = bm.readLong() / 1000.0;         //当前时间戳
        return true;
    }

    public ByteMessage MakeUpdateBm(short cmd, PlayerController playerController, PlayerActType syncAction, QTEResult result, string genId)
    {
        RacePlayerInfo racePlayerInfo = playerController.racePlayerInfo;
        Animator animator = playerController.playerAnimator;
        Transform tr = playerController.transform;
        //初始化的部分的身份信息
        ByteMessage bm = new ByteMessage(cmd);
        bm.writeString(RaceManager.getInstance().raceInfo.pvpRoomId);
        bm.writeString(racePlayerInfo.playerId);
        //游戏状态的部分
        Vector3 v3Euler = tr.eulerAngles;
        // Post-increments the shared PVPNetwork counter, so each update message sent gets the next
        // pack index.
        bm.writeInt(PVPNetwork.getInstance().packIndex++);
        bm.writeFloat(racePlayerInfo.distance.GetValue());
        bm.writeInt(playerController.GetCurrentWaypointIndex());
        bm.writeShort((short)racePlayerInfo.curLoop);
        bm.writeFloat(tr.position.x);
        bm.writeFloat(tr.position.y);
        bm.writeFloat(tr.position.z);
        bm.writeFloat(v3Euler.x);
        bm.writeFloat(v3Euler.y);
        bm.writeFloat(v3Euler.z);
        // Writes one entry per recorded state, pairing list entry i with animator slot i.
        // InitWithUpdateBm reads them back the same way.
        bm.writeArrLength(playerStateList.Count);
        for (int i = 0; i < playerStateList.Count; i++)
        {
            AnimatorParamInfo animatorParam = animatorParamArr[i];
            bm.writeInt((int)playerStateList[i]);            //角色动画状态
            bm.writeFloat(animatorSpeedList[i]);             //动画振幅速度
            animatorParam.GenBm(bm);
        }
        Vector3 v3MotorSpeed = playerController.GetMotorVelocity();
        bm.writeFloat(v3MotorSpeed.x);
        bm.writeFloat(v3MotorSpeed.y);
        bm.writeFloat(v3MotorSpeed.z);
        bm.writeFloat(playerController.GetDTG());           //当前角色离下个路点距离
        // Sent in milliseconds. The reader divides by 1000 to get seconds.
        bm.writeLong(BpUtil.CurrentTimeMilli());            //当前时间戳
        return bm;
    }

    public override string ToString()
    {
        // Eleven comma-separated fields in the order InitWithStr parses them.
        return distance + "," + actTime + "," + actType 
            + "," + pos.x + "," + pos.y + "," + pos.z + ","
            + qteResult + "," + wpIndex + "," + extInfo + "," + speed + "," + motorSpeed;
    }

    #region Data

    public float distance;
    public float actTime;
    public int actType;         //这里对应的是服务器行为和action定义，不是客户端的
    public Vector3 pos;

    //以下是绕远必须新增的
    public int packIndex;       //这个是存储数据时候用，客户端和服务器都无所谓的
    public int curLoop;      //当前lap
    public List<PlayerState> playerStateList = new List<PlayerState>();                //角色动画状态
    public List<float> animatorSpeedList = new List<float>();                          //动画振幅速度
    public float speed;         //当前速度
    public float motorSpeed;
    public string extInfo;      //保存其他更新信息：如吃金币行为，保存的是金币的genId
    public Vector3 drPos;
    public Quaternion rot;
    public int qteResult;       //角色QTE的结果
    public int frameCount;      //当前帧有的动画数量
    public int frameIndex;      //帧序号，如果和frameCount比较正好就好
    public AnimatorParamInfo[] animatorParamArr;
    public double serverTime;
    public double timestamp;
    public int stepCount;
    public int usedCount;
    public float gravity;
    public string playerId;
    public int currentWaypointIndex;
    public int currentKeyWaypointIndex;
    public Vector3 curVelocity;
    public float DTG;           //当前路点的距离
    public Vector3 linearDelta = Vector3.zero;
    public float curHp;           //角色主人公的hp，不可缺少
    #endregion


    #region Methods

    /// <summary>
    /// Throws if no state has been recorded.
    /// </summary>
    public PlayerState GetLastPlayerState()
    {
        return playerStateList[playerStateList.Count - 1];
    }

    /// <summary>
    /// Picks the entry for frameIndex, capped at the last frame. For example, frameIndex 2 with
    /// frameCount 3 gives index 1, and frameIndex 5 with frameCount 3 gives index 2. frameIndex
    /// must be at least 1, or the index becomes -1.
    /// </summary>
    public PlayerState GetCurrentPlayerState()
    {
        int useIndex = Math.Min(frameIndex - 1, frameCount - 1);
        return playerStateList[useIndex];
    }

    /// <summary>
    /// Same index rule as GetCurrentPlayerState, applied to the speed list.
    /// </summary>
    public float GetCurrentAnimatorSpeed()
    {
        int useIndex = Math.Min(frameIndex - 1, frameCount - 1);
        return animatorSpeedList[useIndex];
    }

    /// <summary>
    /// Same index rule, applied to the three-slot animator array.
    /// </summary>
    public AnimatorParamInfo GetCurrentAnimatorParam()
    {
        int useIndex = Math.Min(frameIndex - 1, frameCount - 1);
        return animatorParamArr[useIndex];
    }

    /// <summary>
    /// Appends the controller's current state and animator speed to the lists. It then writes the
    /// animator parameters into slot stepCount.
    /// </summary>
    public void AddPlayerState(PlayerController playerController)
    {
        Animator animator = playerController.playerAnimator;
        playerStateList.Add(playerController.playerState);
        animatorSpeedList.Add(animator.speed);
        AnimatorParamInfo animatorParamInfo = animatorParamArr[stepCount];
        animatorParamInfo.InitWithAnimator(animator);

        // Wraps the slot counter at the array length. The fourth call writes slot 0 again, while
        // the two lists keep growing.
        stepCount++;
        if (stepCount >= animatorParamArr.Length)
        {
            stepCount = 0;
        }
    }

    /// <summary>
    /// stepCount is reset here, so the next snapshot goes to slot 0.
    /// </summary>
    public void ClearPlayerState()
    {
        playerStateList.Clear();
        animatorSpeedList.Clear();
        stepCount = 0;
        for (int i = 0; i < animatorParamArr.Length; i++)
        {
            animatorParamArr[i].ResetData();
        }
    }

    #endregion
}
