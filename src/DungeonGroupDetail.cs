using System.Collections.Generic;
using T3Sheets;

/// <summary>
/// A label of a chapter: its dungeons in sheet order.
/// </summary>
public class DungeonGroupDetail
{
    public DgChapterSheet.DgLabel StaticSheet;
    public List<DungeonDetail> DungeonDetailList = new List<DungeonDetail>();

    public DungeonGroupDetail(DgChapterSheet.DgLabel sheet)
    {
        StaticSheet = sheet;
    }

    public int GetDungeonCount()
    {
        return DungeonDetailList.Count;
    }

    /// <summary>
    /// How many dungeons of the label have a first-clear reward waiting.
    /// </summary>
    public int GetFirstRewardCount()
    {
        int count = 0;
        for (int i = 0; i < DungeonDetailList.Count; i++)
        {
            if (DungeonDetailList[i] != null && DungeonDetailList[i].HasFirstReward())
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// The last unlocked dungeon and its index; null, with index unchanged, when all are locked.
    /// </summary>
    public DungeonDetail GetLastUnlockDungeon(ref int index)
    {
        for (int i = DungeonDetailList.Count - 1; i >= 0; i--)
        {
            if (DungeonDetailList[i] != null && !DungeonDetailList[i].IsLocked())
            {
                index = i;
                return DungeonDetailList[i];
            }
        }
        return null;
    }
}
