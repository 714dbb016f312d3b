using System.Collections.Generic;
using UnityEngine;
using FenteDex;

/// <summary>
/// Where the loaded models of characters live (a root kept across scenes), and the model of the
/// character chosen on the select screen, handed on to the user's entity.
/// </summary>
public class CharacterSpawnManager : Singleton<CharacterSpawnManager>
{
    private GameObject mRoot;

    public PlayerSpawn SelectObjectSpawn;

    public GameObject getmRoot()
    {
        if (mRoot == null)
        {
            mRoot = new GameObject("CharacterSpawnRoot");
            Object.DontDestroyOnLoad(mRoot);
        }
        return mRoot;
    }

    public void RemoveObjectSpawn()
    {
        if (SelectObjectSpawn != null)
        {
            SelectObjectSpawn.Destroy();
            SelectObjectSpawn.Reset();
            SelectObjectSpawn = null;
        }
    }

    /// <summary>
    /// Destroys the loaded models of a faction.
    /// </summary>
    public void ClearAll(int faction)
    {
        List<SpawnData> list = Singleton<SpawnDataManager>.GetInstance().GetSpawns(faction);
        if (list == null)
        {
            return;
        }
        foreach (SpawnData spawn in list)
        {
            spawn.Destroy();
        }
    }
}
