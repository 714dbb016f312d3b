/// <summary>
/// Bot chat flags: BCF_Trade2000 is 1, and BCF_AbandonQuest follows as 2.
/// </summary>
public enum TBotChatFlags
{
    BCF_Trade2000 = 1,
    BCF_AbandonQuest,
}
