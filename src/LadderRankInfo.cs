/// <summary>
/// Decodes one ladder rank entry: a type byte comes first, then level, star and id for Outside
/// entries, or number, score and id for all others.
/// </summary>
public class LadderRankInfo
{
	public LadderRankInfo()
	{
	}

	public LadderPositionType groupType;
	public byte ladderStar;
	public byte ladderLv;
	public short ladderNo;
	public short ladderScore;
	public int ladderId;

	public LadderRankInfo(ByteMessage bm)
	{
		Init(bm);
	}

	public void Init(ByteMessage bm)
	{
		groupType = (LadderPositionType)bm.readByte();
		if (groupType == LadderPositionType.Outside)
		{
			ladderLv = bm.readByte();
			ladderStar = bm.readByte();
			ladderId = bm.readInt();
		}
		else
		{
			ladderNo = bm.readShort();
			ladderScore = bm.readShort();
			ladderId = bm.readInt();
		}
	}
}
