using System.Collections.Generic;
using FenteDex;

/// <summary>
/// The model loads of the scene by faction (EntityFactionType).
/// </summary>
public class SpawnDataManager : Singleton<SpawnDataManager>
{
    private Dictionary<int, List<SpawnData>> mSpawns = new Dictionary<int, List<SpawnData>>();

    public void Add(int faction, SpawnData spawn)
    {
        List<SpawnData> list;
        if (!mSpawns.TryGetValue(faction, out list))
        {
            list = new List<SpawnData>();
            mSpawns[faction] = list;
        }
        if (!list.Contains(spawn))
        {
            list.Add(spawn);
        }
    }

    public List<SpawnData> GetSpawns(int faction)
    {
        List<SpawnData> list;
        return mSpawns.TryGetValue(faction, out list) ? list : null;
    }

    /// <summary>
    /// Forgets the loads of a faction; they are reset.
    /// </summary>
    public void Clear(int faction)
    {
        List<SpawnData> list = GetSpawns(faction);
        if (list == null)
        {
            return;
        }
        foreach (SpawnData spawn in list)
        {
            spawn.Reset();
        }
        list.Clear();
    }
}
