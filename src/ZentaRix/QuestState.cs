namespace ZentaRix
{
    /// <summary>
    /// PBQuest.quest_state of a story quest: the values of Common.enQuestState.
    /// </summary>
    public enum QuestState
    {
        QUEST_STATE_READY = 1,
        QUEST_STATE_RUNNING = 2,
        QUEST_STATE_COMMIT = 3,

        QusetState_InProgress = QUEST_STATE_RUNNING,
    }
}
