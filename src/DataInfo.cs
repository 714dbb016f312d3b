/// <summary>
/// One file of a data list: its path below the Android resource root (DataAndroid/...), MD5 and
/// size, and whether it is read from the packaged StreamingAssets rather than local storage.
/// </summary>
public class DataInfo
{
    public DataListType mType;
    public string mDataPath;
    public string mDataMD5;
    public uint mSize;
    public bool mStreamFile;
}
