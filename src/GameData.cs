using System.Collections.Generic;

/// <summary>One data package of a data list config: its name, path and the MD5 of its files.</summary>
public class GameData
{
    public string mName;
    public string mPath;
    public Dictionary<string, string> mFileToMd5 = new Dictionary<string, string>();
}
