using System.Collections.Generic;
using System.IO;
using FenteDex;

/// <summary>
/// Where the packed data files are unpacked in local storage and whether they must be written
/// again (their MD5 changed).
/// </summary>
public class UnZipFileManager : Singleton<UnZipFileManager>
{
    public class UnZipInfo
    {
        public string unFilePath;
        public bool need;
    }

    private Dictionary<string, UnZipInfo> mInfos = new Dictionary<string, UnZipInfo>();

    public void AddUnZipInfo(string name, string unFilePath, bool need)
    {
        UnZipInfo info = new UnZipInfo();
        info.unFilePath = unFilePath;
        info.need = need;
        mInfos[name] = info;
    }

    public UnZipInfo GetUnZipInfo(string name)
    {
        UnZipInfo info;
        mInfos.TryGetValue(name, out info);
        return info;
    }

    public void WriteFile(string path, byte[] bytes)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
    }

    public void Clear()
    {
        mInfos.Clear();
    }
}
