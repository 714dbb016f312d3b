/// <summary>
/// Bot chat service kinds; botsvcClickMenu, zero, is the only member.
/// </summary>
public enum EBotChatServiceType
{
    botsvcClickMenu = 0,
}
