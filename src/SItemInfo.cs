/// <summary>
/// A reward of a timed activity: count of an item sheet; isPercentFormat when the count is a
/// percentage.
/// </summary>
public class SItemInfo
{
    public uint itemSheetId;
    public int count;
    public bool isPercentFormat;
}
