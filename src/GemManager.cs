using Common;
using FenteDex;
using T3Sheets;

/// <summary>
/// Gem lookups for the gem window.
/// </summary>
public class GemManager : Singleton<GemManager>
{
    /// <summary>
    /// The gem window shows the sockets of GemSlotManager, so opening it asks the server for them.
    /// </summary>
    public void ShowGemWindow()
    {
        Singleton<GemSlotManager>.GetInstance().SendGemStateRequest();
    }

    /// <summary>
    /// The gem item of a property and level, or null.
    /// </summary>
    public ItemSheet GetGemItemSheetByTypeAndLevel(TGemType type, int level)
    {
        foreach (string name in Singleton<SheetIndexManager>.GetInstance().Names)
        {
            if (!name.EndsWith(".sitem"))
            {
                continue;
            }
            ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(name);
            if (sheet != null && sheet.m_ItemType == TItemType.Gem && (int)sheet.gemType == (int)type && sheet.gemLevel == level)
            {
                return sheet;
            }
        }
        return null;
    }
}
