using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The Android plug-in's file side: the package's data (StreamingAssets) and the app's writable
/// folder, and copying the one into the other.
/// </summary>
public class PluginTool
{
    private static PluginTool mInst = new PluginTool();
    public static PluginTool instance { get { return mInst; } }

    public int VersionCode;
    private List<string> mCopyFiles = new List<string>();

    static string PackagePath()
    {
        return Path.Combine(Application.dataPath, "StreamingAssets");
    }

    public string GetAndroidResPath()
    {
        return Application.persistentDataPath + "/";
    }

    public bool HasDataFile(string dir)
    {
        return Directory.Exists(Path.Combine(PackagePath(), dir));
    }

    /// <summary>Lists the package's files below dir (paths from the package root); their number.</summary>
    public int BeginCopyDataFiles(string dir)
    {
        mCopyFiles.Clear();
        string root = PackagePath();
        if (HasDataFile(dir))
        {
            foreach (string file in Directory.GetFiles(Path.Combine(root, dir), "*", SearchOption.AllDirectories))
                mCopyFiles.Add(Path.GetRelativePath(root, file).Replace('\\', '/'));
        }
        return mCopyFiles.Count;
    }

    public string GetCopyFile(int index)
    {
        return mCopyFiles[index];
    }

    public void CopyAFile(string file, string destPath)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(destPath));
        File.Copy(Path.Combine(PackagePath(), file), destPath, true);
    }
}
