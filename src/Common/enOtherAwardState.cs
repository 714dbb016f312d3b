namespace Common
{
    /// <summary>
    /// PBQuest.award_state of achievement, login and VIP quests (0 not reached yet).
    /// </summary>
    public enum enOtherAwardState
    {
        enCanAward = 1,
        enAwarded = 2,
    }
}
