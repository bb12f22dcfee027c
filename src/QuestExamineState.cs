/// <summary>
/// Quest status bytes that change the quest record's layout: a quest whose reward has gone out
/// (QuestInfo.QuestStatus.Received, 3) carries its completion time as an extra long.
/// </summary>
public enum QuestExamineState
{
    OnMail = 3,
}
