/*
 * Holds one treasure space's state decoded from a ByteMessage, in one of two layouts. InitWithBm
 * reads the id, the unlock flag and doubleType as a byte. InitPieceWithBm reads the id, the piece
 * rabbit id and the space type before the unlock flag, and takes doubleType as a bool mapped to 1
 * or 0. In both layouts the remaining fields follow only when the space is unlocked, so the reads
 * must stay in the order the message was written.
 */
using UnityEngine;

public class TreasureSpaceInfo
{
    public TreasureSpaceType tsType;
    //0：初始状态，没有直播状态
    //1: 普通视频双倍
    //2：低画质直播双倍
    //3：高画质直播双倍
    public int doubleType;
    public bool isUnlock;
    public bool isEffectPlayed;

    public int remainCount;
    public int rabbitId;
    public int coreId;
    public int lastRabbitId;
    public int lastCoreId;
    public float scoreFactor;
    public float extraFactor;
    public int bestScore;

    public int sysId;
    public int pieceRabbitId;
    public int ap;

    public TreasureSpaceInfo() { }

    public void InitWithBm(ByteMessage bm)
    {
        sysId = bm.readShort();
        isUnlock = bm.readBool();
        doubleType = bm.readByte();

        if (isUnlock)
        {
            isEffectPlayed = bm.readBool();
            remainCount = bm.readInt();
            rabbitId = bm.readInt();
            coreId = bm.readInt();
            lastRabbitId = bm.readInt();
            lastCoreId = bm.readInt();
            scoreFactor = bm.readFloat();
            extraFactor = bm.readFloat();
            bestScore = bm.readInt();
        }
    }

    public void InitPieceWithBm(ByteMessage bm)
    {
        sysId = bm.readShort();
        pieceRabbitId = bm.readInt();
        tsType = (TreasureSpaceType)bm.readInt();
        isUnlock = bm.readBool();

        if (isUnlock)
        {
            isEffectPlayed = bm.readBool();
            doubleType = bm.readBool() ? 1 : 0;
            ap = bm.readInt();
            rabbitId = bm.readInt();
            coreId = bm.readInt();
            lastRabbitId = bm.readInt();
            lastCoreId = bm.readInt();
            scoreFactor = bm.readFloat();
            extraFactor = bm.readFloat();
            bestScore = bm.readInt();
        }
    }

    public int GetTypeOrPieceRabbitId()
    {
        // A nonzero piece rabbit id wins; when it is 0, the numeric value of the space type is
        // returned instead.
        return pieceRabbitId == 0 ? (int)tsType : pieceRabbitId;
    }

}
