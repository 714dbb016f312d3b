global using static xyjClient;

using System;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using FenteDex;

/// <summary>
/// The client's main class, on the scene object "Main": the settings that the code reads (files
/// name them bare, as Setting, through the global using above) and their loading from the config
/// files (JSON); it makes the UI manager, starts the update check (which ends in LoadGameControl
/// and the login state) and runs the game states each frame.
/// </summary>
public class xyjClient : MonoBehaviour
{
    public static GameSetting Setting = new GameSetting();
    public static GMCommands Commands = new GMCommands();
    public static LoginConfig LoginCfg = new LoginConfig();
    public static CommonLogicConfig CommonLogicCfg = new CommonLogicConfig();
    public static LoginSceneSetting mLoginSceneSetting;
    public static StaticConfigSetting mStaticConfigSetting;
    public static SrvGroupSetting mSrvGroupSetting = new SrvGroupSetting();
    public static ResVersion mResVersion = new ResVersion();
    public static ADIDConfig mADIDConfg;
    public static PlatFormConfig mPlatFormCfg;

    /// <summary>PlayerPrefs key of the ad id kept since install.</summary>
    public static string mAdidKey = "T3.ADID";
    public static bool mGameEnable = false;
    public static bool mUpdateEnd = false;

    private static int mDeviceLimit;

    static T ReadResource<T>(string name)
    {
        TextAsset asset = Resources.Load(name) as TextAsset;
        return asset == null ? default(T) : JsonMapper.ToObject<T>(asset.text);
    }

    public static void LoadClientConfig(string text) { Setting = JsonMapper.ToObject<GameSetting>(text); }
    public static void LoadLoginConfig(string text) { LoginCfg = JsonMapper.ToObject<LoginConfig>(text); }
    public static void LoadCommonLogicConfig(string text) { CommonLogicCfg = JsonMapper.ToObject<CommonLogicConfig>(text); }
    public static void LoadGMCommands(string text) { Commands = JsonMapper.ToObject<GMCommands>(text); }
    public static void LoadLoginSceneConfig(string text) { mLoginSceneSetting = JsonMapper.ToObject<LoginSceneSetting>(text); }
    public static void LoadSrvGroupInfoConfig(string text) { mSrvGroupSetting = JsonMapper.ToObject<SrvGroupSetting>(text); }

    /// <summary>The install settings, with the app and resource versions they name.</summary>
    public static void LoadStaticConfig(string text)
    {
        mStaticConfigSetting = JsonMapper.ToObject<StaticConfigSetting>(text);
        mResVersion.AppVersionTxt = mStaticConfigSetting.Client;
        mResVersion.AppVersionInt = ResVersion.ToInt(mStaticConfigSetting.Client);
        mResVersion.ResVersionInt = ResVersion.ToInt(mStaticConfigSetting.Resource);
    }

    /// <summary>PlayerPrefs key of the app version last installed.</summary>
    public static string GetClientVersionName()
    {
        return "T3.ClientVersion";
    }

    /// <summary>PlayerPrefs key of the resource version last installed or downloaded.</summary>
    public static string GetResVersionName()
    {
        return "T3.ResVersion";
    }

    public string GetADID()
    {
        return PlayerPrefs.GetString(mAdidKey, mADIDConfg.ADID);
    }

    /// <summary>0 when this device may play; 1 its OS, 2 its memory, 3 its model is refused.</summary>
    public static int GetDeviceLimit()
    {
        return mDeviceLimit;
    }

    /// <summary>Checks the device against the client config's limits (an Android build).</summary>
    public static void RunDeviceCheck()
    {
        mDeviceLimit = 0;
        DeviceLimitSetting limit = Setting.AndroidLimitSetting;
        if (limit == null)
            return;
        string os = Regex.Match(SystemInfo.operatingSystem, @"\d+(\.\d+)+").Value;
        if (!string.IsNullOrEmpty(limit.OSVersion) && os.Length > 0 && new Version(os) < new Version(limit.OSVersion)
            || limit.BanOSVersion != null && limit.BanOSVersion.Contains(os))
            mDeviceLimit = 1;
        else if (SystemInfo.systemMemorySize < limit.Memory)
            mDeviceLimit = 2;
        else if (limit.BanDeviceModel != null && limit.BanDeviceModel.Contains(SystemInfo.deviceModel))
            mDeviceLimit = 3;
    }

    private static xyjClient mInstance;

    public static xyjClient GetInstance()
    {
        return mInstance;
    }

    void Awake()
    {
        mInstance = this;
        DontDestroyOnLoad(gameObject);
        mADIDConfg = ReadResource<ADIDConfig>("adid_config");
        mPlatFormCfg = ReadResource<PlatFormConfig>("platform_config");
        ScriptsLoader.LoadStaticConfig();
        ScriptsLoader.LoadLoginSceneConfig();
        ScriptsLoader.LoadSrvListUrl();
        T3MemoryManager.CreateInstance().Init();
        GameUIManager.CreateInstance();
    }

    void Start()
    {
        UpdateControllerEx.instance.BeginUpdate();
    }

    void Update()
    {
        if (mGameEnable)
            Singleton<GameStateManager>.GetInstance().OnUpdate(Time.deltaTime);
    }

    void LateUpdate()
    {
        if (mGameEnable)
            Singleton<GameStateManager>.GetInstance().OnLateUpdate(Time.deltaTime);
    }

    public static void LoadSrvListUrlConfig(string text)
    {
        LoginManager.GetInstance().DomainSettings = JsonMapper.ToObject<SrvListSetting>(text);
    }

    void OnQuitGame(string param)
    {
        Singleton<GameStateManager>.GetInstance().ExitGame();
        Application.Quit();
    }

    void OnCancleGameStart(string param)
    {
        Application.Quit();
    }
}
