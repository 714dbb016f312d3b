public enum EPBQuestState
{
    pbqsCanAccept = 0,
    pbqsConditionMet,
    pbqsFinished,
}
