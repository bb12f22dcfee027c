/*
 * Holds treasure-space state read from ByteMessage packets: one info each for gold, energy and
 * box, plus a list of piece entries. curType, curPieceIndex and bigType record which entry is
 * selected, set through SetCurType or SetCurPiece. GetTSInfo returns the info matching curType.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureSpaceManager : MonoBehaviour
{
    public TreasureBigType bigType;
    public bool isDoubleGold;
    public TreasureSpaceType curType;
    public TreasureSpaceInfo treasureGoldInfo;
    public TreasureSpaceInfo treasureEnergyInfo;
    public TreasureSpaceInfo treasureBoxInfo;
    public int pieceRemainCount;
    public bool pieceIsDoubleCount;
    public int curPieceIndex;
    public List<TreasureSpaceInfo> pieceList = new List<TreasureSpaceInfo>();

    public static TreasureSpaceManager getInstance()
    {
        // The instance is fetched from Singleton by the name TreasureSpaceManager; the as cast
        // gives null if the stored object is another type.
        TreasureSpaceManager mgr = Singleton.getInstance("TreasureSpaceManager") as TreasureSpaceManager;
        return mgr;
    }

    public void InitTSData(ByteMessage bm)
    {
        // Reads must follow the packet layout: one shared ap value first, then the gold, energy
        // and box infos in that order, each tagged with its type and the same ap.
        int ap = bm.readInt();
        //黄金藏宝阁
        treasureGoldInfo = new TreasureSpaceInfo();
        treasureEnergyInfo = new TreasureSpaceInfo();
        treasureBoxInfo = new TreasureSpaceInfo();
        treasureGoldInfo.InitWithBm(bm);
        treasureGoldInfo.tsType = TreasureSpaceType.Gold;
        treasureGoldInfo.ap = ap;
        //体力藏宝阁
        treasureEnergyInfo.InitWithBm(bm);
        treasureEnergyInfo.tsType = TreasureSpaceType.Energy;
        treasureEnergyInfo.ap = ap;
        //宝箱藏宝阁
        treasureBoxInfo.InitWithBm(bm);
        treasureBoxInfo.tsType = TreasureSpaceType.Box;
        treasureBoxInfo.ap = ap;
    }

    public void InitTSData4Piece(ByteMessage bm)
    {
        // Replaces the whole piece list with a remaining count, a double flag, then an array
        // length followed by that many entries.
        pieceList.Clear();
        pieceRemainCount = bm.readInt();
        pieceIsDoubleCount = bm.readBool();
        int count = bm.readArrLength();
        for (int i = 0; i < count; i++)
        {
            TreasureSpaceInfo info = new TreasureSpaceInfo();
            info.InitPieceWithBm(bm);
            pieceList.Add(info);
        }

    }

    /// <summary>
    /// Any type other than Gold or Energy falls through to the box info.
    /// </summary>
    public TreasureSpaceInfo GetTSInfo()
    {
        if (curType == TreasureSpaceType.Gold)
        {
            return treasureGoldInfo;
        }
        else if (curType == TreasureSpaceType.Energy)
        {
            return treasureEnergyInfo;
        }
        else
        {
            return treasureBoxInfo;
        }
    }

    public void SetCurType(int type)
    {
        curType = (TreasureSpaceType)type;
        // -1 marks that no piece entry is selected.
        curPieceIndex = -1;
        bigType = TreasureBigType.TreasureSpace;
    }

    public void SetCurPiece(int index)
    {
        curPieceIndex = index;
        // The piece's own type picks which of the three infos it replaces, so GetTSInfo then
        // returns this entry; index must be within pieceList.
        curType = pieceList[curPieceIndex].tsType;
        if (curType == TreasureSpaceType.Gold)
        {
            treasureGoldInfo = pieceList[curPieceIndex];
        }
        else if (curType == TreasureSpaceType.Energy)
        {
            treasureEnergyInfo = pieceList[curPieceIndex];
        }
        else
        {
            treasureBoxInfo = pieceList[curPieceIndex];
        }
        bigType = TreasureBigType.RabbitPiece;  
    }
}
