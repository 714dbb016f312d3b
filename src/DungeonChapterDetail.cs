using System.Collections.Generic;
using FenteDex;
using T3Sheets;

/// <summary>
/// A story or elite chapter built from its sheet: its labels, each with its dungeons. Every
/// dungeon is registered with DungeonManager by sheet id so the server's records reach it.
/// </summary>
public class DungeonChapterDetail
{
    public DgChapterSheet StaticSheet;
    public List<DungeonGroupDetail> DungeonLabelList = new List<DungeonGroupDetail>();

    public void Init(DgChapterSheet sheet, ref List<uint> dungeonSheetIdList)
    {
        StaticSheet = sheet;
        DungeonLabelList.Clear();
        if (sheet == null || sheet.LabelList == null)
        {
            return;
        }
        foreach (DgChapterSheet.DgLabel label in sheet.LabelList)
        {
            DungeonGroupDetail group = new DungeonGroupDetail(label);
            if (label.DungeonList != null)
            {
                foreach (DgChapterSheet.DgDungeon entry in label.DungeonList)
                {
                    DungeonSheet dungeonSheet = Singleton<SheetManager>.GetInstance().GetDungeonSheet(entry.Dungeon);
                    if (dungeonSheet == null)
                    {
                        continue;
                    }
                    DungeonDetail detail = new DungeonDetail(dungeonSheet, entry.BackgroundPic);
                    group.DungeonDetailList.Add(detail);
                    dungeonSheetIdList.Add(dungeonSheet.sheetID.ID);
                    Singleton<DungeonManager>.GetInstance().AddDungeonDetailToIndexMap(dungeonSheet.sheetID.ID, detail);
                }
            }
            DungeonLabelList.Add(group);
        }
    }

    public int GetLabelCount()
    {
        return DungeonLabelList.Count;
    }

    public DungeonGroupDetail GetGroupDungeonDetail(int labelIndex)
    {
        if (labelIndex < 0 || labelIndex >= DungeonLabelList.Count)
        {
            return null;
        }
        return DungeonLabelList[labelIndex];
    }

    /// <summary>
    /// How many dungeons of the chapter have a first-clear reward waiting.
    /// </summary>
    public int GetGroupFirstReward()
    {
        int count = 0;
        for (int i = 0; i < DungeonLabelList.Count; i++)
        {
            count += DungeonLabelList[i].GetFirstRewardCount();
        }
        return count;
    }

    /// <summary>
    /// The dungeon of that sheet id; labelIndex and dungeonIndex are the search position, so they
    /// point at the dungeon when it is found.
    /// </summary>
    public DungeonDetail GetDungeonDetailBySheetID(uint sheetID, ref int labelIndex, ref int dungeonIndex)
    {
        for (labelIndex = 0; labelIndex < DungeonLabelList.Count; labelIndex++)
        {
            List<DungeonDetail> list = DungeonLabelList[labelIndex].DungeonDetailList;
            for (dungeonIndex = 0; dungeonIndex < list.Count; dungeonIndex++)
            {
                if (list[dungeonIndex] != null && list[dungeonIndex].StaticSheet.sheetID.ID == sheetID)
                {
                    return list[dungeonIndex];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The last unlocked dungeon of the chapter, searching from the last label; null when all are
    /// locked.
    /// </summary>
    public DungeonDetail GetLastUnlockDungeon(ref int labelIndex, ref int dungeonIndex)
    {
        for (int i = DungeonLabelList.Count - 1; i >= 0; i--)
        {
            DungeonDetail detail = DungeonLabelList[i].GetLastUnlockDungeon(ref dungeonIndex);
            if (detail != null)
            {
                labelIndex = i;
                return detail;
            }
        }
        return null;
    }
}
