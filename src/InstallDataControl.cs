/*
 * Installs the packaged Android data files onto writable storage and drives a loading screen
 * through client events while doing so. CopyBegin or CopyFileList starts InstallData, which shows
 * the background and resets progress, then hands off to AndroidCopy. AndroidCopy either copies
 * each packaged file that is missing at the target or deletes each one present there.
 * LoadStreamingFileList, LoadLocalFileList and MergeFileList then reconcile the packaged file list
 * with the local one and end in MiniClientCopyEnd or FullClientCopyEnd, which write version
 * numbers to PlayerPrefs and fire OnInstallComplete. Copy and CopyAll walk a directory tree
 * instead and share the mTotalFileNum and mCopyedNum counters.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Common;
using FenteDex;
using T3StringManager;
using LitJson;
using System.Linq;

public class InstallDataControl : MonoBehaviour
{
	public delegate void VOIDDeglate();
	/// <summary>
	/// Whichever end method runs invokes this and then clears it, so a subscribed handler fires at
	/// most once; OnDestroy also clears it.
	/// </summary>
	public VOIDDeglate OnInstallComplete;

	/// <summary>
	/// Files handled between progress updates in AndroidCopy, indexed by HardWareQuality level; any
	/// level of 4 or more falls back to 2, and the delete pass multiplies the value by 10.
	/// </summary>
	public static int[ ] InstallFileDataNum = new int[ ] { 15, 15, 10, 10 };
	private static InstallDataControl mInst = null;
	/// <summary>
	/// Counters for the directory-walk path: AllFileInDir adds to mTotalFileNum and CopyAll adds to
	/// mCopyedNum. Nothing here resets either, so a second walk continues from the previous totals.
	/// </summary>
	private int mTotalFileNum = 0;
	private int mCopyedNum = 0;

	protected Texture mBackTexture;

	/// <summary>
	/// List read from the packaged asset bundle; MergeFileList compares it against
	/// mLocalFileListInfo, the list read from and saved to writable storage.
	/// </summary>
	protected DataListInfo mStreamingFileListInfo;
	protected DataListInfo mLocalFileListInfo;

	public static InstallDataControl instance
	{
		get
		{
			// Lazily creates a GameObject that persists across scene loads and carries the
			// component; OnDestroy nulls mInst, so the next access builds a fresh one.
			if (mInst == null)
			{
				GameObject go = new GameObject("Install");
				UnityEngine.Object.DontDestroyOnLoad(go);
				mInst = go.AddComponent<InstallDataControl>();
			}
			return mInst;
		}
	}

	void OnDestroy()
	{
		mInst = null;
		OnInstallComplete = null;
		mBackTexture = null;
	}

	/// <summary>
	/// Starts the copy pass (isCopyFile true); CopyFileList starts the same sequence with the
	/// delete pass instead.
	/// </summary>
	public void CopyBegin(bool isInstall = true)
	{
		StartCoroutine(InstallData(isInstall, true));
	}

	/// <summary>
	/// Posts load-screen events in order: background change, background texture, top animation off,
	/// localized wait text, then progress 0. After that it starts AndroidCopy as a separate
	/// coroutine rather than waiting on it, so this coroutine ends straight away.
	/// </summary>
	protected IEnumerator InstallData(bool isInstall, bool isCopyFile)
	{
		ClientEvent changeBackTexture = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GELoadSceneChangeBackTexture);
		if (changeBackTexture != null)
		{
			changeBackTexture.SetID(GameEventID.GELoadSceneChangeBackTexture);
			changeBackTexture.AddParameter(false);
		}

		yield return 0;
		//显示背景
		GameUIManager.instance.ShowWindow("PLS_LoadScene", true, null);

		// Joins the packaged assets root with the configured background file name. If loading
		// fails, mBackTexture keeps its earlier value (null on first use), and that value is still
		// sent with GELoadSceneBack.
		string texturePath = string.Format("{0}{1}", StreamingLoader.GetBasePath(StreamingLoader.PathType.Type_StreamingAssets), xyjClient.mStaticConfigSetting.InstallBack);
		WWW www = new WWW(texturePath);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			mBackTexture = www.texture;
		}
		www.Dispose();
		www = null;

		ClientEvent backeve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GELoadSceneBack);
		if (backeve != null)
		{
			backeve.SetID(GameEventID.GELoadSceneBack);
			backeve.AddParameter(mBackTexture);
		}


		// Unity treats any yielded value other than its special yield instructions as a one-frame
		// wait, so 1 behaves like 0 here.
		yield return 1;
		//显示背景
		GameUIManager.instance.ShowWindow("PLS_LoadScene", true, null);
		yield return 0;

		ClientEvent changeP = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GELoadSceneTopDynamicChange);
		if (changeP != null)
		{
			changeP.SetID(GameEventID.GELoadSceneTopDynamicChange);
			changeP.AddParameter(false);
		}

		ClientEvent TopTextChange = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateTopTextChange);
		if (TopTextChange != null)
		{
			string strWait = T3StringManager.StringManagerParser.instance().GetCClauseStr("UPDATE_PLEASEWAIT_IOS");
			TopTextChange.SetID(GameEventID.GEUpdateTopTextChange);
			TopTextChange.AddParameter(strWait);
		}

		ClientEvent progressChange = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateProgressChange);
		if (progressChange != null)
		{
			progressChange.SetID(GameEventID.GEUpdateProgressChange);
			progressChange.AddParameter(0.0f);
		}

		yield return 0;

		// When PluginTool.instance is null the sequence stops here, no end method runs and
		// OnInstallComplete is not invoked.
		PluginTool pluginTool = PluginTool.instance;
		if (pluginTool == null)
		{
			yield break;
		}


		StartCoroutine(AndroidCopy(isCopyFile));
	}


	public void CopyEnd()
	{
		// Always records the app version; the resource version and ADID are stored and saved only
		// when the DataAndroid data file exists, otherwise the version change is just logged.
		PlayerPrefs.SetInt(xyjClient.GetClientVersionName(), xyjClient.mResVersion.AppVersionInt);
		if (PluginTool.instance.HasDataFile("DataAndroid"))
		{
			ClientCommon.Log("PlayerPrefs : " + xyjClient.GetResVersionName() + " from " + PlayerPrefs.GetInt(xyjClient.GetResVersionName()) + " to " + xyjClient.mResVersion.ResVersionInt);
			PlayerPrefs.SetInt(xyjClient.GetResVersionName(), xyjClient.mResVersion.ResVersionInt);
			PlayerPrefs.SetString(xyjClient.mAdidKey, xyjClient.mADIDConfg.ADID);
			PlayerPrefs.Save();
		}
		else
		{
			ClientCommon.Log("mini client : " + xyjClient.GetResVersionName() + " from " + PlayerPrefs.GetInt(xyjClient.GetResVersionName()) + " to " + xyjClient.mResVersion.ResVersionInt);
		}

		if (OnInstallComplete != null)
		{
			OnInstallComplete();
			OnInstallComplete = null;
		}
	}

	/// <summary>
	/// Records only the app version; the resource version is logged but left unchanged.
	/// </summary>
	void MiniClientCopyEnd()
	{
		UnityEngine.Debug.Log("MiniClientCopyEnd");
		PlayerPrefs.SetInt(xyjClient.GetClientVersionName(), xyjClient.mResVersion.AppVersionInt);
		UnityEngine.Debug.Log("mini client : " + xyjClient.GetResVersionName() + " from " + PlayerPrefs.GetInt(xyjClient.GetResVersionName()) + " to " + xyjClient.mResVersion.ResVersionInt);
		if (OnInstallComplete != null)
		{
			OnInstallComplete();
			OnInstallComplete = null;
		}
	}

	/// <summary>
	/// Records both app and resource versions and saves PlayerPrefs before firing the completion
	/// callback.
	/// </summary>
	void FullClientCopyEnd()
	{
		UnityEngine.Debug.Log("FullClientCopyEnd");
		PlayerPrefs.SetInt(xyjClient.GetClientVersionName(), xyjClient.mResVersion.AppVersionInt);
		UnityEngine.Debug.Log("PlayerPrefs : " + xyjClient.GetResVersionName() + " from " + PlayerPrefs.GetInt(xyjClient.GetResVersionName()) + " to " + xyjClient.mResVersion.ResVersionInt);
		PlayerPrefs.SetInt(xyjClient.GetResVersionName(), xyjClient.mResVersion.ResVersionInt);
		PlayerPrefs.Save();

		if (OnInstallComplete != null)
		{
			OnInstallComplete();
			OnInstallComplete = null;
		}
	}

	public void CopyFileList()
	{
		StartCoroutine(InstallData(true, false));
	}

	IEnumerator AndroidCopy(bool copyFile)
	{
       
		ClientCommon.Log("AndroidCopy");
		yield return 0;
		float time = Time.realtimeSinceStartup;
		//获取copy file数量
		int fileCount = PluginTool.instance.BeginCopyDataFiles("DataAndroid");

		ClientCommon.Log("BeginCopyDataFiles time = " + (Time.realtimeSinceStartup - time));

		// Example: quality level 1 gives 15 files per update; in the delete pass that becomes 150.
		int copyFileNum = 2;
		if (HardWareQuality.GetQualityLevel() < InstallFileDataNum.Length)
		{
			copyFileNum = InstallFileDataNum[HardWareQuality.GetQualityLevel()];
		}

		if (!copyFile)
		{
			copyFileNum *= 10;
		}

		ClientEvent pcEve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateProgressChange);
		if (pcEve != null)
		{
			// The first update is copyFileNum/fileCount, e.g. 15 of 300 files gives 0.05; with no
			// files it is 1.0.
			float progress = 1.0f;
			if (fileCount > 0)
			{
				progress = (float)copyFileNum / (float)fileCount;
			}
			pcEve.AddParameter(progress);
		}
		yield return 0;
		//这里要大copy
		for (int index = 0; index < fileCount; index++)
		{
			string filePath = PluginTool.instance.GetCopyFile(index);
			//过滤掉文件列表
			if (filePath.Contains(".t3lk"))
			{
				UnityEngine.Debug.Log(string.Format("not copy file = {0}", filePath));
				continue;
			}
			string sdFilePath = string.Format("{0}{1}", PluginTool.instance.GetAndroidResPath(), filePath);

			// The copy pass writes only files missing at the target, so an existing file stays
			// even if its content differs; the delete pass removes the target file.
			if (copyFile)
			{
                if (File.Exists(sdFilePath) == false)
                {
                    PluginTool.instance.CopyAFile(filePath, sdFilePath);
                }
			}
			else
			{
				if (File.Exists(sdFilePath))
				{
					File.Delete(sdFilePath);
				}
			}


			// Updates fire when index is a multiple of copyFileNum, including index 0; e.g. with
			// 10 per update and 25 files they fire at 0, 10 and 20. A skipped .t3lk index never
			// reaches this check.
			if (index % copyFileNum == 0)
			{
				pcEve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateProgressChange);
				if (pcEve != null)
				{
					float progress = 1.0f;
					if (fileCount > 0)
					{
						progress = (float)index / (float)fileCount;
					}
					pcEve.AddParameter(progress);
				}
				yield return 0;
			}

		}

		ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateProgressChange);
		if (e != null)
		{
			e.SetID(GameEventID.GEUpdateProgressChange);
			e.AddParameter(1.0f);
		}
		yield return 0;

		// Started as its own coroutine, so AndroidCopy finishes without waiting for the list
		// merge.
		StartCoroutine(LoadStreamingFileList());
	}

	//启动协同
	IEnumerator Copy(string sourceDirectory, string targetDirectory, bool copyFile)
	{
		// Counts all files first so CopyAll has a denominator for progress, then waits for the
		// whole recursive copy before posting 1.0 and loading the lists.
		DirectoryInfo diSource = new DirectoryInfo(sourceDirectory);
		DirectoryInfo diTarget = new DirectoryInfo(targetDirectory);

		AllFileInDir(diSource);

		yield return StartCoroutine(CopyAll(diSource, diTarget, copyFile));

		ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateProgressChange);
		if (e != null)
		{
			e.SetID(GameEventID.GEUpdateProgressChange);
			e.AddParameter(1.0f);
		}
		yield return 0;

		StartCoroutine(LoadStreamingFileList());
	}

	/// <summary>
	/// Creates the target, handles this directory's files, then recurses into each subdirectory,
	/// waiting on each nested call, so the walk is depth-first and sequential.
	/// </summary>
	IEnumerator CopyAll(DirectoryInfo source, DirectoryInfo target, bool copyFile)
	{
		if (!Directory.Exists(target.FullName))
		{
			Directory.CreateDirectory(target.FullName);
		}

		// Updates come every 10 files, or every 100 in the delete pass, counted across the whole
		// tree; e.g. with 250 files the first update reports 10/250 = 0.04.
		int copyFileNum = 10;

		if (!copyFile)
		{
			copyFileNum *= 10;
		}

		// Copy each file into it's new directory.
		foreach (System.IO.FileInfo fi in source.GetFiles())
		{
			//过滤掉文件列表
			if (string.Equals(fi.Name, "FileList.t3lk"))
			{
				// Unlike AndroidCopy, only the exact name FileList.t3lk is skipped. Skipped files
				// still count in mTotalFileNum but not in mCopyedNum, so the last in-loop update
				// can stay below 1.0; Copy posts 1.0 afterwards.
				continue;
			}

			string destPath = Path.Combine(target.ToString(), fi.Name);
			if (copyFile)
			{
				if (File.Exists(destPath) == false)
				{
					fi.CopyTo(destPath, true);
				}
			}
			else
			{
				if (File.Exists(destPath))
				{
					File.Delete(destPath);
				}
			}

			mCopyedNum++;

			if (mCopyedNum % copyFileNum == 0)
			{
				ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUpdateProgressChange);
				if (e != null)
				{
					float progress = 1.0f;
					if (mTotalFileNum > 0)
					{
						progress = (float)mCopyedNum / (float)mTotalFileNum;
					}
					e.SetID(GameEventID.GEUpdateProgressChange);
					e.AddParameter(progress);
				}
				yield return 0;
			}
		}

		// Copy each subdirectory using recursion.
		foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
		{
			DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
			yield return StartCoroutine(CopyAll(diSourceSubDir, nextTargetSubDir, copyFile));
		}
	}

	/// <summary>
	/// Adds every file in the tree to mTotalFileNum and returns that running total, not the count
	/// for this directory alone; a missing directory adds nothing and returns 0.
	/// </summary>
	int AllFileInDir(DirectoryInfo source)
	{
		if (!Directory.Exists(source.FullName))
		{
			return 0;
		}

		foreach (System.IO.FileInfo fi in source.GetFiles())
		{
			if (fi != null)
			{
				mTotalFileNum++;
			}
		}

		foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
		{
			AllFileInDir(diSourceSubDir);
		}

		return mTotalFileNum;
	}


	/// <summary>
	/// GetStreamingAssetsDiff fills list and receives mLocalFileListInfo by ref, and its bool
	/// result chooses between the mini and full end. Each diff entry is added to the local list
	/// with its mStreamFile flag, and the list is saved once; if the local list is null, entries
	/// are skipped and SaveFileList returns early.
	/// </summary>
	void MergeFileList()
	{
		Debug.Log("InstallData 1");
		List<DataInfo> list = new List<DataInfo>();
		bool b = DataListInfo.GetStreamingAssetsDiff(ref list, ref mLocalFileListInfo, mStreamingFileListInfo);
		Debug.Log("InstallData 2");
		if (list.Count > 0)
		{
			Debug.Log("InstallData 2 list.Count = " + list.Count);
			for (int index = 0; index < list.Count; index++)
			{
				DataInfo dataInfo = list[index];
				if (dataInfo == null || mLocalFileListInfo == null)
				{
					continue;
				}
				DataInfo newInfo = mLocalFileListInfo.AddDataInfo(dataInfo.mType, dataInfo.mDataPath, dataInfo.mDataMD5);
				if (newInfo != null)
				{
					newInfo.mStreamFile = dataInfo.mStreamFile;
				}
			}
			SaveFileList();
		}
		Debug.Log("InstallData 3");
		if (b)
		{
			MiniClientCopyEnd();
		}
		else
		{
			FullClientCopyEnd();
		}
	}


	/// <summary>
	/// Serializes the local list to JSON into FileList.t3lk under the writable DataAndroid
	/// directory, creating the directory if needed; FileMode.Create replaces any earlier file.
	/// </summary>
	void SaveFileList()
	{
		Debug.Log("InstallData SaveFileList");
		if (mLocalFileListInfo == null)
		{
			return;
		}

		string fileListContent = JsonMapper.ToJson(mLocalFileListInfo);
		string basePath = StreamingLoader.GetBasePath(StreamingLoader.PathType.Type_WriteLocalNoWWW);
		if (!Directory.Exists(basePath))
		{
			Directory.CreateDirectory(basePath);
		}

		string localFileListPath = StreamingLoader.GetBasePath(StreamingLoader.PathType.Type_WriteLocalNoWWW) + "/FileList.t3lk";
		FileStream localFs = new FileStream(localFileListPath, FileMode.Create);
		StreamWriter localSw = new StreamWriter(localFs);
		localSw.Write(fileListContent);
		localSw.Flush();
		localSw.Close();
		localFs.Close();
	}

	IEnumerator LoadStreamingFileList()
	{
		UnityEngine.Debug.Log("LoadStreamingFileList");
		// The bundle is expected to hold a TextFileHolder asset named FileList whose bin field is
		// the JSON list.
		string streamingFileListPath = string.Format("{0}{1}/FileList.ab", StreamingLoader.GetBasePath(StreamingLoader.PathType.Type_StreamingAssets), "DataAndroid");
		UnityEngine.Debug.Log(string.Format("LoadStreamingFileList streamingFileListPath = {0}", streamingFileListPath));
		WWW streamingFileListWww = new WWW(streamingFileListPath);
		yield return streamingFileListWww;
		// A load error, a missing bundle, a wrong asset type and unparsable JSON all end in
		// MiniClientCopyEnd, so completion still fires but only the app version is stored.
		// Unload(false) frees the bundle and keeps any loaded objects.
		if (!string.IsNullOrEmpty(streamingFileListWww.error) || streamingFileListWww.assetBundle == null)
		{
			UnityEngine.Debug.Log(string.Format("LoadStreamingFileList streamingFileListWww.error = {0}", streamingFileListWww.error));
			MiniClientCopyEnd();
			yield break;
		}

		UnityEngine.Object fileListObj = streamingFileListWww.assetBundle.Load("FileList");

		TextFileHolder config = fileListObj as TextFileHolder;

		if (config == null)
		{
			streamingFileListWww.assetBundle.Unload(false);
			streamingFileListWww.Dispose();
			streamingFileListWww = null;
			MiniClientCopyEnd();
			yield break;
		}

		try
		{
			mStreamingFileListInfo = null;
			mStreamingFileListInfo = LitJson.JsonMapper.ToObject<DataListInfo>(config.bin);
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.Log(string.Format("LoadStreamingFileList JsonMapper.ToObject<DataListInfo> error. ex = {0}", ex.ToString() ));
			streamingFileListWww.assetBundle.Unload(false);
			streamingFileListWww.Dispose();
			streamingFileListWww = null;
			MiniClientCopyEnd();
			yield break;
		}

		streamingFileListWww.assetBundle.Unload(false);
		streamingFileListWww.Dispose();
		streamingFileListWww = null;

		// The local list has to be loaded first because the merge diffs against it.
		LoadLocalFileList();
		MergeFileList();
	}

	void LoadLocalFileList()
	{
		string localFileListPath = StreamingLoader.GetBasePath(StreamingLoader.PathType.Type_WriteLocalNoWWW) + "/FileList.t3lk";
		UnityEngine.Debug.Log(" LoadLocalFileList localFileListPath = " + localFileListPath);
		// Reset first, so a missing or unparsable file leaves the list null for MergeFileList.
		mLocalFileListInfo = null;
		if (!File.Exists(localFileListPath))
		{
			UnityEngine.Debug.Log( "Local FileList.ab null" + localFileListPath);
			return;
		}
        UnityEngine.Debug.Log(localFileListPath);

		FileStream fs = new FileStream(localFileListPath, FileMode.Open);
		StreamReader reader = new StreamReader(fs);
		try
		{
			mLocalFileListInfo = LitJson.JsonMapper.ToObject<DataListInfo>(reader.ReadToEnd());
			
			reader.Close();
			fs.Close();
		}
		catch (Exception ex)
		{
			string bt = reader.ReadToEnd();
			if(bt == null)
			{
				UnityEngine.Debug.Log("reader.ReadToEnd() = null");
			}
			else
			{
				UnityEngine.Debug.Log("reader.ReadToEnd().Len = " + bt.Length);
			}
			
			UnityEngine.Debug.Log(reader.ReadToEnd());
			UnityEngine.Debug.Log(ex.ToString());
			reader.Close();
			fs.Close();
			return;
		}
	}
}
