using System.Collections.Generic;
using T3Sheets;

/// <summary>
/// The items offered at the end of a dungeon and their counts, as the server lists them.
/// </summary>
public class DungeonReward
{
    public List<ItemSheet> CandidateItems = new List<ItemSheet>();
    public List<uint> CandidateItemCount = new List<uint>();

    public void Reset()
    {
        CandidateItems.Clear();
        CandidateItemCount.Clear();
    }
}
