/// <summary>
/// One function an NPC offers: its text key, the event it fires, the level it needs, whether it
/// is on, and its icon.
/// </summary>
public class NpcFuncItem
{
    public string Description = string.Empty;
    public string Event = string.Empty;
    public string RequestLevel = string.Empty;
    public string Switch = "on";
    public string mAltas = string.Empty;
    public string mSprite = string.Empty;
}
