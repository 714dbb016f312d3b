using System.Collections.Generic;
using System.IO;

/// <summary>
/// A data list (FileList, JSON): every data file with its MD5. Comparing the lists of the
/// package, of local storage and of the server gives what to copy, download and remove.
/// </summary>
public class DataListInfo
{
    public List<DataInfo> mDataList = new List<DataInfo>();

    public DataInfo GetDataInfo(DataListType type, string path)
    {
        foreach (DataInfo info in mDataList)
        {
            if (info.mType == type && info.mDataPath == path)
                return info;
        }
        return null;
    }

    /// <summary>Adds the file, or updates its MD5 when it is listed already.</summary>
    public DataInfo AddDataInfo(DataListType type, string path, string md5)
    {
        DataInfo info = GetDataInfo(type, path);
        if (info == null)
        {
            info = new DataInfo();
            info.mType = type;
            info.mDataPath = path;
            mDataList.Add(info);
        }
        info.mDataMD5 = md5;
        return info;
    }

    static DataInfo Find(DataListInfo list, DataInfo other)
    {
        return list == null ? null : list.GetDataInfo(other.mType, other.mDataPath);
    }

    /// <summary>
    /// down: server files that local storage lacks or has with another MD5; remove: local files
    /// the server no longer lists.
    /// </summary>
    public static void GetDiff(ref List<DataInfo> down, ref List<DataInfo> remove, DataListInfo local, DataListInfo server)
    {
        down.Clear();
        remove.Clear();
        foreach (DataInfo info in server.mDataList)
        {
            DataInfo mine = Find(local, info);
            if (mine == null || mine.mDataMD5 != info.mDataMD5)
                down.Add(info);
        }
        foreach (DataInfo info in local.mDataList)
        {
            if (Find(server, info) == null)
                remove.Add(info);
        }
    }

    /// <summary>
    /// list: the packaged files that the local list (made when there is none) lacks or has with
    /// another MD5, marked as packaged. True when the package brings no data (a mini client).
    /// </summary>
    public static bool GetStreamingAssetsDiff(ref List<DataInfo> list, ref DataListInfo local, DataListInfo streaming)
    {
        if (local == null)
            local = new DataListInfo();
        foreach (DataInfo info in streaming.mDataList)
        {
            DataInfo mine = Find(local, info);
            if (mine == null || mine.mDataMD5 != info.mDataMD5)
            {
                info.mStreamFile = true;
                list.Add(info);
            }
        }
        return streaming.mDataList.Count == 0;
    }

    /// <summary>Whether every listed file not in the package is in local storage.</summary>
    public static bool CheckAllRes(DataListInfo info)
    {
        string root = PluginTool.instance.GetAndroidResPath();
        foreach (DataInfo data in info.mDataList)
        {
            string path = root + data.mDataPath;
            if (!data.mStreamFile && !File.Exists(path) && !Directory.Exists(path))
                return false;
        }
        return true;
    }
}
