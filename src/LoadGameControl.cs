/*
 * Drives the startup load that runs before login, in four asynchronous stages. First comes the
 * all-config asset bundle. Next is a batch of config, language, sheet, visual-slot and shader
 * assets, each parsed by its own completion handler. Then the login UI loads, and last the login
 * scene. Update polls the weighted progress getter every frame while loading, and that poll also
 * advances the chain: once the batch is complete and the game config, sheet and language parse
 * flags are all set, GetConfigParseProgress starts the UI load. OnComplete marks config ready,
 * fires OnLoadComplete, restores the download thread count and drops the held reference counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenteDex;
using T3StringManager;

public class LoadGameControl : MonoBehaviour
{
    bool mGameLoading = false;
    bool mLoadGameComplete = false;
	bool mAllConfigLoaded = false;
	bool mUILoaded = false;
    bool mSceneLoaded = false;

    bool mConfigLoaded = false;
    bool mConfigParsed = false;

    private bool mGameConfigParsed = false;
    private bool mSheetConfigParsed = false;
    private bool mLangConfigParsed = false;
	
	string mUrlBrick = string.Empty;
    string mUrlSingleBrick = string.Empty;
	string mUrlSlot = string.Empty;
	string mUrlLang = string.Empty;
	string mUrlConfig = string.Empty;
	string mUrlPhrase = string.Empty;
	string mUrlSinglePhrase = string.Empty;
    string mUrlStrCache = string.Empty;

	//回调
	public delegate void VOIDDeglate();
	public VOIDDeglate OnLoadComplete = null;

    //配置的解析实际靠这下面的几个参数来判断
    protected SceneEx mLoginScene = null;
	protected AssetEx mAllConfigAsset = null;
    protected AssetCollectDepEx mUIAssetDep = null;
	protected static BatchAssetEx mConfigBatch = null;

    //最后用来记录原来的AssetDownLoad线程数.在整体下载完成后设置到原来的数值.
    private int mAssetMaxCount = 1;

    /// <summary>
    /// Lazily created component attached to the scene object named "Main"; GetInstance returns null
    /// while that object does not exist.
    /// </summary>
    private static LoadGameControl mInstance = null;

    /// <summary>
    /// Shared scratch builder handed out by emptyStrBuilder.
    /// </summary>
    private System.Text.StringBuilderEx mStrBuilder = new System.Text.StringBuilderEx();

    /// <summary>
    /// Finds the "Main" GameObject and adds this component to it on first use. Each later call
    /// returns the cached instance, and the method returns null if "Main" is not in the scene.
    /// </summary>
    public static LoadGameControl GetInstance()
    {
        if (mInstance == null)
        {
            GameObject obj = GameObject.Find("Main");
            if (obj != null)
            {
                mInstance = obj.AddComponent<LoadGameControl>();
            }
            else return null;
        }

        return mInstance;
    }

    /// <summary>
    /// Clears the shared builder and returns the same instance every time, so a caller must finish
    /// with the text before anything else reads this property.
    /// </summary>
    public System.Text.StringBuilderEx emptyStrBuilder
    {
        get
        {
            mStrBuilder.Remove(0, mStrBuilder.Length);
            mStrBuilder.Length = 0;
            return mStrBuilder;
        }
    }


    //总进度
	public float progress
	{
		// Weighted sum of the stage progresses, each in 0..1. Example: bundle done (A=1), 3 of 5
		// batch assets complete (B=0.6), no UI or scene yet gives 0.1 + 0.12 = 0.22. Reading it
		// also calls GetConfigParseProgress, which can start LoadUI.
		get
		{
            float A = GetAllConfigProgress();
            float B = GetConfigLoadProgress();
            float C = GetConfigParseProgress();
            float D = GetUIProgress();
            float E = GetLoginSceneProgress();

			return A*0.1f + B*0.2f + C*0f + D*0.3f + E*0.4f;
		}
	}

	void Update()
	{
        // Runs only between StartLoadGame and OnComplete.
        if (!mGameLoading || mLoadGameComplete)
            return;

        // Reading progress here is what advances the load from config parsing to the UI stage, so
        // the chain stalls if Update stops running.
        float currprogress = progress;
        ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEUpdateProgressChange);
        if (e != null)
        {
            e.SetID(Common.GameEventID.GEUpdateProgressChange);
            e.AddParameter(currprogress);
        }
	}

	/// <summary>
	/// Final step of the chain, reached from OnLoginSceneEnd.
	/// </summary>
	protected void OnComplete()
	{
        Singleton<GameStateManager>.GetInstance().SLGame.ConfigReadyCharSelect = true;
        Singleton<GameStateManager>.GetInstance().SLGame.ConfigReadyEnterMainGame = true;

        // Setting mLoadGameComplete stops Update from polling progress and posting progress
        // events.
        mLoadGameComplete = true;
        mGameLoading = false;
		if(OnLoadComplete != null)
        {
			OnLoadComplete();
		}

        //游戏上场景
        AssetManager.SetDLThreadNum(mAssetMaxCount);
        if (mLoginScene != null)
        {
            mLoginScene.Release();
            mLoginScene = null;
        }
        if (mAllConfigAsset != null)
		{
			// Drops the references taken when each asset was requested, so those assets are no
			// longer held by this loader.
			mAllConfigAsset.refCount = 0;
		}
        if (mUIAssetDep != null)
        {
            mUIAssetDep.refCount = 0;
        }
		if(mConfigBatch != null)
		{
			mConfigBatch.refCount = 0;
		}
	}

    /// <summary>
    /// Resets every stage flag and URL for a fresh run. It must run before StartLoadGame raises the
    /// thread count, otherwise 10 would be saved and restored in place of the original value.
    /// </summary>
    public void InitFlag()
    {
        mAssetMaxCount = AssetManager.instance.GetDLThreadNum();

        mGameLoading = true;
        mLoadGameComplete = false;
        mAllConfigLoaded = false;
        mUILoaded = false;
        mSceneLoaded = false;

        mConfigLoaded = false;
        mConfigParsed = false;
        mGameConfigParsed = false;
        mSheetConfigParsed = false;
        mLangConfigParsed = false;

        mUrlBrick = string.Empty;
        mUrlSingleBrick = string.Empty;
        mUrlSlot = string.Empty;
        mUrlLang = string.Empty;
        mUrlConfig = string.Empty;
        mUrlPhrase = string.Empty;
        mUrlSinglePhrase = string.Empty;
    }

    /// <summary>
    /// Entry point. It is ignored while a load is already running, and it shows the loading window
    /// and the start-of-game text before any downloading begins.
    /// </summary>
    public void StartLoadGame()
    {
        if (mGameLoading)
            return;

        GameUIManager.instance.ShowWindow(Gm.UI.EUIWindow.PLS_LoadScene, true);

        //游戏开始加载
        ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEUpdateTopTextChange);
        if (e != null)
        {
            e.SetID(Common.GameEventID.GEUpdateTopTextChange);
            e.AddParameter(StringManagerParser.instance().GetCClauseStr("SYSTEM_GAMESTART"));
        }

        InitFlag();

        //先提高下载速度,加载完后设置回去
        AssetManager.SetDLThreadNum(10);
        StreamingLoader.useLocalPath = true;

        // When ResourceConfigManager already holds its configs, the all-config bundle download is
        // skipped and the batch stage starts at once.
        if (ResourceConfigManager.instance.mConfigLoaded)
        {
            mAllConfigLoaded = true;
            LoadGameNecessary();
        }
        else
        {
            LoadAllConfigBegin();
        }
    }

    //-------------------------------------------------
    //	四大异步第一步，加载使用AB打包的配置
    protected void LoadAllConfigBegin()
    {
		// Stage one: the bundle download calls LoadAllConfigEnd when done. The reference count is
		// raised so the asset stays held until OnComplete clears it.
		mAllConfigAsset = AssetManager.instance.GetAsset(PkgSetting.PkgAllSceneAsset, new AssetEx.LoadComplete(LoadAllConfigEnd), AssetPRI.DownloadPRI_Plain);
        mAllConfigAsset.refCount++;
    }

    /// <summary>
    /// On a parse failure it shows an error box and returns with mAllConfigLoaded still false, so
    /// no later stage is started.
    /// </summary>
    protected void LoadAllConfigEnd(AssetEx asset)
    {
        bool bLoad = ResourceConfigManager.instance.LoadAllConfig(asset);
        if (!bLoad)
        {
            Debug.LogError("LoadAllConfig Failed: " + asset.url + " " + asset.size);
            string strTitle = StringManagerParser.instance().GetCClauseStr("SYSTEM_ERROR");
            string strContent = StringManagerParser.instance().GetCClauseStr("ERROR_LOADCONFIGFAILED");
            string strBtnOk = StringManagerParser.instance().GetCClauseStr("SYSTEM_OK");

            SystemMessageBox.ShowCancel(strTitle, strContent, strBtnOk);

            return;
        }

        CharacterVersionManager.GetInstance().Load();

        mAllConfigLoaded = true;
        LoadGameNecessary();
    }

    /// <summary>
    /// Stage two: builds the asset URLs and queues five assets into one batch. Each asset's own
    /// handler parses its data, while ConfigComplete fires for the batch as a whole.
    /// </summary>
    protected void LoadGameNecessary()
    {
        //--------------- 游戏资源--------------------
        mUrlLang = ScriptsLoader.getGameURL(PkgSetting.NameLangCN, PkgSetting.NameLangCN);
        mUrlConfig = ScriptsLoader.getGameURL("config", "config");
        string url_sheet = ScriptsLoader.getGameURL("sheets", "sheet");

        mUrlSlot = ScriptsLoader.getGameURL("sheets", "visualslot");

        //------------- 批量加载 -----------------
        mConfigBatch = AssetManager.instance.CreateBatchAsset(ConfigComplete);
		mConfigBatch.refCount++;		

		AssetCollectDepEx dep = null;        
        dep = AssetManager.instance.AddAsset2Batch(mConfigBatch, mUrlConfig, null, AssetPRI.DownloadPRI_Plain);
        dep.mLoadedCompleteHandler += GameConfigComplete;

        dep = AssetManager.instance.AddAsset2Batch(mConfigBatch, mUrlLang, null, AssetPRI.DownloadPRI_Plain);
        dep.mLoadedCompleteHandler+= LangSheetComplete;

        dep = AssetManager.instance.AddAsset2Batch(mConfigBatch, url_sheet, null, AssetPRI.DownloadPRI_Plain);
        dep.mLoadedCompleteHandler += SheetComplete;

        dep = AssetManager.instance.AddAsset2Batch(mConfigBatch, mUrlSlot, null, AssetPRI.DownloadPRI_Plain);
        dep.mLoadedCompleteHandler += SheetSlotComplete;

        dep = AssetManager.instance.AddAsset2Batch(mConfigBatch, "scene/allshader.ab", null, AssetPRI.DownloadPRI_Plain);
        dep.mLoadedCompleteHandler += AllShaderLoadComplete;

        // Called only after all five assets have been added to the batch.
        mConfigBatch.FoundComplete();
    }

    /// <summary>
    /// Stage three, started from GetConfigParseProgress once all parsing is done. If the login
    /// window already exists, nothing is downloaded and the scene stage starts directly.
    /// </summary>
    protected void LoadUI()
    {
        if (GameUIManager.instance.GetWindow(Gm.UI.EUIWindow.PLo_Login) != null)
        {
            mUILoaded = true;
            LoadLoginScene();
        }
        else
        {
            //加载UI
            mUIAssetDep = GameUIManager.instance.ShowWindow(Gm.UI.EUIWindow.PLo_Login, false, LoadUIComplete);
            if (mUIAssetDep != null)
            {
                mUIAssetDep.refCount++;
            }
        }
    }
	
	protected void LoadUIComplete(AssetCollectDepEx assetDep)
	{
	    mUILoaded = true;
        LoadLoginScene();
	}

    /// <summary>
    /// Stage four. Rich-label depth changes are switched off here and turned back on in
    /// OnLoginSceneEnd. When no enabled login scene is configured, the scene stage is treated as
    /// finished at once.
    /// </summary>
    protected void LoadLoginScene()
    {
        ExUIRichLabel.mChangeDepth = false;

        if (xyjClient.mLoginSceneSetting == null || xyjClient.mLoginSceneSetting.LoginScene == null || !xyjClient.mLoginSceneSetting.LoginScene.SceneEnable)
        {
            OnLoginSceneEnd();
        }
        else
        {
            mLoginScene = SceneManager.Instance.LoadLoginScene(xyjClient.mLoginSceneSetting.LoginScene.SceneName, OnLoginSceneEnd, false);
        }
    }
	
	/// <summary>
	/// Completion for the login scene load, and also called directly when no login scene is
	/// configured.
	/// </summary>
	protected void OnLoginSceneEnd()
    {
        mSceneLoaded = true;
        ExUIRichLabel.mChangeDepth = true;

        //预载主界面一
        GameUIManager.instance.PreDownloadWindow1();

        OnComplete();
    }
    //ResourceConfigManager 加载结束后，该回调来加载其他的游戏式样
    protected void ConfigComplete(BatchAssetEx batch)
    {
        mConfigLoaded = true;
    }

    /// <summary>
    /// A failed parse shows an error box and leaves mLangConfigParsed false, so LoadUI is never
    /// reached.
    /// </summary>
    protected void LangSheetComplete(AssetCollectDepEx assetDep)
    {
        mLangConfigParsed = ScriptsLoader.LoadLangSheetFile(mUrlLang);
        if (!mLangConfigParsed)
        {
            string strTitle = StringManagerParser.instance().GetCClauseStr("SYSTEM_ERROR");
            string strContent = StringManagerParser.instance().GetCClauseStr("ERROR_LOADLANGFAILED");
            string strBtnOk = StringManagerParser.instance().GetCClauseStr("SYSTEM_OK");

            SystemMessageBox.ShowCancel(strTitle, strContent, strBtnOk);
            return;
        }
    }

    protected void LoadStringCache(AssetCollectDepEx assetDep)
    {
      
    }

    //-----------加载游戏式样----------------------
    private void GameConfigComplete(AssetCollectDepEx assetDep)
    {
        StartCoroutine(DoLoadConfigFile());
    }

    /// <summary>
    /// Reports a failed config section by name in an enLoadCfgErr event; loading is not stopped.
    /// </summary>
    private void OnLoadError(string errorInfo)
    {
        ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.enLoadCfgErr);
        if (e != null)
        {
            e.AddParameter(errorInfo);
        }
    }

    /// <summary>
    /// Parses each section of the config asset in turn and reports any failure through OnLoadError
    /// while continuing with the next section. Each yield return 1 resumes the coroutine on a later
    /// frame, so the work is split into time slices. mGameConfigParsed is set only after the final
    /// slice and the device check.
    /// </summary>
    IEnumerator DoLoadConfigFile()
    {
        bool bLoad = false;

        bLoad = ScriptsLoader.LoadClientConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("client_config");
        }

        // The results of the login config and the database/network info loads are not checked, so
        // failures here raise no error event.
        ScriptsLoader.LoadLoginConfig(mUrlConfig);

        //加载数据和网络微端，并且初始化数据库
        ScriptsLoader.LoadDbAndNetInfo(mUrlConfig);

        yield return 1;                     //第一次切时间片

        bLoad = ScriptsLoader.LoadUISymbol(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("ui_symbol");
        }

        bLoad = ScriptsLoader.LoadGMCommands(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("gm");
        }

        bLoad = ScriptsLoader.LoadHeadInfoConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("head_info");
        }
        bLoad = ScriptsLoader.LoadStyleConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("style_config");
        }

        bLoad = RSingleton<Common.MessageCodeMgr>.GetInstance().Load();
        if (!bLoad)
        {
            OnLoadError("message_code");
        }

        yield return 1;

        bLoad = ScriptsLoader.LoadNpcFuncConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("npc_function");
        }
        bLoad = ScriptsLoader.LoadChargeConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("charge");
        }

        //工会活动除夕抽签需要，最先加载
        GameUIManager.instance.Load();
        bLoad = ScriptsLoader.LoadUILayerConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("ui_layer");
        }

        yield return 1;

        bLoad = ScriptsLoader.LoadGroupSkillConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("group_skill");
        }
        bLoad = ScriptsLoader.LoadGroupUpdateConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("group_update");
        }
        bLoad = ScriptsLoader.LoadGuildLotteryConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("guild_lottery");
        }
        bLoad = ScriptsLoader.LoadGuildLotteryBestRewardConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("guild_reward");
        }
        bLoad = ScriptsLoader.LoadSrvGroupInfoConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("srv_group");
        }
        // Runs after LoadSrvGroupInfoConfig in this sequence.
        bLoad = RealSingleton<ServiceManager>.GetInstance().BuildShardGroupList();
        if (!bLoad)
        {
            OnLoadError("build_srv_group");
        }

        yield return 1;

        bLoad = ScriptsLoader.LoadXiuxianPointConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("xiuxian_point");
        }

        bLoad = ScriptsLoader.LoadSceneUiControlConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("scene_ui");
        }

        bLoad = ScriptsLoader.LoadNpcFuncInfo(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("npc_func");
        }

        bLoad = ScriptsLoader.LoadBattleScoreUpInfo(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("battle_score_up");
        }
        bLoad = ScriptsLoader.LoadUseBagItemInfo(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("bag_use");
        }
        bLoad = ScriptsLoader.LoadMaskConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("mask_config");
        }
        bLoad = ScriptsLoader.LoadPushMsgConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("push_msg");
        }

        bLoad = ScriptsLoader.LoadUserCommentConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("user_comment");
        }

        bLoad = ScriptsLoader.LoadBackLingQiConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("user_comment");
        }

        bLoad = ScriptsLoader.LoadBubbleSpeakConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("bubble_speak");
        }

        yield return 1;

        bLoad = ScriptsLoader.LoadFaceIconConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("face_icon");
        }

        bLoad = ScriptsLoader.LoadAnimatRobotConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("animat_robot");
        }

        yield return 1;

        bLoad = ScriptsLoader.LoadPetSheetNameConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("pet_name");
        }

        bLoad = ScriptsLoader.LoadUIEffectsConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("ui_effect");
        }

        bLoad = ScriptsLoader.LoadGiftsItemConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("gift_item");
        }
        bLoad = ScriptsLoader.LoadAddItemTipsConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("gain_tip");
        }

        yield return 1;

        bLoad = ScriptsLoader.LoadEquipWuShengConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("ws_eqguide");
        }
        bLoad = ScriptsLoader.LoadEquipYiXianConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("xy_eqguide");
        }
        bLoad = ScriptsLoader.LoadEquipWuLingConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("wl_eqguide");
        }
        bLoad = ScriptsLoader.LoadEquipFeiYuConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("fy_eqguide");
        }

        yield return 1;

        bLoad = ScriptsLoader.LoadVipCardRewardConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("vip_card");
        }
        bLoad = ScriptsLoader.LoadLoginSceneConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("login_scene");
        }
        bLoad = ScriptsLoader.LoadMapBattleConf(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("auto_battle");
        }
        bLoad = ScriptsLoader.LoadCommonLogicConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("com_logic");
        }

        bLoad = ScriptsLoader.LoadVipRewardConf(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("vip_reward");
        }

        bLoad = ScriptsLoader.LoadPlayMenuConfig(mUrlConfig);
        if (!bLoad)
        {
            OnLoadError("play_menu");
        }

        yield return 1;
        // The device check runs before mGameConfigParsed is set, so the UI stage cannot start
        // until it has returned.
        xyjClient.RunDeviceCheck();
        mGameConfigParsed = true;
    }

    //sheet sheetindex. phrasesheet regexTerm的解析
    private void SheetComplete(AssetCollectDepEx assetDep)
    {
        Debug.Log("SheetComplete start");
        if (assetDep == null)
        {
            string strTitle = StringManagerParser.instance().GetCClauseStr("SYSTEM_ERROR");
            string strContent = StringManagerParser.instance().GetCClauseStr("ERROR_SHEET_FAILED");
            string strBtnOk = StringManagerParser.instance().GetCClauseStr("SYSTEM_OK");

            SystemMessageBox.ShowCancel(strTitle, strContent, strBtnOk);
            return;
        }
        AssetEx asset = assetDep.GetAsset();

        FileHolder sheetholder = asset.Load("sheet") as FileHolder;
        if (sheetholder == null)
        {
            string strTitle = StringManagerParser.instance().GetCClauseStr("SYSTEM_ERROR");
            string strContent = StringManagerParser.instance().GetCClauseStr("ERROR_SHEET_FAILED");
            string strBtnOk = StringManagerParser.instance().GetCClauseStr("SYSTEM_OK");

            SystemMessageBox.ShowCancel(strTitle, strContent, strBtnOk);
            return;
        }

        bool bsheetfile = false;
        UnZipFileManager.UnZipInfo unzipinfo = Singleton<UnZipFileManager>.GetInstance().GetUnZipInfo("sheet_block");
        // Sheet data is loaded from memory when file access is disabled or no "sheet_block" unzip
        // entry exists.
        if (RealSingleton<ServiceManager>.GetInstance().IsDisableSheetFile() || unzipinfo == null)    //非微端或者异常，禁止文件访问
        {
            bsheetfile = Singleton<SheetByteContainer>.GetInstance().LoadSheetBytes(sheetholder.bin0);
        }
        else
        {
            // Otherwise the blob is written to disk when the entry is flagged or the file is
            // missing, then loaded from that file. If that load fails, the loader falls back to
            // loading it from memory.
            if (unzipinfo.need || !System.IO.File.Exists(unzipinfo.unFilePath))
            {
                Singleton<UnZipFileManager>.GetInstance().WriteFile(unzipinfo.unFilePath, sheetholder.bin0);
            }

            bsheetfile = FileDBManager.GetInstance().Load(unzipinfo.unFilePath);
            if (!bsheetfile)
            {
                bsheetfile = Singleton<SheetByteContainer>.GetInstance().LoadSheetBytes(sheetholder.bin0);
            }
        }

        bool bsheetindex = Singleton<SheetIndexManager>.GetInstance().LoadSheetIndex(sheetholder.bin1);
        bool bphrasequence = RealSingleton<PhraseSheetManager>.GetInstance().LoadBrick2Phrase(sheetholder.bin2);

        mSheetConfigParsed = (bsheetfile && bsheetindex && bphrasequence);
        if (!mSheetConfigParsed)
        {
            string strTitle = StringManagerParser.instance().GetCClauseStr("SYSTEM_ERROR");
            string strContent = StringManagerParser.instance().GetCClauseStr("ERROR_SHEET_FAILED");
            string strBtnOk = StringManagerParser.instance().GetCClauseStr("SYSTEM_OK");

            SystemMessageBox.ShowCancel(strTitle, strContent, strBtnOk);
            return;
        }

        Debug.Log("SheetComplete end");
    }

    /// <summary>
    /// Raises this dependency's own reference count and hands its asset to ShaderManager.
    /// </summary>
    private void AllShaderLoadComplete(AssetCollectDepEx assetDep)
    {
        assetDep.refCount++;
        Singleton<ShaderManager>.GetInstance().ShaderAssetex = assetDep.GetAsset();
    }

    /// <summary>
    /// Loads the visual slot and skill-to-attack mappings without checking results. No flag is set,
    /// so this handler does not gate progress.
    /// </summary>
    private void SheetSlotComplete(AssetCollectDepEx assetDep)
    {
        ScriptsLoader.LoadVisualSlot(mUrlSlot);
        ScriptsLoader.LoadSkillId2AttackId(mUrlSlot);
    }

    /// <summary>
    /// Reports 1 once the bundle is parsed or was already loaded; otherwise it reports the download
    /// progress, or 0 before the request exists.
    /// </summary>
    public float GetAllConfigProgress()
	{
        if (mAllConfigLoaded)
        {
            return 1.0f;
        }

        return mAllConfigAsset != null ? mAllConfigAsset.progress : 0.0f;
	}
	
	/// <summary>
	/// Ratio of completed to queued batch assets, for example 2 of 5 gives 0.4. Zero queued assets
	/// gives 0 rather than a division by zero.
	/// </summary>
	public float GetConfigLoadProgress()
	{
        if (mConfigLoaded)
        {
            return 1.0f;
        }

        if (mConfigBatch == null)
        {
            return 0.0f;
        }

        int numTotal = mConfigBatch.assetCount;
        int numComplete = mConfigBatch.completeCount;
        if (numTotal == 0)
        {
            return 0f;
        }

        float ret = ((float)numComplete) / ((float)numTotal);

        return ret;
	}

	/// <summary>
	/// Has a side effect. The first call that sees the batch downloaded and all three parse flags
	/// set marks parsing done and starts LoadUI. It returns 0 on that call and 1 on later calls.
	/// </summary>
	public float GetConfigParseProgress()
	{
        if (!mConfigLoaded)
        {
            return 0f;
        }

        if (mConfigParsed)
        {
            return 1.0f;
        }

        if (mGameConfigParsed && mSheetConfigParsed && mLangConfigParsed)
        {
            mConfigParsed = true;
            //说明配置加载完成，这个时候开始加载UI和场景
            LoadUI();
        }

        return 0f;
	}

	/// <summary>
	/// Returns 1 as soon as LoadUI finds the login window already present, because mUILoaded is
	/// then set directly.
	/// </summary>
	public float GetUIProgress()
	{
		if(mUILoaded)
		{
			return 1.0f;
		}
        return mUIAssetDep != null ? mUIAssetDep.progress : 0.0f;
    }

    /// <summary>
    /// Follows the SceneEx progress. It returns 1 once OnLoginSceneEnd has run, including when no
    /// scene was loaded at all.
    /// </summary>
    public float GetLoginSceneProgress()
    {
        if (mSceneLoaded)
        {
            return 1.0f;
        }
        return mLoginScene != null ? mLoginScene.progress : 0.0f;
    }
}
