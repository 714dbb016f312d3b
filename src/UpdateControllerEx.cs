/*
 * Runs the client's startup resource update and then hands off to game loading. BeginUpdate loads
 * the language file and makes sure a local file list exists, then requests the server list. When
 * the GEUIUpdateShardList event arrives, OnRequestDomain checks the app-upgrade code and compares
 * saved and server resource versions. When a download is needed, the server FileList is diffed
 * against the local one and the changed entries go to UpdateTool. Success and failure both end in
 * LoadGameControl, whose completion shows the login window and destroys this object and its
 * helpers. Message-box callback strings name the UpdateCon object and one of this class's methods.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Common;
using FenteDex;
// 更新控制
// 写文件、管理文件 把某些类型的文件如何存放到指定的位置，写一个函数
// 目标是只更新ass文件
// 每个平台的编辑器下有个名字叫FileList的文件，它记录了所有文件的Md5加密字符串、以及文件大小
// 对比这个文件和本地的差异，找到需要更新的内容
public class UpdateControllerEx : MonoBehaviour
{
	// 本地的资源存储信息
	public DataListInfo mLocalDataListInfo = null;
	// 服务器的资源存储信息
	private DataListInfo mServerDataListInfo = null;

	/// <summary>
	/// Starts false, so the first BeginUpdate waits 0.1 seconds before showing the load panel.
	/// BeginUpdateNow sets it true, so any later call shows the panel at once.
	/// </summary>
	private bool mMovePlaying = false;

	/// <summary>
	/// GetDiff fills this through its ref parameter, alongside UpdateTool's download list.
	/// OnDestroy clears it.
	/// </summary>
	private List<DataInfo> mRemoveData = new List<DataInfo>();

	public static UpdateControllerEx instance
	{
		// Creates the GameObject lazily on first access and keeps it across scene loads. Its name,
		// UpdateCon, is the same name the message-box callback strings below use.
		get
		{
			if (mInst == null)
			{
                GameObject go = new GameObject("UpdateCon");
                DontDestroyOnLoad(go);
				mInst = go.AddComponent<UpdateControllerEx>();
			}
			return mInst;
		}
	}
	
	private static UpdateControllerEx mInst = null;
	
	void Awake()
	{
        // OnRequestDomain runs only through this subscription, after the server-list request made
        // in StartRequestDomain raises GEUIUpdateShardList.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIUpdateShardList, OnRequestDomain);
	}
	
	void OnDestroy()
	{
		// Clearing the static reference means the next access to instance builds a fresh
		// GameObject instead of returning a destroyed one.
		mInst = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIUpdateShardList, OnRequestDomain);
		mLocalDataListInfo = null;
		mServerDataListInfo = null;
		mRemoveData.Clear();
	}
	
	void Update()
	{
        // HttpAccessor is advanced once per frame with the frame time, so its requests only
        // progress while this component exists.
        Singleton<HttpAccessor>.GetInstance().OnUpdate(Time.deltaTime);
	}
	
	/// <summary>
	/// 统一接口:开始更新客户端资源
	/// </summary>
	public void BeginUpdate()
	{
        xyjClient.mGameEnable = true;
        ClientCommon.Log("BeginUpdate");
        // 如果当前是白天模式，那么tween会播放，当此UI黑屏后，此tween要停止，等到夜晚模式的tween播放
        if (mMovePlaying)
        {
            ShowLoadScenePanel();
        }
        else
        {
            // Invoke looks the method up by its name string, so renaming ShowLoadScenePanel would
            // silently break this delayed call.
            Invoke("ShowLoadScenePanel", 0.1f);      
        }
	}

    void ShowLoadScenePanel()
    {
        StartCoroutine(BeginUpdateNow());
    }

    IEnumerator BeginUpdateNow()
    {
        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GELoadSceneChangeBackTexture);
        if (eve != null)
        {
            eve.SetID(GameEventID.GELoadSceneChangeBackTexture);
            eve.AddParameter(true);
        }
        
        // Defers the rest of the start-up by one frame, after the back-texture event has been
        // queued.
        yield return 0;
        mMovePlaying = true;
        // 加载多语言文件
        if (LoadSystemLang() == false)
        {
            // Without the language phrases the update steps are skipped entirely, and the game
            // loads from whatever local data is present.
            UpdateFailed(string.Empty);
            yield break;
        }
        // 检测资源
        DetectData();
    }

    protected bool LoadSystemLang()
	{
        ClientCommon.Log("LoadSystemLang");
		// Reads the phrase file from Resources rather than from the write path, because it has to
		// be available before any update has run.
		UnityEngine.Object obj = Resources.Load(PkgSetting.NameSystemLang);
		
		if (obj == null)
		{
			Debug.LogError(PkgSetting.NameSystemLang + " Not Found!!!");
			return false;
		}
		
		TextAsset textAsset = obj as TextAsset;
        if (textAsset == null)
        {
            Debug.LogError(PkgSetting.NameSystemLang + " Not Found!!!");
            return false;
        }
		
		ScriptsLoader.LoadSystemLangPhraseFile(textAsset.bytes);

		return true;
	}
	
	protected void DetectData()
	{
		ClientCommon.Log("DetectData");
        PluginTool.instance.VersionCode = xyjClient.mResVersion.AppVersionInt;
		// This path is the same one UpdateLocalDataListInfo reads later, so both methods look at
		// the same local file list.
		string localInfoPathRoot = StreamingLoader.GetBasePath(StreamingLoader.PathType.Type_WriteLocalNoWWW) + "/FileList.t3lk";
		bool localInfo = File.Exists(localInfoPathRoot);
		// PlayerPrefs.GetInt returns 0 for a missing key, so a first launch counts as a version
		// change whenever the app version is nonzero.
		int AppVersionSave = PlayerPrefs.GetInt(xyjClient.GetClientVersionName());
		if (AppVersionSave != xyjClient.mResVersion.AppVersionInt || !localInfo)
		{
			// 预防当覆盖安装的时候，拿着旧资源和新
			PlayerPrefs.SetString("serverlist", string.Empty);
            // The completion callback is set before CopyFileList, so that the domain request runs
            // only after the bundled file list has been copied.
            InstallDataControl.instance.OnInstallComplete = new InstallDataControl.VOIDDeglate(StartRequestDomain);
            InstallDataControl.instance.CopyFileList();
		}
		else
		{
			StartRequestDomain();
		}
	}
	
	private void CopyAllFiles()
	{
        // Uses the same installer as DetectData but points its completion at the app-upgrade step,
        // and CopyBegin(true) starts the copy.
        InstallDataControl.instance.OnInstallComplete = new InstallDataControl.VOIDDeglate(OnInstallComplete);

        InstallDataControl.instance.CopyBegin(true);
	}

    private void OnInstallComplete()
    {
        ClientCommon.Log("OnInstallComplete");
		if (RealSingleton<ServiceManager>.GetInstance().AppUpgradeAddr.Contains("store=true"))
		{
			int lens = RealSingleton<ServiceManager>.GetInstance().AppUpgradeAddr.Length;
			string realURL = RealSingleton<ServiceManager>.GetInstance().AppUpgradeAddr.Substring(0, lens-11);
            Singleton<WebViewManager>.GetInstance().LoadURL(realURL);
		}
		else
		{
	        UpdateTool.instance.cachePath = StreamingLoader.GetBasePath(StreamingLoader.PathType.Type_WriteLocalNoWWW) + "/temp/";
	        // Not a store link, so the upgrade package is downloaded into the temp folder under
	        // the writable path.
	        StartCoroutine(UpdateTool.instance.HttpDownLoad(RealSingleton<ServiceManager>.GetInstance().AppUpgradeAddr));
		}
    }
    
    public void StartRequestDomain()
    {
        ClientCommon.Log("StartRequestDomain");
        GameUIManager.instance.ShowWindow("PLS_LoadScene", true);
        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateTopTextChange);
        if (eve != null)
        {
            eve.AddParameter(T3StringManager.StringManagerParser.instance().GetCClauseStr("UPDATE_DETECTING"));
        }

        ClientCommon.Log("StartRequestDomain");
		// With no list URL configured, only a warning is logged and no request is sent, so
		// OnRequestDomain is not reached from this call.
		if (LoginManager.GetInstance().DomainSettings == null || string.IsNullOrEmpty(LoginManager.GetInstance().DomainSettings.SrvListUrl))
		{
            Debug.LogWarning(" 此处应该配置一个写在代码里的 url!!!!!!!!!!!!!!! ");
		}
		else
        {
            LoginManager.GetInstance().RequestServerList(LoginManager.GetInstance().DomainSettings.SrvListUrl, xyjClient.mResVersion.AppVersionInt);
        }
    }
    
    private void OnRequestDomain(ClientEvent eve)
    {
        ClientCommon.Log("OnRequestDomain");
        // The asset-bundle path is set first so that the file-list download and the resource
        // checks that follow use it.
        StreamingLoader.SetAssetbundlePath();
        if (RealSingleton<ServiceManager>.GetInstance().AppForceUpgrade == ServiceManager.EControlCode.CC_AppForceUpgrade)
        {
            string txtOK = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_UPDATE_TITLE");
            string txtCancel = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_UPDATE_OK");
            string txtContent = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_FORCEUPDATE");
            // A forced upgrade offers a single button, whose callback is ForceUpdateClient. The
            // early return stops StartUpdate from running.
            SystemMessageBox.ShowCancel(txtOK, txtContent, txtCancel, "UpdateCon:ForceUpdateClient:");
            if (Debug.isDebugBuild)
            {
                ClientCommon.Log(" 提示版本号过低，请更新应用程序, 强制更新; ");
            }
            return;
        }
        else if (RealSingleton<ServiceManager>.GetInstance().AppForceUpgrade == ServiceManager.EControlCode.CC_AppCanUpgrade)
        {
            string txtOK = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_UPDATE_TITLE");            
            string txtOKBtn = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_UPDATE_OK");
            string txtCancelBtn = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_UPDATE_CANCEL");
            string txtContent = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_ADVICEUPDATE");
            // A suggested upgrade offers two buttons, with StartUpdate and ForceUpdateClient as
            // their callbacks, so the player can skip the upgrade and carry on with the resource
            // update.
            SystemMessageBox.ShowCancelAndOther(txtOK, txtContent, txtCancelBtn, txtOKBtn, "UpdateCon:StartUpdate:", "UpdateCon:ForceUpdateClient:");
            if (Debug.isDebugBuild)
            {
                ClientCommon.Log(" 提示版本号过低，请更新应用程序, 推荐更新; ");
            }
            return;
        }
        StartUpdate();
    }
    
    public void StartUpdate(string param="")
    {
        ClientCommon.Log("StartUpdate");
        // An invalid active server gives no server version to compare against, so the local
        // resources are loaded as they are.
        if (RealSingleton<ServiceManager>.GetInstance().ActiveServerID <= 0)
        {
            ClientCommon.Log("################################## active server is invalid!");
			UpdateFailed(string.Empty);
            return;
        }
        // 用头的版本号对比当前版本号，判定是否该进行资源更新
        int LastResVer = PlayerPrefs.GetInt(xyjClient.GetResVersionName());
        // With MustUpdate set, any difference fetches the server list, even when the local copy is
        // newer. For example, saved 12 and server 10 fetches here, while without MustUpdate it
        // goes to CheckResource.
        if (xyjClient.mStaticConfigSetting.MustUpdate)
        {
            if (LastResVer != RealSingleton<ServiceManager>.GetInstance().GetVersionToInt32)
            {
                StartCoroutine(LoadFileListFromServer());
                return;
            }
        }
        // A version that was never saved reads as 0, so it is lower than any positive server
        // version and the server list is fetched.
        if (LastResVer >= RealSingleton<ServiceManager>.GetInstance().GetVersionToInt32)
        {
            CheckResource();
        }
        else
        {
            StartCoroutine(LoadFileListFromServer());
        }
    }

    public void CheckResource()
    {
        // A missing or unreadable local list forces the server list to be fetched instead of
        // trusting the resources on disk.
        bool rt = UpdateLocalDataListInfo();
        if (rt == false)
        {
            StartCoroutine(LoadFileListFromServer());
            return;
        }
        ClientCommon.Log("CheckResource");
        if (DataListInfo.CheckAllRes(mLocalDataListInfo) == false)
        {
            StartCoroutine(LoadFileListFromServer());
        }
        else
        {
            // Passes false because the saved resource version already matches, so nothing needs to
            // be written back.
            UpdateComplete(false); 
        }
    }

    IEnumerator LoadFileListFromServer()
    {
        ClientCommon.Log("LoadFileListFromServer");
        //server server_address
        string fileListPath = string.Format("{0}FileList.ab", StreamingLoader.GetBasePath(StreamingLoader.PathType.Type_Server));
        
        // Downloads the file-list asset bundle from the server base path, and the coroutine waits
        // for it to finish.
        WWW fileListWWW = new WWW(fileListPath);
        yield return fileListWWW;
        //check
        if (!string.IsNullOrEmpty(fileListWWW.error))
        {
            ClientCommon.Log(fileListWWW.url.ToString() + " has error " + fileListWWW.error);

            // Only debug builds show a message box with the URL and the error, and its callback is
            // UpdateFailed. Release builds fall back to local resources straight away.
            if (UnityEngine.Debug.isDebugBuild)
            {
                string strTitle = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_NETWORKERROR");
                string strMsg = T3StringManager.StringManagerParser.instance().GetCClauseStr("UPDATE_FILELISTNOTFOUND");
                if (Debug.isDebugBuild)
                {
                    strMsg = string.Format("{0}\n{1} {2}", strMsg, fileListWWW.url, fileListWWW.error);
                }
                
                string strOK = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_OK");
                string cancelDele = string.Format("UpdateCon:UpdateFailed:");
                SystemMessageBox.ShowCancel(strTitle, strMsg, strOK, cancelDele);
            }
            else
            {
                UpdateFailed(string.Empty);
            }
        }
        else
        {
            if (fileListWWW.assetBundle == null)
            {
                UpdateFailed(string.Empty);
                yield break;
            }

            UnityEngine.Object obj = fileListWWW.assetBundle.Load("FileList");
            TextFileHolder config = obj as TextFileHolder;
            if (config == null)
            {
                UpdateFailed(string.Empty);
                yield break;
            }
            else
            {
                mServerDataListInfo = null;
                try
                {
                    // A JSON parse error is caught and leaves mServerDataListInfo null, which is
                    // handled below.
                    mServerDataListInfo = LitJson.JsonMapper.ToObject<DataListInfo>(config.bin);
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogWarning("mServerDataListInfo ===== null" + e.ToString());
                }

                // The bundle and the request are released only after the text has been parsed,
                // because config.bin comes from the loaded bundle.
                fileListWWW.assetBundle.Unload(true);
                fileListWWW.Dispose();
                if (mServerDataListInfo != null)
                {
                    ParseDownLoadAndRemoveData();
                   
                }
                else
                {
                    // An unparseable server list skips the download and goes ahead with local
                    // data, without saving a resource version.
                    UpdateComplete(false);
                }
            }
        }
    }
    
    private bool LoadLocalDataListInfo(string path)
    {
        if (!File.Exists(path))
        {
            UnityEngine.Debug.Log(path);
            return false;
        }
        FileStream file = new FileStream(path, FileMode.Open);
        StreamReader stream = new StreamReader(file);
        try
        {
            mLocalDataListInfo = LitJson.JsonMapper.ToObject<DataListInfo>(stream.ReadToEnd());
            stream.Close();
            file.Close();
        }
        catch (Exception e)
        {
            string localConfig = stream.ReadToEnd();
            if (localConfig == null)
            {
                UnityEngine.Debug.Log("reader.ReadToEnd() = null");
            }
            else
            {
                UnityEngine.Debug.Log("reader.ReadToEnd().Len = " + localConfig.Length);
            }
            UnityEngine.Debug.Log(stream.ReadToEnd());
            UnityEngine.Debug.Log(e.ToString());
            stream.Close();
            file.Close();
            return false;
        }
        return true;
    }

	private bool UpdateLocalDataListInfo()
	{
		string localInfoPathRoot = StreamingLoader.GetBasePath(StreamingLoader.PathType.Type_WriteLocalNoWWW) + "/FileList.t3lk";
		bool result = LoadLocalDataListInfo(localInfoPathRoot);
		return result;
	}
    
    // 首先根据地址读取本地文件列表，有读取则与服务器比较，没有，则认可，则下载服务器的文件列表
    protected void ParseDownLoadAndRemoveData() 
    {
        ClientCommon.Log("ParseDownLoadAndRemoveData");
        // 首先更新本地列表，从本地读取列表中看资源是否还完整
		bool rt = UpdateLocalDataListInfo();
		if (rt == false)
		{
			// A missing local list is replaced with an empty one, so GetDiff always gets a
			// non-null local side.
			mLocalDataListInfo = new DataListInfo();
		}
		
      
        // 检查所有的资源是否完整，如果出现本地不丢失现象，则根据列表信息走，只要检查服务器已包含的资源即可，
        // 如果出现列表丢失，则服务器列表较少，需要滤掉很多游戏缺少的资源，这种状态出现，主要是白包拷过来直接更新
        DataListInfo.GetDiff(ref UpdateTool.instance.mDownData, ref mRemoveData, mLocalDataListInfo, mServerDataListInfo);
        ClientCommon.Log("Begin Download Diff Resouce,  count " + UpdateTool.instance.mDownData.Count);
        //计算需要下载的数据的大小
		uint diffSize = 0;
		for(int i = 0; i < UpdateTool.instance.mDownData.Count; i ++)
		{
			// Sums the sizes of the entries to download. The total is later turned into megabytes
			// by dividing by 1048576.
			diffSize += UpdateTool.instance.mDownData[i].mSize;
		}

        //如果数据是通过wifi，跳过下载提示框
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork && diffSize > xyjClient.mStaticConfigSetting.DonwLoadCudeOn*1024)
        {
            float mDiffSize = (float)diffSize/1048576f;
            string strTitle = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_WARRING");
            string strMsg = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_REACHABLEVIACARRIERDATANETWORK");
            strMsg = string.Format(strMsg, mDiffSize.ToString("0.00"));
            string strCancel = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_CONTINUE");
            string strOk = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_EXIT");
            // The callback string carries the byte total as text, which is why ContinueDownLoad
            // takes a string and parses it back.
            string okDele = string.Format("UpdateCon:ContinueDownLoad:{0}", diffSize);
            SystemMessageBox.ShowCancelAndOther(strTitle, strMsg, strOk, strCancel, null, okDele);
        }
        else
        {
            ContinueDownLoad(diffSize.ToString());
        }
    }

    private void ContinueDownLoad(string param)
    {
        ClientCommon.Log("Continue_DownLoad param = " + param);
        // Parses the text from the message-box callback or from the direct call back into the byte
        // count passed to the UI event.
        uint downLoadSize = Convert.ToUInt32(param);
        ClientCommon.Log("Continue_DownLoad downLoadSize = " + downLoadSize);
        int countData = UpdateTool.instance.mDownData.Count;
        if (countData > 0)
        {
            ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateTopTextChange);
            if (eve != null)
            {
                eve.SetID(GameEventID.GEUpdateTopTextChange);
                eve.AddParameter(T3StringManager.StringManagerParser.instance().GetCClauseStr("UPDATE_UPDATEING"));
            }

			eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateTotalCountChange);
			if (eve != null)
			{
				eve.SetID(GameEventID.GEUpdateTotalCountChange);
				eve.AddParameter(countData);
				eve.AddParameter(downLoadSize);
			}
			
            UpdateTool.instance.cachePath = StreamingLoader.GetBasePath(StreamingLoader.PathType.Type_WriteLocalNoWWW) + "/temp/";
            // The completion callback is set before DoUpdateSelf starts, so finishing the download
            // leads into UpdateComplete with its default of saving the version.
            UpdateTool.instance.OnDoUpdateSelfComplete = new UpdateTool.UpdateDeglate(UpdateComplete);
            ClientCommon.Log("HardWareQuality.GetQualityLevel() = "+ HardWareQuality.GetQualityLevel());
            //如果是中高端机型，下载个数设置为4个，如果是低端机型下载个数设置为8个(根据反馈的情况来定改下载个数)
            if (HardWareQuality.GetQualityLevel() > 1)
            {
                UpdateTool.instance.mMaxDownLoadingCount = 4;
            }
            else
            {
                UpdateTool.instance.mMaxDownLoadingCount = 8;
            }

            UpdateTool.instance.mTotalDownLoadCount = countData;
            UpdateTool.instance.DoUpdateSelf();
        }
        else
        {
            // Nothing differs, so completion runs with the default, and the server resource
            // version is saved straight away.
            UpdateComplete();
        }
    }

    private void ForceUpdateClient(string param)
    {
        // Both upgrade dialogs reach this method. It copies the bundled files first, and then
        // OnInstallComplete opens the store page or downloads the package.
        CopyAllFiles();
    }

    // 填充数据，可以登陆，开始显示界面
    protected void UpdateComplete(bool saveResVer = true)
    {
        ClientCommon.Log("UpdateComplete");
        if (saveResVer == true)
        {
            // 更新版本号
            PlayerPrefs.SetInt(xyjClient.GetResVersionName(), RealSingleton<ServiceManager>.GetInstance().GetVersionToInt32);
            // Saving the server version means the next StartUpdate finds LastResVer equal to the
            // server version and only verifies the local resources.
            PlayerPrefs.Save();
        }
        
        CreateUnZipInfo();
        LoadGameControl.GetInstance().OnLoadComplete = new LoadGameControl.VOIDDeglate(OnLoadComplete);
		
        LoadGameControl.GetInstance().StartLoadGame();
    }

    protected void CreateUnZipInfo()
    {
        // Runs for each configured zip entry. It looks up the local DataInfo under DataAndroid and
        // compares its MD5 with the one last stored under the UnZipFile key. A mismatch marks the
        // entry for unzipping and stores the new MD5.
        if (xyjClient.mStaticConfigSetting == null 
        || xyjClient.mStaticConfigSetting.mZipFileList == null
		|| mLocalDataListInfo == null)
        {
            return;
        }
        for (int i = 0; i < xyjClient.mStaticConfigSetting.mZipFileList.Count; i++)
        {
            ZipFileInfo zipFileInfo = xyjClient.mStaticConfigSetting.mZipFileList[i];
            // A null config entry, or one missing from the local list, is skipped and never
            // registered with UnZipFileManager.
            if (zipFileInfo == null) continue;
			DataInfo info = mLocalDataListInfo.GetDataInfo((DataListType)zipFileInfo.ZipFileType,
			                                               string.Format("{0}/{1}", "DataAndroid", zipFileInfo.ZipFile));
			if (info == null)
				continue;
            string zipMD5 = info.mDataMD5;
            string unZipMD5 = PlayerPrefs.GetString(zipFileInfo.UnZipFile);
            bool needUnzip = false;
            if (string.Equals(zipMD5, unZipMD5))
            {
                needUnzip = false;
            }
            else
            {
                needUnzip = true;
                PlayerPrefs.SetString(zipFileInfo.UnZipFile, zipMD5);
            }

            string localFullPath = string.Format("{0}/{1}/{2}.bytes", StreamingLoader.GetBasePath(StreamingLoader.PathType.Type_WriteLocalNoWWW), xyjClient.mStaticConfigSetting.UnZipFolder, zipFileInfo.UnZipFile);
            if (File.Exists(localFullPath))
            {
                // The old extracted .bytes file is deleted whether or not needUnzip is set, before
                // the entry is registered.
                File.Delete(localFullPath);
            }

            UnZipFileManager.GetInstance().AddUnZipInfo(zipFileInfo.UnZipFile, localFullPath, needUnzip);
        }
    }
    
    protected void UpdateFailed(string param = "")
    {
        ClientCommon.Log("UpdateFailed");
        //更新失败，加载本地资源
        UpdateLocalDataListInfo();
        CreateUnZipInfo();
        LoadGameControl.GetInstance().OnLoadComplete = new LoadGameControl.VOIDDeglate(OnLoadComplete);
        LoadGameControl.GetInstance().StartLoadGame();
    }
    
    protected void OnLoadComplete()
    {
        ClientCommon.Log("OnLoadComplete");
        // Sends false to the same event BeginUpdateNow raised with true, ending the load-scene
        // back-texture state.
        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GELoadSceneChangeBackTexture);
        if (eve != null)
        {
            eve.SetID(GameEventID.GELoadSceneChangeBackTexture);
            eve.AddParameter(false);
        }
        T3MemoryManager.GetInstance().ConfigLoaded();
        PlatformManger.instance.SetPayCfg();
        GameUIManager.instance.ShowWindow("PLS_LoadScene", false);
        GameUIManager.instance.ShowWindow("PLo_Login", true);
        Singleton<GameStateManager>.GetInstance().SetActiveState(GameStateType.ELogin);
        Singleton<PushMsgManger>.GetInstance().UpdatePushMsg();
        GameUIManager.instance.PreLoadUIResource();

        //网易易盾
        AntibotManager.GetInstance().InitSDK();

        // Tears down the update helpers and this object last. OnDestroy then unsubscribes the
        // event and clears the singleton.
        xyjClient.mUpdateEnd = true;
        Destroy(LoadGameControl.GetInstance());
		Destroy(InstallDataControl.instance.gameObject);
        Destroy(UpdateTool.instance.gameObject);
        Destroy(gameObject);
    }
}
