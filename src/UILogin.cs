/*
 * Drives the login panel. Awake finds four groups under Anchor_Login/Window and wires their
 * buttons: server choice, quick login, account login and registration. Start subscribes to client
 * events, and OnShow restores the saved account and password and may load a 3D login scene. Only
 * one group is visible at a time: ShowDlg chooses it and SetGroupActive swaps it, tracking the
 * shown and previous groups in mActiveDlg and mLastDlg. ChangeServer is the hub for server
 * selection; it checks versions, refreshes every server label and returns to the quick-login
 * group. Choices persist in PlayerPrefs under T3.* keys, and OnRemove unsubscribes exactly the
 * handlers Start added.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;
using FenteDex;
using T3StringManager;
using Common;


public class UILogin : GameUIPanelBase
{
    /// <summary>
    /// Passed with mShowSceneDuration to ScreenStepOnStepShow the first time a login scene finishes
    /// showing.
    /// </summary>
    private const float mShowSceneDelay = 0f;          /// 进入场景延时
    private const float mShowSceneDuration = 0.2f;     /// 进入场景持续时间
    private const float mUpdateTipsTime = 10f;         /// 更新Tips的时间

    private GameObject mObjPreLoadRoot = null;          //登录动画界面标识图片
    private ExUITweenAlpha[] mEffectTween = null;       //渐显效果

    private GameObject mWindow = null;
    private UILabel mClientVersionLabel = null;
    private UILabel mResVersionLabel = null;
    protected int mTotalCount = 0;
    protected int mDownLoadedCount = 0;
    protected float mTotalSize = 0;

    private GameObject mServerGroup = null;
    private ExUIButton mServer1 = null;
    private ExUIButton mServer2 = null;
    private ExUIButton mCurServer = null;

    private GameObject mQkLoginGroup = null;
    private ExUIButton mQkLoginServer = null;
    private GameObject mLoginGroup = null;
    private UIInput mAccountInput = null;
    private UIInput mPasswdInput = null;
    private ExUIButton mLoginServer = null;
    private GameObject mLogonGroup = null;
    private UIInput mLogonAccount = null;
    private UIInput mLogonPasswd1 = null;
    private UIInput mLogonPasswd2 = null;
    private ExUIButton mLogonServer = null;

    /// <summary>
    /// The group currently shown. Awake starts it as the server group, so the first ShowDlg to
    /// another group hides that one.
    /// </summary>
    private GameObject mActiveDlg = null;
    /// <summary>
    /// The group shown before mActiveDlg. SetGroupActive hides it on the next swap, and
    /// OnMoveFinished hides it when GELoginChangeEnd arrives.
    /// </summary>
    private GameObject mLastDlg = null;
    private SceneEx mScene = null;                          // 登陆界面的背景场景
    /// <summary>
    /// Holds the server id chosen while a version mismatch prompt is open. OnReturnUpdateOK reads
    /// it back only if the player confirms.
    /// </summary>
    protected int mTargetId;
    protected AudioSource mBackAudio;
    private ExUICheckbox mSavePW = null;

    private GameObject backGo;

    public float mInfoInterval = 0.5f;
    public string[] mInfos = new string[] { "Login.", "Login..", "Login..." };
    protected string mTopString = string.Empty;

    /// <summary>
    /// Awake overwrites this once per group it finds, so it ends as the local position of the
    /// registration group when that group exists.
    /// </summary>
    private Vector3 mLocalPos = Vector3.zero;
    /// <summary>
    /// Suffix appended to every server label in ChangeServer. It is read once in Awake from the
    /// rich label rl1 on the login group's b1 button, and stays empty if that label is absent.
    /// </summary>
    private string CLICK_SELECT_SERVER = string.Empty;

    /// <summary>
    /// 初始化登陆动画界面的标识(预加载界面)
    /// </summary>
    private static bool bShowEffect = true;
    /// <summary>
    /// bShowEffect starts true, so on the first panel this returns at once and leaves the preload
    /// logo and window fade tweens alone. After OnRemove or OnSceneShow sets it false, later panels
    /// hide the logo and disable every tween in mEffectTween, skipping null entries.
    /// </summary>
    private void InitEffect()
    {
        if (bShowEffect == true)
        {
            return;
        }
        if (mObjPreLoadRoot != null)
        {
            mObjPreLoadRoot.SetActive(false);
        }
        if (mEffectTween != null)
        {
            for (int i = 0; i < mEffectTween.Length; i++)
            {
                ExUITweenAlpha ta = mEffectTween[i];
                if (ta == null) { continue; }
                ta.enabled = false;
            }
        }
    }

    /// <summary>
    /// Looks up every child by path and attaches a new UIEventListener per button. Missing children
    /// are skipped, so a renamed prefab node silently loses its handler instead of throwing.
    /// </summary>
    void Awake()
    {
        GameObject childObj = null;
        UIEventListener listener = null;

        // Sound is held off here and turned on in OnShow2, so music does not start before the
        // panel is shown.
        mBackAudio = base.gameObject.GetComponent<AudioSource>();
        if (mBackAudio != null)
        {
            mBackAudio.enabled = false;
            mBackAudio.playOnAwake = false;
        }

        mWindow = ObjectCommon.GetChild(this.gameObject, "Anchor_Login/Window", false);
        if (mWindow != null)
        {
            mEffectTween = mWindow.GetComponents<ExUITweenAlpha>();
        }

        // 预加载界面（LOGO背景）
        mObjPreLoadRoot = ObjectCommon.GetChild(this.gameObject, "Anchor_PreLoad/ss_prelogo", false);

        //服务器列表界面
        mServerGroup = ObjectCommon.GetChild(mWindow, "fwq", false);
        // Treated as the initially active group even though nothing shows it here. ShowDlg relies
        // on this when it compares against mActiveDlg.
        mActiveDlg = mServerGroup;
        //选服务器按钮
        childObj = ObjectCommon.GetChild(mServerGroup, "b1", false);
        if (childObj != null)
        {
            mCurServer = childObj.GetComponent<ExUIButton>();
            if (mCurServer != null)
            {
                mCurServer.text = string.Empty;
            }
            listener = childObj.AddComponent<UIEventListener>();
            listener.onClick = OnOKClick;
        }
        //区服第一个按钮
        childObj = ObjectCommon.GetChild(mServerGroup, "b2", false);
        if (childObj != null)
        {
            mServer1 = childObj.GetComponent<ExUIButton>();
            if (mServer1 != null)
            {
                mServer1.text = string.Empty;
            }
            listener = childObj.AddComponent<UIEventListener>();
            listener.onClick = OnServer1Click;
            // Both quick server buttons start hidden; UpdateShardList reveals each one only when
            // its server has a non-empty name.
            childObj.SetActive(false);
        }
        //区服第二个按钮
        childObj = ObjectCommon.GetChild(mServerGroup, "b3", false);
        if (childObj != null)
        {
            mServer2 = childObj.GetComponent<ExUIButton>();
            if (mServer2 != null)
            {
                mServer2.text = string.Empty;
            }

            listener = childObj.AddComponent<UIEventListener>();
            listener.onClick = OnServer2Click;
            childObj.SetActive(false);
        }
        //更多区服按钮
        childObj = ObjectCommon.GetChild(mServerGroup, "b4", false);
        if (childObj != null)
        {
            listener = childObj.AddComponent<UIEventListener>();
            listener.onClick = ShowServerListDlg;
        }
        //进入游戏
        childObj = ObjectCommon.GetChild(mServerGroup, "b5", false);
        if (childObj != null)
        {
            listener = childObj.AddComponent<UIEventListener>();
            listener.onClick = OnOKClick;
        }

        mQkLoginGroup = ObjectCommon.GetChild(mWindow, "choose", false);
        ObjectCommon.SetObjActive(mQkLoginGroup, false);
        if (mQkLoginGroup != null)
        {
            mLocalPos = mQkLoginGroup.transform.localPosition;
        }
        childObj = ObjectCommon.GetChild(mQkLoginGroup, "b1", false);
        if (childObj != null)
        {
            mQkLoginServer = childObj.GetComponent<ExUIButton>();
            listener = childObj.AddComponent<UIEventListener>();
            listener.onClick = OnChangeServerClick;
        }
        childObj = ObjectCommon.GetChild(mQkLoginGroup, "b2", false);
        GameObject childTc = ObjectCommon.GetChild(mQkLoginGroup, "b4", false);
        // b2 (quick enter or register) and b4 (change account) are shown or hidden per platform;
        // see UpdateButtonState.
        UpdateButtonState(childObj, childTc);
        childObj = ObjectCommon.GetChild(mQkLoginGroup, "b3", false);
        if (childObj != null)
        {
            listener = childObj.AddComponent<UIEventListener>();
            listener.onClick = OnShowLoginClick;
        }

        mLoginGroup = ObjectCommon.GetChild(mWindow, "denglu", false);
        if (mLoginGroup != null)
        {
            mLocalPos = mLoginGroup.transform.localPosition;
        }
        ObjectCommon.SetObjActive(mLoginGroup, false);
        childObj = ObjectCommon.GetChild(mLoginGroup, "AccountInput/ss2", false);
        if (childObj != null)
        {
            mAccountInput = childObj.GetComponent<UIInput>();
            if (mAccountInput != null)
            {
                if (mAccountInput.label != null)
                {
                    mAccountInput.label.text = string.Empty;
                }
                mAccountInput.text = string.Empty;
            }
        }
        mSavePW = ObjectCommon.GetChildComponent<ExUICheckbox>(mLoginGroup, "rb1");
        // Any stored value other than the exact text "False" checks the box, including an empty
        // string on first run.
        string SavePassWord = PlayerPrefs.GetString("T3.SavaPW");
        if (SavePassWord == false.ToString())
        {
            mSavePW.isChecked = false;
        }
        else
        {
            mSavePW.isChecked = true;
        }

        childObj = ObjectCommon.GetChild(mLoginGroup, "PasswdInput/ss2", false);
        if (childObj != null)
        {
            mPasswdInput = childObj.GetComponent<UIInput>();
            if (mPasswdInput != null)
            {
                if (mPasswdInput.label != null)
                {
                    mPasswdInput.label.text = string.Empty;
                }
                mPasswdInput.text = string.Empty;
            }
        }
        childObj = ObjectCommon.GetChild(mLoginGroup, "b3", false);
        if (childObj != null)
        {
            listener = childObj.AddComponent<UIEventListener>();
            listener.onClick = OnEnterClick;
        }
        childObj = ObjectCommon.GetChild(mLoginGroup, "b2", false);
        if (childObj != null)
        {
            listener = childObj.AddComponent<UIEventListener>();
            listener.onClick = OnLogonEnterClick;
        }
        childObj = ObjectCommon.GetChild(mLoginGroup, "b1", false);
        if (childObj != null)
        {
            mLoginServer = childObj.GetComponent<ExUIButton>();
            listener = childObj.AddComponent<UIEventListener>();
            listener.onClick = OnChangeServerClick;

            ExUIRichLabel richLabel = ObjectCommon.GetChildRichLabel(childObj, "rl1");
            if (richLabel != null)
            {
                CLICK_SELECT_SERVER = richLabel.text;
            }
        }

        mLogonGroup = ObjectCommon.GetChild(mWindow, "zhuce", false);
        if (mLogonGroup != null)
        {
            mLocalPos = mLogonGroup.transform.localPosition;
        }
        ObjectCommon.SetObjActive(mLogonGroup, false);
        childObj = ObjectCommon.GetChild(mLogonGroup, "AccountInput/ss2", false);
        if (childObj != null)
        {
            mLogonAccount = childObj.GetComponent<UIInput>();
        }
        childObj = ObjectCommon.GetChild(mLogonGroup, "PasswdInput/ss2", false);
        if (childObj != null)
        {
            mLogonPasswd1 = childObj.GetComponent<UIInput>();
        }
        childObj = ObjectCommon.GetChild(mLogonGroup, "PasswdInput1/ss2", false);
        if (childObj != null)
        {
            mLogonPasswd2 = childObj.GetComponent<UIInput>();
        }
        childObj = ObjectCommon.GetChild(mLogonGroup, "b1", false);
        if (childObj != null)
        {
            listener = childObj.AddComponent<UIEventListener>();
            listener.onClick = OnRegisterClick;
        }
        childObj = ObjectCommon.GetChild(mLogonGroup, "b2", false);
        if (childObj != null)
        {
            backGo = childObj;
            listener = childObj.AddComponent<UIEventListener>();
            listener.onClick = OnShowLoginClick;
        }
        childObj = ObjectCommon.GetChild(mLogonGroup, "b3", false);
        if (childObj != null)
        {
            mLogonServer = childObj.GetComponent<ExUIButton>();
            listener = childObj.AddComponent<UIEventListener>();
            listener.onClick = OnChangeServerClick;
        }

        // Read by UpdateVersionLabel, which fills them every time OnShow2 runs.
        mClientVersionLabel = ObjectCommon.GetChildUILabel(this.gameObject, "Anchor_Boom2/l1");
        mResVersionLabel = ObjectCommon.GetChildUILabel(this.gameObject, "Anchor_Boom2/l2");

        InitEffect();
    }

    /// <summary>
    /// Runs after Awake, so every handler below can rely on the group and button references already
    /// being resolved.
    /// </summary>
    public void Start()
    {
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEUIUpdateShardList, UpdateShardList);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEChangeSelectedServer, OnChangeServer);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GELoginLocalChanged, OnDlgChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GELogonSuccess, OnLogonSuccess);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GELoginScenceEnd, OnLoginScenceEnd);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GELoginChangeEnd, OnMoveFinished);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEQUICKREGISTER, OnQuickRegister);
        DailyActivitiesManager.GetInstance().OpenLoginOpenUI();
        AutoBattleManager.GetInstance().CloseSettingPanel();
    }

    public override void OnRemove()
    {
        mWindow = null;
        mClientVersionLabel = null;
        mResVersionLabel = null;
        mServerGroup = null;
        mServer1 = null;
        mServer2 = null;
        mCurServer = null;
        mQkLoginGroup = null;
        mQkLoginServer = null;
        mLoginGroup = null;
        mAccountInput = null;
        mPasswdInput = null;
        mLoginServer = null;
        mLogonGroup = null;
        mLogonAccount = null;
        mLogonPasswd1 = null;
        mLogonPasswd2 = null;
        mLogonServer = null;
        mActiveDlg = null;
        mLastDlg = null;
        // Makes every later panel instance's InitEffect hide the preload logo and skip the fade
        // tweens.
        bShowEffect = false;
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEUIUpdateShardList, UpdateShardList);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEChangeSelectedServer, OnChangeServer);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GELoginLocalChanged, OnDlgChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GELogonSuccess, OnLogonSuccess);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GELoginScenceEnd, OnLoginScenceEnd);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GELoginChangeEnd, OnMoveFinished);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEQUICKREGISTER, OnQuickRegister);
    }

    /// <summary>
    /// Reads the platform game id; a conversion failure is logged and leaves platID at 0, which
    /// falls into the default branch. Ids 1305 and 1301 hide both buttons. 1308 shows only quckObj,
    /// wired to OnPlatformRegister. Otherwise ShowChangeAccount chooses between the change-account
    /// button (OnPlatformChangeUser) and quick enter (OnQuickEnterClick).
    /// </summary>
    private void UpdateButtonState(GameObject quckObj, GameObject changeGo)
    {
        if (quckObj == null || changeGo == null)
        {
            return;
        }
        // changeGo starts hidden so only the branch that needs it turns it on.
        ObjectCommon.SetObjActive(changeGo, false);
        int platID = 0;
        try
        {
            platID = Convert.ToInt32(PlatformManger.instance.TrueGameId);
        }
        catch (Exception e)
        {
            DebugLog.LogException(e.Message.ToString());
        }
        switch (platID)
        {
            case 1305:
            case 1301:
                ObjectCommon.SetObjActive(quckObj, false);
                ObjectCommon.SetObjActive(changeGo, false);
                break;
			case 1308:
                ObjectCommon.SetObjActive(quckObj, true);
                ObjectCommon.SetObjActive(changeGo, false);
                ExUIButton registerBtn = quckObj.GetComponent<ExUIButton>();
                if (registerBtn != null)
                {
                    registerBtn.OnButtonClick = OnPlatformRegister;
                }
                break;
            default:
                if (xyjClient.mADIDConfg.ShowChangeAccount) // 要分开会员和游客
                {
                    ObjectCommon.SetObjActive(quckObj, false);
                    ObjectCommon.SetObjActive(changeGo, true);
                    ExUIButton changeUser = changeGo.GetComponent<ExUIButton>();
                    if (changeUser != null)
                    {
                        changeUser.OnButtonClick = OnPlatformChangeUser;
                    }
                }
                else
                {
                    ObjectCommon.SetObjActive(quckObj, true);
                    ObjectCommon.SetObjActive(changeGo, false);
                    ExUIButton btn = quckObj.GetComponent<ExUIButton>();
                    if (btn != null)
                    {
                        btn.OnButtonClick = OnQuickEnterClick;
                    }
                }
                break;
        }
    }

    //注册点击后
    private void OnPlatformRegister()
    {
        // Repeats the id parse from UpdateButtonState, so a failed parse again yields 0 and takes
        // the SDKRegister branch.
        int platID = 0;
        try
        {
            platID = Convert.ToInt32(PlatformManger.instance.TrueGameId);
        }
        catch (Exception e)
        {
            DebugLog.LogException(e.Message.ToString());
        }
        if (platID == 1308)
        {
           PlatformManger.instance.SDKLogout();
        }
        else
        {
            PlatformManger.instance.SDKRegister();
        }
    }

    // 切换账号
    private void OnPlatformChangeUser()
    {
        LoginManager.GetInstance().LogoutUserSDK();
    }

    private void OnMoveFinished(ClientEvent eve)
    {
        // Called on GELoginChangeEnd; hides the group that was left so only the newly active group
        // remains visible.
        if (mLastDlg != null)
        {
            mLastDlg.SetActive(false);
        }
    }

    /// <summary>
    /// When a login scene is enabled, hides the window's own Camera and ss9 children so the loaded
    /// scene is what shows behind the UI. OnSceneShow also calls it with a null event.
    /// </summary>
    private void OnLoginScenceEnd(ClientEvent eve)
    {
        if (xyjClient.mLoginSceneSetting != null && xyjClient.mLoginSceneSetting.LoginScene != null
            && xyjClient.mLoginSceneSetting.LoginScene.SceneEnable == true)
        {
            GameObject parent = ObjectCommon.GetChild(this.gameObject, "Anchor_Login/Window", false);
            GameObject childObj = ObjectCommon.GetChild(parent, "Camera", false);
            if (childObj != null) { childObj.SetActive(false); }
            childObj = ObjectCommon.GetChild(parent, "ss9", false);
            if (childObj != null) { childObj.SetActive(false); }
        }
    }

    /// <summary>
    /// Runs after registration succeeds: copies the new account and password into the login fields,
    /// saves the account and DES-encrypted password, and switches to the login group so the player
    /// can sign in at once.
    /// </summary>
    private void OnLogonSuccess(ClientEvent eve)
    {
        if (mAccountInput != null && mLogonAccount != null)
        {
            mAccountInput.text = mLogonAccount.text;
            PlayerPrefs.SetString("T3.USER", mAccountInput.text);
        }
        if (mPasswdInput != null && mLogonPasswd1 != null)
        {
            mPasswdInput.text = mLogonPasswd1.text;
            string s = DES.EncryptDES(mLogonPasswd1.text);
            PlayerPrefs.SetString("T3.PWD", s);
        }
        PlayerPrefs.Save();
        ShowDlg(TLoginDlgType.LoginDlg);
    }

    /// <summary>
    /// 展示
    /// </summary>
    /// <param name="showParam"></param>
    public override void OnShow(object showParam = null)
    {
        // The UI setup coroutine always starts. The scene load below runs only if a login scene is
        // configured, enabled and named.
        StartCoroutine(OnShow2());

        if (xyjClient.mLoginSceneSetting == null || xyjClient.mLoginSceneSetting.LoginScene == null || xyjClient.mLoginSceneSetting.LoginScene.SceneEnable == false) 
        {
            return;
        }
        if (string.IsNullOrEmpty(xyjClient.mLoginSceneSetting.LoginScene.SceneName)) {
            return;
        }
        // 加载登录场景
        StartCoroutine(DoLoadLoginScene());
    }

    /// <summary>
    /// 加载登录场景
    /// </summary>
    /// <returns></returns>
    public IEnumerator DoLoadLoginScene() 
    {
        // Waits one frame before looking up the scene config. Without a matching config the
        // coroutine ends and no scene is loaded.
        yield return 1;
        TextFileHolder config = ResourceConfigManager.instance.GetConfig(xyjClient.mLoginSceneSetting.LoginScene.SceneName);
        if (config == null) 
        {
            yield break;
        }

        SceneManager sceneMgr = SceneManager.Instance;
        // The only difference between the two calls is the extra true argument, passed when
        // GameClient's mIsLogin is false.
        if (Singleton<GameClient>.GetInstance().mIsLogin == true)
        {
            mScene = sceneMgr.LoadLoginScene(xyjClient.mLoginSceneSetting.LoginScene.SceneName, OnSceneShow);
        }
        else
        {
            mScene = sceneMgr.LoadLoginScene(xyjClient.mLoginSceneSetting.LoginScene.SceneName, OnSceneShow, true);
        }
    }

    /// <summary>
    /// Callback from LoadLoginScene. If the returned scene is SceneManager's current scene, the
    /// loading state is closed; otherwise the returned scene is released. Either way, mScene is
    /// cleared so this runs once per load.
    /// </summary>
    private void OnSceneShow()
    {
        if (mScene != null)
        {
            if (SceneManager.Instance.mScene == mScene)
            {
                SceneManager.Instance.CloseSceneLoad();
            }
            else
            {
                mScene.Release();
            }
            mScene = null;
        }
        if (Camera.main != null)
        {
            // Position and Euler rotation come straight from the login scene settings, so the
            // camera framing is configured in data.
            Camera.main.transform.position = new Vector3(xyjClient.mLoginSceneSetting.LoginScene.CamPosX, xyjClient.mLoginSceneSetting.LoginScene.CamPosY, xyjClient.mLoginSceneSetting.LoginScene.CamPosZ);
            Camera.main.transform.rotation = Quaternion.Euler(xyjClient.mLoginSceneSetting.LoginScene.CamRotX, xyjClient.mLoginSceneSetting.LoginScene.CamRotY, xyjClient.mLoginSceneSetting.LoginScene.CamRotZ);
        }

        UpdateSceneObjs();

        OnLoginScenceEnd(null);

        // The screen effect plays only for the first scene shown, because the flag is cleared
        // straight after.
        if (bShowEffect == true)
        {
            ScreenEffectManager.GetInstance().ScreenStepOnStepShow(mShowSceneDelay, mShowSceneDuration);
            bShowEffect = false;
        }
    }

    /// <summary>
    /// 控制场景物件的显示和隐藏
    /// </summary>
    private void UpdateSceneObjs()
    {
        // Toggles children of the main camera by name to the IsActive state in the scene settings.
        // Null entries and names with no matching child are skipped, and nothing happens without a
        // main camera.
        if (xyjClient.mLoginSceneSetting == null || xyjClient.mLoginSceneSetting.LoginScene == null)
        {
            return;
        }
        List<ObjState> objStates = xyjClient.mLoginSceneSetting.LoginScene.ObjStates;
        if (objStates == null || Camera.main == null || Camera.main.transform == null)
        {
            return;
        }
        for (int i = 0; i < objStates.Count; i++)
        {
            ObjState curObjState = objStates[i];
            if (curObjState == null)
            {
                continue;
            }
            Transform objTransform = Camera.main.transform.FindChild(curObjState.ObjName);
            if (objTransform != null)
            {
                objTransform.gameObject.SetActive(curObjState.IsActive);
            }
        }
    }

    /// <summary>
    ///  展示
    /// </summary>
    /// <returns></returns>
    public IEnumerator OnShow2()
    {
        // Turns the background audio on, shows the quick-login group without the effect flag, and
        // refreshes server labels in the same frame. After one frame it restores the saved account
        // and password and fills the version labels.
        if (mBackAudio != null)
        {
            mBackAudio.playOnAwake = true;
            mBackAudio.enabled = true;
        }
        int serverID = PlayerPrefs.GetInt("T3.SERVERID");
        ShowDlg(TLoginDlgType.QkLoginDlg, false);
        UpdateShardList(null);
        yield return 1;
        string userName = PlayerPrefs.GetString("T3.USER");
        string descryptPWD = PlayerPrefs.GetString("T3.PWD");
        // The stored password is DES-encrypted by OnEnterClick or OnLogonSuccess and decrypted
        // here; an empty result leaves the field as it is.
        string pwd = DES.DecryptDES(descryptPWD);
        if (string.IsNullOrEmpty(pwd) == false)
        {
            mPasswdInput.text = pwd;
        }
        if (string.IsNullOrEmpty(userName) == false)
        {
            mAccountInput.text = userName;
        }
        UpdateVersionLabel();
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public override void OnClose()
    {
		NGUITools.SetAudioListener(null);
    }

    /// <summary>
    /// 登录
    /// </summary>
    /// <param name="gObjEnter"></param>
    void OnEnterClick(GameObject gObjEnter)
    {
        // The connecting window opens before any check, so each early return below leaves that
        // call already made.
        GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting);
        // When the account field holds exactly this string, the field is replaced with the bundle
        // identifier and ADID. No login is attempted.
        if (mAccountInput != null && mAccountInput.text == "*#8451#*")
        {
            mAccountInput.text = string.IsNullOrEmpty(PlatformSysInfo.GetBundleIdentifier()) ?
                "Error Identifier Info" :
                PlatformSysInfo.GetBundleIdentifier() + string.Format( ", ADID = {0}", xyjClient.GetInstance().GetADID());
            return;
        }

        string loginAddress = ServiceManager.GetInstance().ActiveLoginAddr;
        if (string.IsNullOrEmpty(loginAddress))
        {
            Debug.LogWarning("loginAddress == null");
            return;
        }
        // Saves account, Save Password checkbox state, encrypted password, login address and shard
        // id together, then flushes with Save before StartLogin.
        PlayerPrefs.SetString("T3.USER", mAccountInput.text);

        if (mSavePW != null)
        {
            if (mSavePW.isChecked == true)
            {
                PlayerPrefs.SetString("T3.SavaPW", true.ToString());
            }
            else
            {
                PlayerPrefs.SetString("T3.SavaPW", false.ToString());
            }
        }

        string s = DES.EncryptDES(mPasswdInput.text);

        PlayerPrefs.SetString("T3.PWD", s);
        PlayerPrefs.SetString("T3.ADDR", loginAddress);
        PlayerPrefs.SetInt("T3.SID", ServiceManager.GetInstance().ActiveShardID);
        PlayerPrefs.Save();
        Singleton<LoginManager>.GetInstance().StartLogin();
    }

    /// <summary>
    /// 快速登录
    /// </summary>
    void OnQuickEnterClick()
    {
        GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting);
        // A non-zero device limit shows an error box with a localized message and the system
        // memory size in brackets, for example "message[2048]", and stops the login.
        if (xyjClient.GetDeviceLimit() != 0)
        {
            string str1 = StringManagerParser.instance().GetCClauseStr("DEVICE_OS_ISSUE");
            string str2 = SystemInfo.systemMemorySize.ToString();
            SystemMessageBox.ShowCancel("Error", string.Format("{0}[{1}]", str1, str2), "OK", "Main:OnCancleGameStart");
            return;
        }
        string loginAddress = ServiceManager.GetInstance().ActiveLoginAddr;
        if (string.IsNullOrEmpty(loginAddress))
        {
            Debug.LogWarning("loginAddress == null");
            return;
        }

        // With LKUser set, login goes through this panel's QuickLogin; otherwise it is handed to
        // the platform SDK.
        if (xyjClient.mADIDConfg.LKUser)
        {
            QuickLogin(loginAddress);
        }
        else
        {
            LoginManager.GetInstance().LoginUseSDKFromUser();
        }
    }

    /// <summary>
    /// 游客登录
    /// </summary>
    /// <param name="gObjEnter"></param>
    void OnLogonEnterClick(GameObject gObjEnter)
    {
        // Performs the same device-limit and login-address checks as quick enter, then always
        // calls LoginManager's QuickLogin regardless of any saved account.
        GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting);
        if (xyjClient.GetDeviceLimit() != 0)
        {
            string str1 = StringManagerParser.instance().GetCClauseStr("DEVICE_OS_ISSUE");
            string str2 = SystemInfo.systemMemorySize.ToString();
            SystemMessageBox.ShowCancel("Error", string.Format("{0}[{1}]", str1, str2), "OK", "Main:OnCancleGameStart");
            return;
        }
        string loginAddress = ServiceManager.GetInstance().ActiveLoginAddr;
        if (string.IsNullOrEmpty(loginAddress))
        {
            Debug.LogWarning("loginAddress == null");
            return;
        }
        LoginManager.GetInstance().QuickLogin(loginAddress);
    }

    /// <summary>
    /// Without a saved account, LoginManager's QuickLogin is called with this address; with one,
    /// the account-login group is shown, prefilled by OnShow2.
    /// </summary>
    void QuickLogin(string loginAddress)
    {
        string user = PlayerPrefs.GetString("T3.USER");
        if (string.IsNullOrEmpty(user)) //帐号不存在
        {
            LoginManager.GetInstance().QuickLogin(loginAddress);
        }
        else
        {
            ShowDlg(TLoginDlgType.LoginDlg);
        }
    }

    /// <summary>
    /// Opens the PZo_Zone server list window and calls ShowWindow for PLo_Login with false. The
    /// choice returns through the GEChangeSelectedServer event into OnChangeServer.
    /// </summary>
    void OnChangeServerClick(GameObject go)
    {
        ShowServerListDlg(null);
		GameUIManager.instance.ShowWindow("PLo_Login", false);
    }


    /// <summary>
    /// 显示游客登陆界面
    /// </summary>
    /// <param name="gObjEnter"></param>
    void OnShowLoginClick(GameObject go)
    {
        GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting);
        if (xyjClient.GetDeviceLimit() != 0)
        {
            string str1 = StringManagerParser.instance().GetCClauseStr("DEVICE_OS_ISSUE");
            string str2 = SystemInfo.systemMemorySize.ToString();
            SystemMessageBox.ShowCancel("Error", string.Format("{0}[{1}]", str1, str2), "OK", "Main:OnCancleGameStart");
            return;
        }

        // Same LKUser split as quick enter: local account login when set, SDK login otherwise.
        if (xyjClient.mADIDConfg.LKUser)
        {
            ShowDlg(TLoginDlgType.LoginDlg);
        }
        else
        {
            LoginManager.GetInstance().LoginUseSDKFromUser();
        }

    }

    void OnServer1Click(GameObject go)
    {
        ChangeServer(ServiceManager.GetInstance().FirstServerID);
    }

    void OnServer2Click(GameObject go)
    {
        ChangeServer(ServiceManager.GetInstance().SecondServerID);
    }

    void OnOKClick(GameObject go)
    {
        ShowDlg(TLoginDlgType.QkLoginDlg); // 快速登陆界面
    }

    /// <summary>
    /// Subscribed to GEUIUpdateShardList and also called from OnShow2 with null. Robots skip it. It
    /// reapplies the active server through ChangeServer, then names and reveals the two quick
    /// server buttons.
    /// </summary>
    public void UpdateShardList(ClientEvent eve)
    {
        if (Global.IsRobot())
        {
            return;
        }

        ChangeServer(ServiceManager.GetInstance().ActiveServerID);

        if (mServer1 != null)
        {
            string serverName = ServiceManager.GetInstance().GetServerNameByID(ServiceManager.GetInstance().FirstServerID);
            if (string.IsNullOrEmpty(serverName) == false)
            {
                mServer1.gameObject.SetActive(true);
                mServer1.text = serverName;
            }
        }
        if (mServer2 != null)
        {
            string serverName = ServiceManager.GetInstance().GetServerNameByID(ServiceManager.GetInstance().SecondServerID);
            if (string.IsNullOrEmpty(serverName) == false)
            {
                mServer2.gameObject.SetActive(true);
                mServer2.text = serverName;
            }
        }
    }

    /// <summary>
    /// If the server's version differs from the client's, asks to update and stops; OK sets the
    /// server active and enters the update state. Otherwise the server becomes active and, in debug
    /// builds, its label gets the version appended (name A with version text B shows as "A-B"). All
    /// four labels are refreshed, the quick-login group is shown and GEReGetLoginNotice is raised.
    /// </summary>
    private void ChangeServer(int serverId)
    {
        int iclientv = ServiceManager.GetInstance().GetVersionToInt32;
        int ishartIDV = ServiceManager.GetInstance().GetVersionFromServerID(serverId);
        if (iclientv != ishartIDV)
        {
            mTargetId = serverId;
            AffrimManager.GetInstance().ShowAffrimWindow(StringManagerParser.instance().GetStaticStringVal("UpdateEnter"), OnReturnUpdateOK, OnReturnUpdateCancel);
            return;
        }

        ServiceManager.GetInstance().ActiveServerID = serverId;
        string serverName = ServiceManager.GetInstance().GetServerNameByID(ServiceManager.GetInstance().ActiveServerID);
        // An id with no known name keeps the new ActiveServerID but leaves labels and the shown
        // group untouched.
        if (string.IsNullOrEmpty(serverName))
        {
            return;
        }
        string result = serverName;
        if (Debug.isDebugBuild)
        {
            result = string.Format("{0}-{1}", serverName, ServiceManager.GetInstance().GetVersionToString);
        }
        if (mCurServer != null)
        {
            mCurServer.text = result;
        }

        if (mLoginServer != null)
        {
            mLoginServer.text = result + CLICK_SELECT_SERVER;
        }
        if (mLogonServer != null)
        {
            mLogonServer.text = result + CLICK_SELECT_SERVER;
        }
        if (mQkLoginServer != null)
        {
            mQkLoginServer.text = result + CLICK_SELECT_SERVER;
        }
        ShowDlg(TLoginDlgType.QkLoginDlg); // 快速登陆界面
        ClientEventManager.GetInstance().AddEvent(GameEventID.GEReGetLoginNotice);
    }

    private void OnChangeServer(ClientEvent eve)
    {
        int id = 0;
        // Parameter 0 is the chosen server id; it stays 0 if absent.
        eve.GetParameter<int>(ref id, 0);
        ChangeServer(id);
    }

    /// <summary>
    /// Parameter 0 is the dialog type as an int and parameter 1 is passed as playEffect; a null
    /// event is ignored.
    /// </summary>
    private void OnDlgChanged(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }
        int id = 0;
        bool isForward = false;
        eve.GetParameterInt32(ref id, 0);
        eve.GetParameterBool(ref isForward, 1);
        ShowDlg((TLoginDlgType)id, isForward);
    }

    /// <summary>
    /// 展示界面
    /// </summary>
    /// <param name="dlgType"></param>
    private void ShowDlg(TLoginDlgType dlgType, bool playEffect = true)
    {
        Vector3 temp = mLocalPos;
        switch (dlgType)
        {
            case TLoginDlgType.ServerDlg: // serverGroup ...
                SetGroupActive(mServerGroup, temp, playEffect);
                break;
            case TLoginDlgType.QkLoginDlg: // quickLogin 选完区服后
                temp.x = -temp.x;
                SetGroupActive(mQkLoginGroup, temp, playEffect);
                break;
            case TLoginDlgType.LoginDlg: // login 游客登陆
                if (mActiveDlg == mQkLoginGroup || mActiveDlg == mServerGroup)
                {
                    temp.x = -temp.x;
                }
                SetGroupActive(mLoginGroup, temp, playEffect);
                break;
            case TLoginDlgType.LogonDlg: // logon
                temp.x = -temp.x;
                SetGroupActive(mLogonGroup, temp, playEffect);
                break;
            default:
                SetGroupActive(mServerGroup, temp, playEffect);
                break;
        }
    }

    /// <summary>
    /// Showing the already active group just re-enables it without changing mLastDlg. Otherwise the
    /// previous group is hidden, obj is moved to its local origin, the current group is hidden and
    /// obj is shown. The current group then becomes mLastDlg and obj becomes mActiveDlg.
    /// </summary>
    private void SetGroupActive(GameObject obj, Vector3 temp, bool playEffect)
    {
        if (obj == null)
        {
            return;
        }
        if (mActiveDlg == obj)
        {
            mActiveDlg.SetActive(true);
            return;
        }

        // Hides the group from two swaps ago, in case OnMoveFinished has not already done so.
        ObjectCommon.SetObjActive(mLastDlg, false);
        obj.transform.localPosition = Vector3.zero;
        ObjectCommon.SetObjActive(mActiveDlg, false);
        ObjectCommon.SetObjActive(obj, true);
        mLastDlg = mActiveDlg;
        mActiveDlg = obj;
    }

    /// <summary>
    /// 显示服务器选择界面
    /// </summary>
    /// <param name="gObjEnter"></param>
    public void ShowServerListDlg(GameObject gObjEnter)
    {
		GameUIManager.instance.ShowWindow("PZo_Zone", true);
    }

    /// <summary>
    /// 显示注册界面
    /// </summary>
    /// <param name="gObjEnter"></param>
    private void OnShowLogonClick(GameObject gObjEnter)
    {
        ShowDlg(TLoginDlgType.LogonDlg);
    }

    /// <summary>
    /// 注册游客帐号
    /// </summary>
    /// <param name="gObjEnter"></param>
    private void OnRegisterClick(GameObject gObjEnter)
    {
        // Stops at the first failed check. The AccountManager validators presumably report their
        // own errors, since these returns show nothing. An account equal to its password, or two
        // passwords that differ, get an explicit message.
        string account = mLogonAccount.text;
        string passwd1 = mLogonPasswd1.text;
        string passwd2 = mLogonPasswd2.text;
        if (!AccountManager.GetInstance().IsAccountValid(account))
        {
            return;
        }
        if (!AccountManager.GetInstance().IsPasswdValid(passwd1))
        {
            return;
        }
        if (!AccountManager.GetInstance().IsPasswdValid(passwd2))
        {
            return;
        }
        if (account == passwd1)
        {
            MessageCodeMgr.GetInstance().ShowMessage(MsgCode.Err_AccountEqualPasswd);
            return;
        }
        if (passwd1 != passwd2)
        {
            MessageCodeMgr.GetInstance().ShowMessage(MsgCode.Err_PasswdNotMatch);
            return;
        }
        // With ID checking on, the account and password go to the PIC_IDCard window as a two-item
        // list, account first. Otherwise registration is sent directly to the active login
        // address.
        if (ServiceManager.GetInstance().IsIDcheckOpen())
        {
            List<string> temp = new List<string>();
            temp.Add(account);
            temp.Add(passwd1);
            GameUIManager.instance.ShowWindow("PIC_IDCard", true, temp);
        }
        else
        {
            string loginAddress = ServiceManager.GetInstance().ActiveLoginAddr;
            LoginManager.GetInstance().OnRegisterResponse(loginAddress, account, passwd1);
        }
    }

    /// <summary>
    /// Confirms the version-mismatch prompt from ChangeServer: commits the remembered server and
    /// switches the game state to EGameUpdate.
    /// </summary>
    private void OnReturnUpdateOK()
    {
        ServiceManager.GetInstance().ActiveServerID = mTargetId;
		GameUIManager.instance.ShowWindow("PLo_Login", false);
        Singleton<GameStateManager>.GetInstance().SetActiveState(GameStateType.EGameUpdate);
    }

    private void OnReturnUpdateCancel()
    {
    }

    private void UpdateVersionLabel()
    {
        if (mClientVersionLabel != null)
        {
            string lang = StringManagerParser.instance().GetCClauseStr("SYSTEM_CLIENT");
            // Builds with configuration code r or R show only the app version, for example "label:
            // V1.0". Other builds append the build configuration in parentheses.
            if (PlatformSysInfo.GetBuildConfCode() == 'r' || PlatformSysInfo.GetBuildConfCode() == 'R')
            {
                mClientVersionLabel.text = string.Format("{0}: V{1}", lang, xyjClient.mResVersion.AppVersionTxt);
            }
            else
            {
                mClientVersionLabel.text = string.Format("{0}: V{1}({2})", lang, xyjClient.mResVersion.AppVersionTxt, PlatformSysInfo.GetBuildConfiguration());
            }
        }
        if (mResVersionLabel != null)
        {
            // The resource version is stored as an int under a key given by xyjClient and
            // converted to text by ServiceManager.ChangeInt2Text.
            int resver = PlayerPrefs.GetInt(xyjClient.GetResVersionName());
            string lang = StringManagerParser.instance().GetCClauseStr("SYSTEM_RESOURCE");
            mResVersionLabel.text = string.Format("{0}: V{1}", lang, ServiceManager.ChangeInt2Text(resver));
        }
    }

    /// <summary>
    /// Handles GEQUICKREGISTER by clearing the registration fields, then filling the account and
    /// both password fields from the saved quick credentials and showing the registration group.
    /// The password is decrypted from T3.QUICKPWD, and each password field is filled only if it has
    /// a label.
    /// </summary>
    private void OnQuickRegister(ClientEvent eve)
    {
        if (mLogonAccount != null)
        {
            mLogonAccount.text = string.Empty;
        }
        if (mLogonPasswd1 != null)
        {
            mLogonPasswd1.text = string.Empty;
        }
        if (mLogonPasswd2 != null)
        {
            mLogonPasswd2.text = string.Empty;
        }
        if (mLogonAccount != null)
        {
            mLogonAccount.text = PlayerPrefs.GetString("T3.QUICKUSER");
        }
        if (mLogonPasswd1 != null)
        {
            if (mLogonPasswd1.label != null)
            {
                mLogonPasswd1.text = DES.DecryptDES(PlayerPrefs.GetString("T3.QUICKPWD"));
            }
        }
        if (mLogonPasswd2 != null)
        {
            if (mLogonPasswd2.label != null)
            {
                mLogonPasswd2.text = DES.DecryptDES(PlayerPrefs.GetString("T3.QUICKPWD"));
            }
        }
        ShowDlg(TLoginDlgType.LogonDlg);
    }

    void Update()
    {
    }
}
