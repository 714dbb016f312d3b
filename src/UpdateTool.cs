using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Common;
using FenteDex;

/// <summary>
/// Downloads from the update service: the data files that differ from the server's data list
/// (from the active server's data path, at most mMaxDownLoadingCount at a time, through cachePath
/// into the local data), the app upgrade, and the packaged server list when the login service
/// does not answer.
/// </summary>
public class UpdateTool : MonoBehaviour
{
    public delegate void UpdateDeglate(bool saveResVer);
    public delegate void LoadDelegate(WWW asset);

    public UpdateDeglate OnDoUpdateSelfComplete;
    public string cachePath;
    public List<DataInfo> mDownData = new List<DataInfo>();
    public int mMaxDownLoadingCount = 4;
    public int mTotalDownLoadCount;

    private static UpdateTool mInst;

    public static UpdateTool instance
    {
        get
        {
            if (mInst == null)
            {
                GameObject go = new GameObject("Update");
                DontDestroyOnLoad(go);
                mInst = go.AddComponent<UpdateTool>();
            }
            return mInst;
        }
    }

    void OnDestroy()
    {
        mInst = null;
    }

    public void DoUpdateSelf()
    {
        StartCoroutine(DownLoadData());
    }

    IEnumerator DownLoadData()
    {
        string root = PluginTool.instance.GetAndroidResPath();
        // The local file list that UpdateControllerEx compares with the server's: each file written
        // is recorded in it with the server's MD5, so a later version that lists it unchanged
        // does not download it again.
        string listPath = StreamingLoader.GetBasePath(StreamingLoader.PathType.Type_WriteLocalNoWWW) + "/FileList.t3lk";
        DataListInfo localList = File.Exists(listPath) ? LitJson.JsonMapper.ToObject<DataListInfo>(File.ReadAllText(listPath)) : new DataListInfo();
        bool ok = true;
        int done = 0;
        List<KeyValuePair<DataInfo, WWW>> loading = new List<KeyValuePair<DataInfo, WWW>>();
        int next = 0;
        while (next < mDownData.Count || loading.Count > 0)
        {
            while (next < mDownData.Count && loading.Count < mMaxDownLoadingCount)
            {
                DataInfo data = mDownData[next++];
                loading.Add(new KeyValuePair<DataInfo, WWW>(data, new WWW(RealSingleton<ServiceManager>.GetInstance().DataPath + data.mDataPath)));
            }
            yield return 0;
            foreach (KeyValuePair<DataInfo, WWW> item in loading.ToArray())
            {
                if (!item.Value.isDone)
                {
                    continue;
                }
                loading.Remove(item);
                if (!string.IsNullOrEmpty(item.Value.error))
                {
                    Debug.LogError("Download " + item.Value.url + " failed: " + item.Value.error);
                    ok = false;
                }
                else
                {
                    string temp = cachePath + Path.GetFileName(item.Key.mDataPath);
                    string target = root + item.Key.mDataPath;
                    Directory.CreateDirectory(cachePath);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.WriteAllBytes(temp, item.Value.bytes);
                    File.Copy(temp, target, true);
                    File.Delete(temp);
                    DataInfo info = localList.AddDataInfo(item.Key.mType, item.Key.mDataPath, item.Key.mDataMD5);
                    info.mSize = item.Key.mSize;
                    info.mStreamFile = false;
                    File.WriteAllText(listPath, LitJson.JsonMapper.ToJson(localList));
                }
                item.Value.Dispose();
                ++done;
                ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateProgressChange);
                if (e != null)
                {
                    e.SetID(GameEventID.GEUpdateProgressChange);
                    e.AddParameter(mTotalDownLoadCount > 0 ? (float)done / mTotalDownLoadCount : 1.0f);
                }
            }
        }
        mDownData.Clear();
        if (OnDoUpdateSelfComplete != null)
        {
            OnDoUpdateSelfComplete(ok);
        }
    }

    /// <summary>
    /// Downloads the app upgrade into cachePath.
    /// </summary>
    public IEnumerator HttpDownLoad(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Download " + url + " failed: " + www.error);
            yield break;
        }
        Directory.CreateDirectory(cachePath);
        File.WriteAllBytes(cachePath + Path.GetFileName(new System.Uri(url).LocalPath), www.bytes);
    }

    /// <summary>
    /// Reads the server list packaged with the client (StreamingAssets/serverlist.json).
    /// </summary>
    public void LoadServerList(LoadDelegate onComplete)
    {
        StartCoroutine(LoadServerListAsset(onComplete));
    }

    IEnumerator LoadServerListAsset(LoadDelegate onComplete)
    {
        WWW www = new WWW(StreamingLoader.GetBasePath(StreamingLoader.PathType.Type_StreamingAssets) + "serverlist.json");
        yield return www;
        onComplete(www);
    }
}
