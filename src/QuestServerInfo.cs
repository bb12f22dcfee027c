/// <summary>
/// One quest record from the server (4000 quest list and the quest replies): id, status byte
/// (QuestInfo.QuestStatus), progress, and for received quests the completion time.
/// </summary>
public class QuestServerInfo
{
    public int id;
    public byte status;
    public int param;
    public long dataLong;
}
