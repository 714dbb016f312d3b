using LitJson;
using UnityEngine;
using FenteDex;

/// <summary>
/// The main component's life: it reads the build's own configs, makes the UI manager, starts the
/// update check (which ends in LoadGameControl and the login state) and runs the game states
/// each frame.
/// </summary>
public partial class xyjClient : MonoBehaviour
{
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
        GameObject gui = Instantiate(Resources.Load("GUI")) as GameObject;
        gui.name = "GUI";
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
