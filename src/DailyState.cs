/// <summary>
/// A daily task's quest_state (the values of Common.enQuestState).
/// </summary>
public enum DailyState
{
    DAILY_STATE_RUNNING = 2,
    DAILY_STATE_COMPLETED = 3,
}
