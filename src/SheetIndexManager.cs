/*
 * Reads a text index of sheet ids and names and keeps it both ways, so each can be looked up from
 * the other.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The sheet index: each sheet's id and name, one sheet a line ("id name").
/// </summary>
public class SheetIndexManager
{
    Dictionary<uint, string> mNames = new Dictionary<uint, string>();
    Dictionary<string, uint> mIds = new Dictionary<string, uint>();

    public bool LoadSheetIndex(byte[] data)
    {
        mNames.Clear();
        mIds.Clear();
        if (data == null)
        {
            return false;
        }
        string[] lines = Encoding.UTF8.GetString(data).Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            // Splits on any whitespace. Blank lines are skipped, and anything other than two
            // columns with an unsigned id stops the load.
            string[] cols = lines[i].Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
            uint id;
            if (cols.Length == 0)
            {
                continue;
            }
            if (cols.Length != 2 || !uint.TryParse(cols[0], out id))
            {
                // The reported number counts from 1, and the lines before it stay loaded.
                Debug.LogError("sheet index: bad line " + (i + 1));
                return false;
            }
            mNames[id] = cols[1];
            // When a name is given two ids, the later one wins here, while mNames keeps both ids.
            mIds[cols[1]] = id;
        }
        return true;
    }

    public string GetName(uint id)
    {
        string name;
        mNames.TryGetValue(id, out name);
        return name;
    }

    /// <summary>
    /// 0 for a name that is not in the index.
    /// </summary>
    public uint GetID(string name)
    {
        uint id = 0;
        if (name != null)
        {
            mIds.TryGetValue(name, out id);
        }
        return id;
    }

    public IEnumerable<string> Names { get { return mIds.Keys; } }
}
