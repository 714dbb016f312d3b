using System.Collections.Generic;

/// <summary>A data list config (JSON) of the bundled configs: the packages by name.</summary>
public class GameDataList
{
    public List<GameData> mDataList = new List<GameData>();

    public GameData GetData(string name)
    {
        foreach (GameData data in mDataList)
        {
            if (data.mName == name)
                return data;
        }
        return null;
    }
}
