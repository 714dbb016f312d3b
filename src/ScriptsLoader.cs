/*
 * Pulls named configuration entries out of asset packages and hands them, as raw bytes or as UTF-8
 * text, to singleton managers and client parsers. Nearly every loader follows the same path:
 * LoadPkgConfig asks AssetManager for the package named by url, LoadPkgConfigDirect opens a
 * FileHolder inside it and reads one entry by name, and the result goes to one consumer.
 * Language-specific entries come from a holder named "lang_" plus the current language string, and
 * a few loaders read TextAssets from Resources instead of a package. The only state shared across
 * calls is mMsgBin: LoadDbAndNetInfo fills it, InitDbAndMsg consumes it, and Clear resets it. Most
 * loaders catch and log their own exceptions, and the bool ones report failure as false.
 */
using System;
using System.Text;
using UnityEngine;
using LitJson;
using FenteDex;
using Common;

public class ScriptsLoader
{
    /// <summary>
    /// Raw bytes of the "msg" entry of the "config" holder. It stays null until LoadDbAndNetInfo
    /// succeeds, so InitDbAndMsg must run after that call or GameClient.InitMsg receives null.
    /// </summary>
    static public byte[] mMsgBin = null;
    static public string mMsgXmlString = null;

    static public bool mInitMsgDone = false;
    protected static System.Text.StringBuilderEx mBufferText = new System.Text.StringBuilderEx(64);

    /// <summary>
    /// Resets only the two message fields. mInitMsgDone and mBufferText are left as they are.
    /// </summary>
    static public void Clear()
    {
        mMsgXmlString = null;
        mMsgBin = null;
    }
    /// <summary>
    /// Requests the package with plain download priority and no callback, then loads aliasAsset
    /// from it. Null comes back in two cases: the package is missing (logged through
    /// ClientCommon.Log), or the loaded object is not a FileHolder, because the as-cast yields null
    /// (a warning is logged). Unlike LoadPkgConfigDirect it returns the whole holder, so a caller
    /// can pull several entries from one holder.
    /// </summary>
    public static FileHolder GetFileHolder(string pkg, string aliasAsset)
    {
        AssetEx asset = AssetManager.instance.GetAsset(pkg, null, AssetPRI.DownloadPRI_Plain);

        if (asset == null)
        {
            ClientCommon.Log("Get Pkg " + pkg + " faild");
            return null;
        }
        FileHolder ret = asset.Load(aliasAsset) as FileHolder;

        if (ret == null)
        {
            Debug.LogWarning("Get" + pkg + "FileHolder Failure!");
        }

        return ret;
    }
    // 返回数据传入方法，保障LoadDB的过程不会终止
    public static byte[] LoadPkgConfig(string pkg, string aliasAsset, string file, bool removePkg = false, AssetEx.LoadComplete fun = null)
    {
        // The callback is passed to GetAsset in both branches. With no callback the package has to
        // be available at once, and the entry's bytes are returned. With a callback the method
        // returns null without reading any entry, so no bytes come back through the return value.
        // Every loader in this class passes null and takes the synchronous branch.
        AssetEx asset = AssetManager.instance.GetAsset(pkg, fun, AssetPRI.DownloadPRI_Plain);
        if (fun == null)
        {
            // The null-package check exists only on the synchronous path. On the callback path a
            // null asset is not reported here.
            if (asset == null)
            {
                ClientCommon.Log("Get Pkg " + pkg + " faild");
                return null;
            }
            return LoadPkgConfigDirect(asset, pkg, aliasAsset, file, removePkg);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Does two lookups: aliasAsset inside the package, cast to FileHolder, and then the named file
    /// inside that holder. Each failure logs its own message and falls through to the final null.
    /// For example, LoadDbAndNetInfo(url) arrives here with pkg = url, aliasAsset "config" and file
    /// "database".
    /// </summary>
    static public byte[] LoadPkgConfigDirect(AssetEx pkgAsset, string pkg, string aliasAsset, string file, bool removePkg)
    {
        FileHolder fh = pkgAsset.Load(aliasAsset) as FileHolder;

        if (fh != null)
        {
            byte[] byteArray = fh.GetFileBinByName(file);
            if (byteArray != null)
            {
                // refCount is zeroed only after the entry's bytes were found. When the holder or
                // the file lookup fails, the package's refCount is left untouched.
                if (removePkg)
                {
                    pkgAsset.refCount = 0;
                }
                return byteArray;
            }
            else
            {
                ClientCommon.Log("Error: when load pkg file " + file);
            }
        }
        else
        {
            ClientCommon.Log("load aliasAsset " + aliasAsset + " from pkg " + pkg + " faild");
        }
        return null;
    }

    /// <summary>
    /// Reads the "database" and "msg" entries of the "config" holder in package url.
    /// </summary>
    static public void LoadDbAndNetInfo(string url)
    {
        //消息id和网络数据加载
        byte[] databasexml = LoadPkgConfig(url, "config", "database", false, null);
        // LoadDB's bool result is ignored, so a database failure does not stop the msg entry from
        // being fetched.
        LoadDB(databasexml);
        // The msg bytes are only stored here, not parsed. InitDbAndMsg hands them to GameClient
        // later.
        mMsgBin = LoadPkgConfig(url, "config", "msg", false, null);
        // A missing entry leaves mMsgBin null, and a later InitDbAndMsg then passes null to
        // InitMsg.
        if (mMsgBin == null)
        {
            Debug.LogError("Load msg_id.bytes Error");
            return;
        }
    }

    /// <summary>
    /// Second stage after LoadDbAndNetInfo. It has no null check and no try block, so any exception
    /// from InitMsg or InitServerDatabase propagates to the caller.
    /// </summary>
    static public void InitDbAndMsg()
    {
        Singleton<GameClient>.GetInstance().InitMsg(mMsgBin);
        Singleton<GameClient>.GetInstance().InitServerDatabase();
    }

    //加载服务器数据
    static public bool LoadDB(byte[] xmlString)
    {
        // The parameter holds raw bytes despite its name. DBXMLManager.Init runs first, and
        // GameClient's server database is initialised only if Init did not throw. Any exception
        // from either step is logged, and the method returns false.
        try
        {
            RealSingleton<ZenraLix.DBXMLManager>.GetInstance().Init(xmlString);
            FenteDex.Singleton<FenteDex.GameClient>.GetInstance().InitServerDatabase();
        }
        catch (Exception ex)
        {
            Debug.LogError("LoadDB: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Both "visual_slot" and "skillid2attackid" are entries of the same "visualslot" holder. The
    /// array length is passed alongside the bytes. The method is void, so a caller cannot tell
    /// whether loading failed; failures appear only in the log.
    /// </summary>
    static public void LoadVisualSlot(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "visualslot", "visual_slot", false, null);
            if (byteArray != null)
            {
                FenteDex.Singleton<VisualSlotManager>.GetInstance().Load(byteArray, byteArray.Length);
            }
            else
            {
                ClientCommon.Log("[Error]: load visual_slot !");
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("LoadVisualSlot: " + ex.ToString());
        }
    }

    /// <summary>
    /// Reads "skillid2attackid" from the "visualslot" holder and passes the raw bytes, not decoded
    /// text, to CAttackListManager. A missing entry or an exception is only logged.
    /// </summary>
    static public void LoadSkillId2AttackId(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "visualslot", "skillid2attackid", false, null);
            if (byteArray != null)
            {
                FenteDex.Singleton<CAttackListManager>.GetInstance().Load(byteArray);
            }
            else
            {
                ClientCommon.Log("[Error]: skillid2attackid !");
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("LoadSkillId2AttackId: " + ex.ToString());
        }
    }

    /// <summary>
    /// Entry and holder names are built from sLangType. With "en", for example, the holder is
    /// "lang_en" and the entry is "mapidtoscenename_en". The result is SceneManager.LoadMapid's own
    /// bool on the UTF-8 text, or false on a missing entry or any exception. LoadLangSheetFile
    /// returns this value as its own result.
    /// </summary>
    static public bool LoadMapId(string url, string sLangType)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "lang_" + sLangType, "mapidtoscenename_" + sLangType, false, null);
            if (byteArray == null)
            {
                Debug.LogError("Load mapidtoscenename.xml Error");
                return false;
            }
            return SceneManager.GetInstance().LoadMapid(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogError("LoadMapId: " + ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Wraps the decoded text in a StringBuilderEx and passes it by reference, together with
    /// CurrentLangType, to the phrase parser. A null array is reported and nothing is parsed.
    /// Decoding and parsing errors are logged, not rethrown.
    /// </summary>
    static public void LoadSystemLangPhraseFile(byte[] text)
    {
        try
        {
            if (text == null)
            {
                Debug.LogError("Load LangPhraseFile Error");
                return;
            }

            StringBuilderEx miniXmlString = new StringBuilderEx(Encoding.UTF8.GetString(text));
            T3StringManager.StringManagerParser.instance().parsePhraseDoc(ref miniXmlString, T3StringManager.StringManagerParser.CurrentLangType);
        }
        catch (Exception ex)
        {
            Debug.LogError("LoadSystemLangPhraseFile: " + ex.ToString());
        }
    }

    /// <summary>
    /// Only staticText is null-checked. If it is null, none of the tables is parsed, and helpText
    /// and uiText are skipped as well. The parse order is static, help, UI, and an exception in one
    /// stops the later ones.
    /// </summary>
    static public void LoadLangPhraseFile(byte[] staticText, byte[] helpText, byte[] uiText, byte[] loadingTipsText)
    {
        try
        {
            if (staticText == null)
            {
                Debug.LogError("Load LangPhraseFile Error");
                return;
            }
            T3StringManager.StringManagerParser.instance().ParseStaticString(staticText);
            T3StringManager.StringManagerParser.instance().ParseStaticString(helpText);
            T3StringManager.StringManagerParser.instance().ParseStaticString(uiText);
        }
        catch (Exception ex)
        {
            Debug.LogError("LoadLangPhraseFile: " + ex.ToString());
        }
    }

    

    /// <summary>
    /// Uses a separate "systemLang_" holder. With language string "en" it reads entry
    /// "phrase_messagecode_system_en" from holder "systemLang_en". A missing entry arrives as null
    /// and is reported inside LoadSystemLangPhraseFile, not here.
    /// </summary>
    static public void LoadSystemLangSheetFile(string url)
    {
        try
        {
            string sLangType = T3StringManager.StringManagerParser.CurrentLangStr;
            byte[] uiTextArray = LoadPkgConfig(url, "systemLang_" + sLangType, "phrase_messagecode_system_" + sLangType, false, null);
            LoadSystemLangPhraseFile(uiTextArray);
        }
        catch (Exception ex)
        {
            ClientCommon.Log("LoadSystemLangSheetFile: " + ex.ToString());
        }
    }

    /// <summary>
    /// Every entry comes from the single holder "lang_" plus CurrentLangStr. The returned bool is
    /// only the map-id result. The invite, daily-activity, reward and state-tip sub-loaders are
    /// void and log their own failures, and the manager Load calls receive raw arrays that may be
    /// null. Any exception that escapes a step skips all remaining steps and makes the method
    /// return false.
    /// </summary>
    static public bool LoadLangSheetFile(string url)
    {
        try
        {
            string sLangType = T3StringManager.StringManagerParser.CurrentLangStr;


            byte[] uiTextArray = LoadPkgConfig(url, "lang_" + sLangType, "langUI_" + sLangType, false, null);
            byte[] staticTextArray = LoadPkgConfig(url, "lang_" + sLangType, "static_string_" + sLangType, false, null);
            byte[] staticHelpStringArray = LoadPkgConfig(url, "lang_" + sLangType, "static_help_string_" + sLangType, false, null);
            byte[] storyConfig = LoadPkgConfig(url, "lang_" + sLangType, "story_" + sLangType, false, null);
            byte[] storyGuideConfig = LoadPkgConfig(url, "lang_" + sLangType, "storyGuide_" + sLangType, false, null);
            byte[] emoConfig = LoadPkgConfig(url, "lang_" + sLangType, "expression_" + sLangType, false, null);
            byte[] emoConfig2 = LoadPkgConfig(url, "lang_" + sLangType, "default_phrases_" + sLangType, false, null);
            byte[] guideExConfig = LoadPkgConfig(url, "lang_" + sLangType, "guideEx_" + sLangType, false, null);

            byte[] guideConfig = LoadPkgConfig(url, "lang_" + sLangType, "guide_" + sLangType, false, null);
            byte[] assistantConfig = LoadPkgConfig(url, "lang_" + sLangType, "assistant_" + sLangType, false, null);
            byte[] chatConfig = LoadPkgConfig(url, "lang_" + sLangType, "invalid_chat_words_" + sLangType, false, null);
            byte[] cacheExConfig = LoadPkgConfig(url, "lang_" + sLangType, "string_cache_ex_" + sLangType, false, null);
            // The phrase tables are parsed only when the static_string entry exists. A null static
            // table also skips the help and UI tables.
            LoadLangPhraseFile(staticTextArray, staticHelpStringArray, uiTextArray, null);
            byte[] loadingTipsTextArray = LoadPkgConfig(url, "lang_" + sLangType, "LoadingTips_string_" + sLangType, false, null);
            // The loading-tips bytes go to TipsManager unchecked, so a missing entry is passed on
            // as null.
            T3TipsManager.TipsManager.getInstance().ParseLoadingTipsString(loadingTipsTextArray);
            // The map-id result is kept in a local so that the remaining loaders still run. It is
            // returned only at the end.
            bool bMapid = LoadMapId(url, sLangType);
            LoadInviteConfig(url, sLangType);
            LoadDailyActivitiesConfig(url, sLangType);
            LoadShowRewardConfig(url, sLangType);
            LoadStateTipConfig(url, sLangType);
            Singleton<StoryManager>.GetInstance().Load(storyConfig);
            Singleton<StoryGuideManager>.GetInstance().Load(storyGuideConfig);
            Singleton<GuideExManager>.GetInstance().Load(guideExConfig);
            Singleton<ExpressionManager>.GetInstance().Load(emoConfig2);
            Singleton<GuideManager>.GetInstance().Load(guideConfig);
            Singleton<AssistantManager>.GetInstance().Load(assistantConfig);
            Singleton<ChatManager>.GetInstance().Load(chatConfig);
            LoadFBInviteConfig(url, sLangType);
            // If the string_cache_ex entry is missing, Encoding.UTF8.GetString throws
            // ArgumentNullException. The catch below then returns false even when the map ids
            // loaded.
            Singleton<StrMgrEx>.GetInstance().Init(Encoding.UTF8.GetString(cacheExConfig));//策划那边命名是ex2，程序这边又没有ex1，所以这边直接StrMrgEx
            return bMapid;
        }
        catch (Exception ex)
        {
            Debug.LogError("LoadLangSheet Exception: " + ex.ToString());
            return false;
        }
    }

    static public void LoadStringCache(string url)
    {
    }

    /// <summary>
    /// Decodes the "client_config" entry of the "config" holder as UTF-8 and hands the text to
    /// xyjClient. It returns false, at warning level, on a missing entry or any exception.
    /// </summary>
    static public bool LoadClientConfig(string url)
    {
        
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "client_config", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load symbol.xml Error");
                return false;
            }
            xyjClient.LoadClientConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadClientConfig: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Passes raw bytes to NpcFuncManager. LoadNpcFuncInfo is separate: it reads the
    /// "npc_function_config" entry as text into NpcFunctionManager.
    /// </summary>
    static public bool LoadNpcFuncConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "npc_function", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load npc_function.xml Error");
                return false;
            }
            Singleton<NpcFuncManager>.GetInstance().Load(byteArray);
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadNpcFuncConfig: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Language-specific; LoadLangSheetFile calls it with its own sLangType. With "en" it reads
    /// "invite_conf_client_en" from "lang_en". It is void, and failures are only logged.
    /// </summary>
    static public void LoadInviteConfig(string url, string sLangType)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "lang_" + sLangType, "invite_conf_client_" + sLangType, false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load invite_conf_client.xml Error");
                return;
            }
            Singleton<InviteManager>.GetInstance().Load(byteArray);
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadInviteConfig: " + ex.ToString());
        }
    }
    static public void LoadFBInviteConfig(string url, string sLangType)
    {
    }

    /// <summary>
    /// Decodes the "login_config" entry and hands the text to xyjClient. It is void, so a failure
    /// shows only as a warning.
    /// </summary>
    static public void LoadLoginConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "login_config", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load login_config.xml Error");
                return;
            }
            xyjClient.LoadLoginConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadClientConfig: " + ex.ToString());
        }
    }

    /// <summary>
    /// Hands the "StyleConfig" text to the static ExUIRichStyle.ParserAllFontInfo. It returns false
    /// on a missing entry or any exception.
    /// </summary>
    static public bool LoadStyleConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "StyleConfig", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load StyleConfig.xml Error");
                return false;
            }
            ExUIRichStyle.ParserAllFontInfo(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadStyleConfig: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads the bundled "static_config" TextAsset from Resources instead of a package, so it takes
    /// no url.
    /// </summary>
    static public void LoadStaticConfig()
    {
        try
        {
            TextAsset asset = Resources.Load("static_config") as TextAsset;
            if (asset == null)
            {
                Debug.LogWarning("LoadStaticConfig static_config is null");
                return;
            }
            xyjClient.LoadStaticConfig(asset.text);
            // The unload comes after xyjClient.LoadStaticConfig has returned, so the text string
            // has already been read and passed on.
            Resources.UnloadAsset(asset);
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadStaticConfig: " + ex.ToString());
        }
    }

    /// <summary>
    /// Bundled-resource variant. If "LoginScene" is missing, asset.text throws
    /// NullReferenceException, and the empty catch swallows it without any log. The overload that
    /// takes url reads the same-named entry from the "config" holder and does report failure.
    /// </summary>
    static public void LoadLoginSceneConfig()
    {
        try
        {
            TextAsset asset = Resources.Load(@"LoginScene") as TextAsset;
            xyjClient.LoadLoginSceneConfig(asset.text);
        }
        catch
        { }
    }

    /// <summary>
    /// Prefers the "srvlist_url_release" resource and falls back to "srvlist_url" only when the
    /// first is absent. An error is logged only when both are missing. The TextAsset is not
    /// unloaded afterwards.
    /// </summary>
    static public void LoadSrvListUrl()
    {
        try
        {
            TextAsset asset = null;
            string filepath = null;

            asset = Resources.Load(@"srvlist_url_release") as TextAsset;
            if (null == asset)
            {
                asset = Resources.Load(@"srvlist_url") as TextAsset;
            }

            if (asset != null)
            {
                xyjClient.LoadSrvListUrlConfig(asset.text);
            }
            else
            {
                Debug.LogError(@"File not exisit on path " + filepath);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Load ip_config failed ! " + ex.ToString());
        }
    }

    /// <summary>
    /// Decodes the "cmd" entry and passes it to xyjClient.LoadGMCommands. It logs at error level
    /// and returns false on a missing entry or any exception.
    /// </summary>
    static public bool LoadGMCommands(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "cmd", false, null);
            if (byteArray == null)
            {
                Debug.LogError("Load cmd.xml Error");
                return false;
            }
            xyjClient.LoadGMCommands(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogError("LoadGMCommands: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// There is no null check. A missing "headinfo" entry makes Encoding.UTF8.GetString throw
    /// ArgumentNullException, which the catch turns into a logged error and false.
    /// </summary>
    static public bool LoadHeadInfoConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "headinfo", false, null);
            HeadBarInfoDataManager.instance.Load(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogError("LoadHeadInfoConfig: " + ex.ToString());
            return false;
        }
        return true;
    }

    //加载UI资源
    static public bool LoadUISymbol(string url)
    {
        // Decodes the "symbol" entry and hands it to UIResourceManager.InitSprite. It returns
        // false on a missing entry or any exception.
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "symbol", false, null);
            if (byteArray == null)
            {
                Debug.LogError("Load symbol.xml Error");
                return false;
            }
            UIResourceManager.instance.InitSprite(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogError("LoadUISymbol: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Looks up the TextFileHolder registered under alias, parses its bin as JSON into a
    /// GameDataList on every call, and returns the mPath of the entry named fileName. It returns
    /// null with an error log when either the alias or the entry is missing. JSON parse errors are
    /// not caught here and reach the caller.
    /// </summary>
    static public string getGameURL(string alias, string fileName)
    {
        string url;

        TextFileHolder fh = ResourceConfigManager.instance.GetConfig(alias);
        if (fh == null)
        {
            Debug.LogError("Can Not Find the config of " + alias);
            return null;
        }
        GameDataList gameList = JsonMapper.ToObject<GameDataList>(fh.bin);
        GameData data = gameList.GetData(fileName);
        if (data == null)
        {
            Debug.LogError("Can Not Find the config of " + fileName);
            return null;
        }
        url = data.mPath;
        return url;
    }

    /// <summary>
    /// Always uses alias "config" and the "config" entry, then maps fileBase to its stored hash
    /// string through mFileToMd5. Each missing step logs a warning and yields null. The JSON is
    /// reparsed on every call, and parse errors propagate.
    /// </summary>
    static public string getGameMd5(string fileBase)
    {
        string url;

        TextFileHolder fh = ResourceConfigManager.instance.GetConfig("config");
        if (fh == null)
        {
            Debug.LogWarning("Can Not Find the config of Config.assetbundle");
            return null;
        }
        GameDataList gameList = JsonMapper.ToObject<GameDataList>(fh.bin);
        GameData data = gameList.GetData("config");
        if (data == null)
        {
            Debug.LogWarning("Can Not Find the config of Config.assetbundle");
            return null;
        }
        // The key is checked first, so an unknown fileBase ends in the warning and null instead of
        // an indexer lookup on a missing key.
        if (data.mFileToMd5.ContainsKey(fileBase))
        {
            url = data.mFileToMd5[fileBase];
            return url;
        }
        Debug.LogWarning("Cand not Get The Md5 Of" + fileBase);
        return null;
    }
    /// <summary>
    /// The entry name comes from the channel id: a CHID of 12 gives "charge_conf_12". If that entry
    /// is missing, the fixed "charge_conf_lkzsf" entry is tried instead. When both are missing,
    /// only a warning is logged, ChargeManager.Load still receives null, and the method returns
    /// true unless Load throws.
    /// </summary>
    static public bool LoadChargeConfig(string url)
    {
        try
        {
            string adid = string.Format("charge_conf_{0}", xyjClient.mADIDConfg.CHID);
            byte[] byteArray = LoadPkgConfig(url, "config", adid, false, null);
            if (byteArray == null)
            {
                byteArray = LoadPkgConfig(url, "config", "charge_conf_lkzsf", false, null);
            }
            if (byteArray == null)
            {
                Debug.LogWarning("Load  Error" + adid);
            }
            FenteDex.Singleton<ChargeManager>.GetInstance().Load(byteArray);
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadChargeConfig: " + ex.ToString());
            return false;
        }
        return true;
    }
    /// <summary>
    /// Passes the "xiuxianConfig" entry as raw bytes, not text, to XiuxianManager. It returns false
    /// on a missing entry or any exception.
    /// </summary>
    static public bool LoadXiuxianPointConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "xiuxianConfig", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load xiuxian_point_config.xml Error");
                return false;
            }
            Singleton<XiuxianManager>.GetInstance().LoadXiuxianPointConfig(byteArray);
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadXiuxianPointConfig: " + ex.ToString());
            return false;
        }
        return true;
    }
    /// <summary>
    /// Decodes the "serGroupInfo" entry for xyjClient.LoadSrvGroupInfoConfig. A missing entry
    /// returns false before any parsing.
    /// </summary>
    static public bool LoadSrvGroupInfoConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "serGroupInfo", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load SrvGroupInfoConfig.xml Error");
                return false;
            }
            if (byteArray != null)
            {
                xyjClient.LoadSrvGroupInfoConfig(Encoding.UTF8.GetString(byteArray));
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning("SrvGroupInfoConfig: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decodes the "ui_layer_config" entry into GameUILayerManager. It returns false on a missing
    /// entry or any exception.
    /// </summary>
    static public bool LoadUILayerConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "ui_layer_config", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load ui_layer_config.xml Error");
                return false;
            }
            GameUILayerManager.Instance.LoadUILayerConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadUILayerConfig: " + ex.ToString());
            return false;
        }
        return true;
    }
    /// <summary>
    /// Decodes the "scene_ui_control_config" entry into SceneUiManager. It returns false on a
    /// missing entry or any exception.
    /// </summary>
    static public bool LoadSceneUiControlConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "scene_ui_control_config", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load scene_ui_control_config.xml Error");
                return false;
            }
            SceneUiManager.Instance.LoadSceneUIConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("scene_ui_control_config: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads the "skill_iu" entry of the "config" holder as UTF-8 text into
    /// GroupManager.Instance.LoadGroupSkillConfig. It returns false on a missing entry or any
    /// exception.
    /// </summary>
    static public bool LoadGroupSkillConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "skill_iu", false, null);
            if (byteArray == null)
            {
                Debug.LogError("i have been here");
                return false;
            }
            GroupManager.Instance.LoadGroupSkillConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadGroupSkillConfig: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads the "configiu" entry as text into GroupManager.Instance.LoadGroupUpdateConfig. It
    /// returns false on a missing entry or any exception.
    /// </summary>
    static public bool LoadGroupUpdateConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "configiu", false, null);

            if (byteArray == null)
            {
                Debug.LogError("i have been here");
                return false;
            }
            GroupManager.Instance.LoadGroupUpdateConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadGroupUpdateConfig: " + ex.ToString());
            return false;
        }
        return true;
    }


    /// <summary>
    /// Decodes the "npc_function_config" entry for NpcFunctionManager. The text-based path here is
    /// distinct from LoadNpcFuncConfig's raw-byte path.
    /// </summary>
    static public bool LoadNpcFuncInfo(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "npc_function_config", false, null);
            if (byteArray == null)
            {
                Debug.LogError("i have been here");
                return false;
            }
            NpcFunctionManager.GetInstance().LoadNpcFunctionConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadNpcFuncInfo: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decodes the "battle_score_up" entry for BattleScoreUpManager. It returns false on a missing
    /// entry or any exception.
    /// </summary>
    static public bool LoadBattleScoreUpInfo(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "battle_score_up", false, null);
            if (byteArray == null)
            {
                Debug.LogError("i have been here");
                return false;
            }
            BattleScoreUpManager.GetInstance().LoadBattleScoreUpConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadNpcFuncInfo: " + ex.ToString());
            return false;
        }
        return true;
    }
    /// <summary>
    /// The work is split into three try blocks: one fetches the entry, and one each feeds its
    /// decoded text to the tooltip manager and the teleport trigger manager. A missing entry or a
    /// fetch exception returns false before either manager runs.
    /// </summary>
    static public bool LoadUseBagItemInfo(string url)
    {
        byte[] byteArray = null;
        try
        {
            byteArray = LoadPkgConfig(url, "config", "useBagItem_function_config", false, null);
            if (byteArray == null)
            {
                Debug.LogError("i have been here");
                return false;
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning(" LoadUseBagItemInfo: " + ex.ToString());
            return false;
        }
        // noerr accumulates failures so the teleport config still loads when the tooltip parse
        // throws. For example, if the tooltip parse throws and the teleport parse succeeds, the
        // teleport data is loaded and the method returns false.
        bool noerr = true;
        try
        {
            Singleton<UIToolTipManagerEx>.GetInstance().LoadConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning(" LoadUseBagItemInfo: " + ex.ToString());
            noerr = false;
        }
        try
        {

            Singleton<TeleportTriggerManager>.GetInstance().LoadConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning(" LoadTeleport: " + ex.ToString());
            noerr = false;
        }

        return noerr;
    }

    /// <summary>
    /// Decodes the "mask_conf" entry for MaskManager, reached through the Instance property. It
    /// returns false on a missing entry or any exception.
    /// </summary>
    static public bool LoadMaskConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "mask_conf", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load mask_conf.xml Error");
                return false;
            }
            Singleton<MaskManager>.Instance.LoadMaskConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("mask_conf: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decodes the "PushMsgConfig" entry for PushMsgManger. It returns false on a missing entry or
    /// any exception.
    /// </summary>
    static public bool LoadPushMsgConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "PushMsgConfig", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load PushMsgConfig.xml Error");
                return false;
            }
            Singleton<PushMsgManger>.GetInstance().LoadPushMsgCfg(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("PushMsgConfig: " + ex.ToString());
            return false;
        }
        return true;
    }
    /// <summary>
    /// Decodes the "UserComment" entry for UserCommentManger. It returns false on a missing entry
    /// or any exception.
    /// </summary>
    static public bool LoadUserCommentConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "UserComment", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load UserComment.xml Error");
                return false;
            }
            Singleton<UserCommentManger>.GetInstance().LoadUserComment(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("UserComment: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decodes the "lingqi_back" entry for BackLingQiManager. It returns false on a missing entry
    /// or any exception.
    /// </summary>
    static public bool LoadBackLingQiConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "lingqi_back", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load Back LingQi.xml Error!");
                return false;
            }
            Singleton<BackLingQiManager>.GetInstance().LoadBackLingQiConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("BackLingQi" + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decodes the "bubblespeak_config" entry for BubbleSpeakConfManager. It returns false on a
    /// missing entry or any exception.
    /// </summary>
    static public bool LoadBubbleSpeakConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "bubblespeak_config", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load character_bubblespeak_config Failed!");
                return false;
            }
            Singleton<BubbleSpeakConfManager>.GetInstance().LoadBubbleSpeakConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("BubbleSpeak" + ex.ToString());
            return false;
        }
        return true;
    }
    /// <summary>
    /// Language-specific and void; LoadLangSheetFile calls it. With "en" it reads
    /// "show_reward_conf_en" from "lang_en", and failures appear only as warnings.
    /// </summary>
    static public void LoadShowRewardConfig(string url, string sLangType)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "lang_" + sLangType, "show_reward_conf_" + sLangType, false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load show_reward_conf.xml Error");
                return;
            }
            Singleton<GeneralRewardManager>.Instance.LoadGeneralRewardConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("show_reward_conf: " + ex.ToString());
        }
    }

    /// <summary>
    /// Decodes the "guild_lottery" entry for GroupManager's lottery table. The best-reward table is
    /// loaded by a separate call, so each can fail independently.
    /// </summary>
    static public bool LoadGuildLotteryConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "guild_lottery", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load guild_lottery.xml Error");
                return false;
            }
            Singleton<GroupManager>.GetInstance().LoadGuildLotteryConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("guild_lottery : " + ex.ToString());
            return false;
        }
        return true;
    }
    /// <summary>
    /// Decodes the "guild_lottery_best_reward" entry for the same GroupManager singleton. It
    /// returns false on a missing entry or any exception.
    /// </summary>
    static public bool LoadGuildLotteryBestRewardConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "guild_lottery_best_reward", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load guild_lottery_best_reward.xml Error");
                return false;
            }
            Singleton<GroupManager>.GetInstance().LoadGuildLotteryBestRewardConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("guild_lottery_best_reward: " + ex.ToString());
            return false;
        }
        return true;
    }
    /// <summary>
    /// Reads the "AntibotConfig" entry as text into AntibotManager. It returns false on a missing
    /// entry or any exception.
    /// </summary>
    static public bool LoadAnimatRobotConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "AntibotConfig", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load AntibotConfig.xml Error");
                return false;
            }
            AntibotManager.GetInstance().LoadAntibotConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("AntibotConfig: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Language-specific and void; LoadLangSheetFile calls it. With "en" it reads
    /// "daily_activities_conf_en" from "lang_en", and failures are only logged.
    /// </summary>
    static public void LoadDailyActivitiesConfig(string url, string sLangType)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "lang_" + sLangType, "daily_activities_conf_" + sLangType, false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load daily_activities_conf.xml Error");
                return;
            }
            Singleton<DailyActivitiesManager>.Instance.LoadDailyActivitiesConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("daily_activities_conf: " + ex.ToString());
        }
    }

    /// <summary>
    /// Feeds the "new_expression" entry of the "config" holder to ExpressionManager.LoadFaceConfig.
    /// ExpressionManager also receives the language holder's "default_phrases" bytes through Load
    /// in LoadLangSheetFile.
    /// </summary>
    static public bool LoadFaceIconConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "new_expression", false, null);
            if (byteArray == null)
            {
                Debug.LogError("i have been here");
                return false;
            }
            Singleton<ExpressionManager>.Instance.LoadFaceConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning(" LoadNewexpressionInfo: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decodes the "pet_sheet_name_conf" entry for PetSheetManager. It returns false on a missing
    /// entry or any exception.
    /// </summary>
    static public bool LoadPetSheetNameConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "pet_sheet_name_conf", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load pet_sheet_name_conf.xml Error");
                return false;
            }
            Singleton<PetSheetManager>.GetInstance().LoadPetSheetNameConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("pet_sheet_name_conf: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decodes the "ui_effects_config" entry for GameUIEffectsManager. It returns false on a
    /// missing entry or any exception.
    /// </summary>
    static public bool LoadUIEffectsConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "ui_effects_config", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load ui_effects_config.xml Error");
                return false;
            }

            Singleton<GameUIEffectsManager>.GetInstance().LoadUIEffectsConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("ui_effects_config: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decodes the "gifts_item" entry for ItemShowManager. It returns false on a missing entry or
    /// any exception.
    /// </summary>
    static public bool LoadGiftsItemConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "gifts_item", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load gifts_item.xml Error");
                return false;
            }
            Singleton<ItemShowManager>.GetInstance().LoadGiftsItemConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("giftsItem: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decodes the "everyday_reward" entry for VipManager's card reward table. It returns false on
    /// a missing entry or any exception.
    /// </summary>
    static public bool LoadVipCardRewardConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "everyday_reward", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load everyday_reward.xml Error");
                return false;
            }
            Singleton<VipManager>.GetInstance().LoadVipCardRewardConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("everyday_reward: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decodes the "AddItemTips_config" entry for ItemNoticeManager. It returns false on a missing
    /// entry or any exception.
    /// </summary>
    static public bool LoadAddItemTipsConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "AddItemTips_config", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load AddItemTips_config.xml Error");
                return false;
            }
            Singleton<ItemNoticeManager>.GetInstance().LoadAddItemTipsConfig(Encoding.UTF8.GetString(byteArray));

        }
        catch (Exception ex)
        {
            Debug.LogWarning("AddItemTips_config : " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// This is one of four equipment-guide loaders that share EquipeGuideManager.LoadEquipConfig.
    /// They differ only in entry name and ERole key; this one pairs "equipGuide_wusheng_config"
    /// with ERole.WuSheng.
    /// </summary>
    static public bool LoadEquipWuShengConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "equipGuide_wusheng_config", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load equipGuide_wusheng_config.xml Error");
                return false;
            }
            Singleton<EquipeGuideManager>.GetInstance().LoadEquipConfig(ERole.WuSheng, Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("equipGuide_wusheng_config : " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Pairs the "equipGuide_xianyi_config" entry with ERole.XianYi. A failure affects only this
    /// role's guide.
    /// </summary>
    static public bool LoadEquipYiXianConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "equipGuide_xianyi_config", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load equipGuide_xianyi_config.xml Error");
                return false;
            }
            Singleton<EquipeGuideManager>.GetInstance().LoadEquipConfig(ERole.XianYi, Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("equipGuide_xianyi_config : " + ex.ToString());
            return false;
        }
        return true;
    }


    /// <summary>
    /// Pairs the "equipGuide_wuling_config" entry with ERole.WuLing. It returns false on a missing
    /// entry or any exception.
    /// </summary>
    static public bool LoadEquipWuLingConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "equipGuide_wuling_config", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load equipGuide_wuling_config.xml Error");
                return false;
            }
            Singleton<EquipeGuideManager>.GetInstance().LoadEquipConfig(ERole.WuLing, Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("equipGuide_wuling_config : " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Pairs the "equipGuide_feiyu_config" entry with ERole.FeiYu. It returns false on a missing
    /// entry or any exception.
    /// </summary>
    static public bool LoadEquipFeiYuConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "equipGuide_feiyu_config", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load equipGuide_feiyu_config.xml Error");
                return false;
            }
            Singleton<EquipeGuideManager>.GetInstance().LoadEquipConfig(ERole.FeiYu, Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("equipGuide_feiyu_config : " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Language-specific and void, but it logs at error level. With "en" a missing entry logs "Load
    /// state_tip_en.xml Error".
    /// </summary>
    static public void LoadStateTipConfig(string url, string sLangType)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "lang_" + sLangType, "state_tip_" + sLangType, false, null);
            if (byteArray == null)
            {
                Debug.LogError("Load state_tip_" + sLangType + ".xml Error");
                return;
            }
            Singleton<StateTipManager>.GetInstance().LoadConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogError("LoadStateTipConfig: " + ex.ToString());
        }
    }

    /// <summary>
    /// Package-based counterpart of the parameterless overload. It reads "LoginScene" from the
    /// "config" holder and returns false, with a warning, instead of failing silently.
    /// </summary>
    static public bool LoadLoginSceneConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "LoginScene", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load LoginScene.xml Error");
                return false;
            }
            xyjClient.LoadLoginSceneConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoginScene: " + ex.ToString());
            return false;
        }
        return true;
    }

    // 自动战斗组
    static public bool LoadMapBattleConf(string url)
    {
        // Decodes the "map_auto_battle_config" entry for AutoBattleManager. It returns false on a
        // missing entry or any exception.
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "map_auto_battle_config", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load map_auto_battle_config.xml Error");
                return false;
            }
            Singleton<AutoBattleManager>.GetInstance().LoadMapBattleConf(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("map_auto_battle_config: " + ex.ToString());
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// 加载公共逻辑业务
    /// </summary>
    static public bool LoadCommonLogicConfig(string url)
    {
        // Decodes the "common_logic" entry and hands it to xyjClient.LoadCommonLogicConfig. It
        // returns false on a missing entry or any exception.
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "common_logic", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load common_logic.xml Error");
                return false;
            }
            xyjClient.LoadCommonLogicConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("LoadCommonLogicConfig: " + ex.ToString());
            return false;
        }
        return true;
    }
    /// <summary>
    /// Feeds the "vip_reward_conf" text to VipRewardManager.LoadRewardIconConfig. It returns false
    /// on a missing entry or any exception.
    /// </summary>
    static public bool LoadVipRewardConf(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "vip_reward_conf", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load vip_reward_conf.xml Error");
                return false;
            }
            Singleton<VipRewardManager>.GetInstance().LoadRewardIconConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("vip_reward_conf: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decodes the "menu_function" entry for PlayerMenuManager. It returns false on a missing entry
    /// or any exception.
    /// </summary>
    static public bool LoadPlayMenuConfig(string url)
    {
        try
        {
            byte[] byteArray = LoadPkgConfig(url, "config", "menu_function", false, null);
            if (byteArray == null)
            {
                Debug.LogWarning("Load menu_function.xml Error");
                return false;
            }
            Singleton<PlayerMenuManager>.GetInstance().LoadPlayMenuConfig(Encoding.UTF8.GetString(byteArray));
        }
        catch (Exception ex)
        {
            Debug.LogWarning("menu_function: " + ex.ToString());
            return false;
        }
        return true;
    }
}
