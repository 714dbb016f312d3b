using UnityEngine;
using FenteDex;
public class StreamingLoader
{
    static bool mUseLocalPath = false;
    static public bool useLocalPath { get { return mUseLocalPath; } set { mUseLocalPath = value; } }
    public static bool mLoadSrvListUrl = false;
    private static string __WebAssetbundleBasePath = string.Empty;
    private static string mStreamingDataPath = string.Empty;

    private static string mWriteLocalDataPath = string.Empty;
    public static string GetResPath(string resPath)
    {
        string filePath = string.Format("{0}/{1}", GetBasePath(PathType.Type_WriteLocalNoWWW), resPath);
        if (System.IO.File.Exists(filePath))
        {
            return string.Format("{0}{1}", BasePath(false), resPath);
        }
        return string.Format("{0}{1}", BasePath(true), resPath);
    }
    public enum PathType
    {
        Type_StreamingData,
        Type_StreamingAssets,
        Type_WriteLocal,

        Type_Server,
        
        Type_WriteLocalNoWWW,
    }

    static string BasePath(bool useAssets)
    {
        if(mLoadSrvListUrl)
        {
            return GetBasePath(PathType.Type_StreamingAssets);
        }
        if (useAssets)
        {
            return GetBasePath(PathType.Type_StreamingData);
        }
        else if (mUseLocalPath)
        {
            return GetBasePath(PathType.Type_WriteLocal);
        }
#if UNITY_EDITOR
        return string.Format("file://{0}/StreamingAssets/{1}/", Application.dataPath, "DataAndroid");
#else
        return __WebAssetbundleBasePath;
#endif
    }

    public static string GetBasePath(PathType pathType)
    {
        switch (pathType)
        {
            case PathType.Type_StreamingData:
                if (string.IsNullOrEmpty(mStreamingDataPath))
                {
                    mStreamingDataPath = string.Format("jar:file://{0}!/assets/{1}/", Application.dataPath, "DataAndroid");
                }
                return mStreamingDataPath;
            case PathType.Type_StreamingAssets:
                return string.Format("jar:file://{0}!/assets/", Application.dataPath);
            case PathType.Type_WriteLocal:
                if (string.IsNullOrEmpty(mWriteLocalDataPath))
                {
                    mWriteLocalDataPath = string.Format("file://{0}{1}/", PluginTool.instance.GetAndroidResPath(), "DataAndroid");
                }
                return mWriteLocalDataPath;
            case PathType.Type_WriteLocalNoWWW:
                return string.Format("{0}{1}", PluginTool.instance.GetAndroidResPath(), "DataAndroid");
            case PathType.Type_Server:
#if UNITY_EDITOR
                return string.Format("file://{0}/StreamingAssets/{1}/", Application.dataPath, "DataAndroid");
#else
                return __WebAssetbundleBasePath;
#endif
            default:
#if UNITY_EDITOR || UNITY_STANDALONE_WIN
                return string.Format("file://{0}/StreamingAssets/{1}/", Application.dataPath, "DataAndroid");
#else
                return __WebAssetbundleBasePath;
#endif
        }
    }
    public static void SetAssetbundlePath()
    {
        __WebAssetbundleBasePath = string.Format("{0}{1}/", RealSingleton<ServiceManager>.GetInstance().DataPath, "DataAndroid");
    }
}
