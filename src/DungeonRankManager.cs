using System.Collections.Generic;
using FenteDex;
using T3Sheets;

/// <summary>
/// The fastest clears of each dungeon, by dungeon sheet id, for the clear record window
/// (PCR_CaliculateRecord).
/// </summary>
public class DungeonRankManager : Singleton<DungeonRankManager>
{
    public struct SDunRankInfo
    {
        public ulong charId;
        public string charName;
        public float dunCleanSeconds;
    }

    private Dictionary<uint, SDunRankInfo[]> mDunRankInfos = new Dictionary<uint, SDunRankInfo[]>();

    /// <summary>
    /// The records of a dungeon, fastest first; null when none are known.
    /// </summary>
    public SDunRankInfo[] GetDunRankInfos(DungeonSheet sheet)
    {
        SDunRankInfo[] infos = null;
        mDunRankInfos.TryGetValue(sheet.sheetID.ID, out infos);
        return infos;
    }
}
