/// <summary>
/// Quest states from one: can accept, condition met, then finished at three.
/// </summary>
public enum EPBQuestState
{
    pbqsCanAccept = 1,
    pbqsConditionMet,
    pbqsFinished,
}
