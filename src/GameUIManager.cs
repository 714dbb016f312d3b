/*
 * Manages the game's NGUI windows from one persistent object. It keeps a registry from window
 * names to panel components, a map from window names to the panel script added when a prefab is
 * instantiated, and a list of windows meant to be visible. ShowWindow and the client-event
 * handlers show or hide a registered panel directly. Otherwise DownloadWindow records the wanted
 * state, marks the name as loading and requests it, and InstantiateWindow later builds the object
 * and applies that state. A repeating timer releases or removes hidden windows, and fixed name
 * lists mark windows as permanent, removable, exclusive or unload-triggering.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Common;
using FenteDex;

#region UI
/// <summary>
/// Every list here is keyed by window name strings compared with ==, so names must match exactly,
/// case included. The one shared instance comes from CreateInstance.
/// </summary>
public class GameUIManager : MonoBehaviour
{
    public string asserUrl = string.Empty;
    /// <summary>
    /// Scene path of the UI root under the GUI object. GameObject.Find with this path matches only
    /// a root object named GUI, which CreateInstance creates or reuses.
    /// </summary>
    public const string UIRootName = "GUI/UI Root";
    /// <summary>
    /// Registry of loaded windows. Lookups scan it in order and use the first entry with a matching
    /// name; AddUIWindow keeps names unique.
    /// </summary>
    protected List<StaticWindow> mUIStaticWindows = new List<StaticWindow>();

    /// <summary>
    /// Name of the persistent root object, also used as the folder in GetAssetPath.
    /// </summary>
    private const string UIScriptName = "GUI";

    /// <summary>
    /// Set by Init from the scene. uiRoot is the parent of every instantiated window and the stop
    /// point for GetUIPanelBaseByNode.
    /// </summary>
    public GameObject uiRoot;
    public UIRoot uiRootComponent;
    public GameObject uiCamera;

    /// <summary>
    /// Windows that the auto-unload pass destroys once hidden; other hidden windows only release
    /// their resources.
    /// </summary>
    protected List<string> mAutoRemoveWindows = new List<string>();
    /// <summary>
    /// Windows the auto-unload pass never touches, even when hidden.
    /// </summary>
    protected List<string> mForbidAutoRemoveWindows = new List<string>();
    /// <summary>
    /// Showing any of these makes DownloadWindow ask the resource manager to unload UI resources
    /// before the new download.
    /// </summary>
    protected List<string> mTriggerUnLoadResWindows = new List<string>();

    /// <summary>
    /// Read by Init: only when true does it locate the UI root and fill the name lists.
    /// CreateInstance sets it true before adding the component.
    /// </summary>
    public static bool iStreaming = true;

    private static GameUIManager mInst = null;
    public static GameUIManager instance
    {
        get
        {
            return mInst;
        }
    }

    /// <summary>
    /// Does nothing once an instance exists. AddComponent runs Awake, and so Init, before mInst is
    /// assigned, so code reached from Awake sees instance as null and must use this. The object is
    /// moved to y = -1000 and survives scene loads.
    /// </summary>
    public static void CreateInstance()
    {
        if (mInst == null)
        {
            iStreaming = true;
            GameObject go = GameObject.Find(UIScriptName);
            if (go == null)
            {
                go = new GameObject(UIScriptName);
            }
            go.transform.localPosition = new Vector3(0.0f, -1000.0f, 0.0f);
            mInst = go.AddComponent<GameUIManager>();
            DontDestroyOnLoad(go);
        }
    }

    /// <summary>
    /// Callback for the load started in PreLoadBreathEffect. It returns quietly when the load is
    /// unfinished or failed, when instantiation gives no GameObject, or when the UI root path is
    /// not found. Only on success is the effect parented under the UI root and handed to
    /// ExUIWidget.
    /// </summary>
    void OnBreathEffectLoaded(AssetCollectDepEx assetDep)
    {
        if (assetDep == null || !assetDep.isDone || assetDep._error || assetDep.GetAsset() == null)
        {
            return;
        }

        assetDep.LoadAll();
        GameObject obj = (assetDep.GetAsset().Instantiate() as GameObject);

        if (obj == null)
        {
            return;
        }

        GameObject guiObj = GameObject.Find(UIRootName);
        if (guiObj == null)
        {
            return;
        }

        obj.transform.parent = guiObj.transform;

        ExUIWidget.InitBreathEffect(obj);
    }

    void PreLoadBreathEffect()
    {
        // The effect is chosen by the UIEmphariseEffect setting; without particle data for it
        // nothing is loaded.
        ParticleResourceData particleData = ParticleManager.instance.GetParticleResourceData(xyjClient.Setting.UIEmphariseEffect);

        if (particleData == null)
        {
            return;
        }

        AssetManager.instance.GetCollectDepAsset(particleData.mParticlePrefab, particleData.mParticleResources, OnBreathEffectLoaded, AssetPRI.DownloadPRI_Plain);
    }

    public void PreLoadUIResource()
    {
        PreLoadBreathEffect();
    }

    void OnDestroy()
    {
        Clear();
    }

    /// <summary>
    /// Empties every registry and list and unregisters the handlers added in Start. Entries are
    /// blanked before their lists are emptied, but panel objects are not destroyed here;
    /// RemoveWindow does that. Runs from OnDestroy and can also be called directly.
    /// </summary>
    public void Clear()
    {
        if (mUIStaticWindows != null)
        {
            for (int i = 0; i < mUIStaticWindows.Count; ++i)
            {
                StaticWindow sw = mUIStaticWindows[i];
                if (sw != null)
                {
                    sw.Clear();
                }
            }
            mUIStaticWindows.Clear();
        }

        if (mUiShowArgs != null)
        {
            for (int i = 0; i < mUiShowArgs.Count; ++i)
            {
                UiShowArgs sa = mUiShowArgs[i];
                if (sa != null)
                {
                    sa.Clear();
                }
            }
            mUiShowArgs.Clear();
        }

        mAutoRemoveWindows.Clear();
        mForbidAutoRemoveWindows.Clear();
        mTriggerUnLoadResWindows.Clear();
        mUIPanelScripts.Clear();
        mUILoading.Clear();
        mShowActionWindow.Clear();
        mUIShowArgs2.Clear();
        mESCWindowNameList.Clear();
        mHasESCWindow.Clear();
        mExcludeWindowList.Clear();

        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEShowWindow, OnShowWindow);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIAction, OnImpulsePanleAction);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIOPEN, OnUIOpen);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUICLOSE, OnUIClose);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIOpenTargetComplete, OnUITargetCompleteOpen);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEOpenMultiActivityWin, OnOpenMultiActivityWin);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEReturnLogin, OnUserReturnLogin);
    }

    /// <summary>
    /// InitUICamera runs first so GetCurrentTouch has a camera. Init then fills the name lists and
    /// builds the permanent windows.
    /// </summary>
    void Awake()
    {
        InitUICamera();
        Init();
    }

    /// <summary>
    /// Clear removes exactly these seven handlers.
    /// </summary>
    void Start()
    {
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEShowWindow, OnShowWindow);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIAction, OnImpulsePanleAction);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIOPEN, OnUIOpen);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUICLOSE, OnUIClose);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIOpenTargetComplete, OnUITargetCompleteOpen);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEOpenMultiActivityWin, OnOpenMultiActivityWin);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEReturnLogin, OnUserReturnLogin);
    }

    /// <summary>
    /// Removes only the first entry with this name and stops; null entries are skipped.
    /// </summary>
    void RemoveStaticWin(string winName)
    {
        if (mUIStaticWindows == null)
        {
            return;
        }

        for (int i = 0; i < mUIStaticWindows.Count; ++i)
        {
            StaticWindow sw = mUIStaticWindows[i];
            if (sw == null)
            {
                continue;
            }

            if (sw.PanelName != winName)
            {
                continue;
            }
            mUIStaticWindows.RemoveAt(i);
            return;
        }
    }

    /// <summary>
    /// Run by InvokeRepeating from SetUnloadUIInfo. A registered window is skipped if it is
    /// permanent, forbidden, active, or was instantiated less than half a period ago. With the
    /// default period of 10 the grace time is 5 s, so a panel instantiated at t = 100 is first
    /// eligible after t = 105. An eligible window in mAutoRemoveWindows is destroyed; one that
    /// still holds resources only releases them.
    /// </summary>
    void OnAutoUninstallWindow()
    {
        int index = 0;
        while (index < mUIStaticWindows.Count)
        {
            StaticWindow sw = mUIStaticWindows[index];
            if (sw == null || sw.PanelBase == null || string.IsNullOrEmpty(sw.PanelName))
            {
                ++index;
                continue;
            }

            if (mExistedWindow.Contains(sw.PanelName))
            {
                ++index;
                continue;
            }

            if (mForbidAutoRemoveWindows.Contains(sw.PanelName))
            {
                ++index;
                continue;
            }

            if (sw.PanelBase.gameObject.activeSelf || sw.PanelBase.InstantiateTime + mUIAutoRepeatrate * 0.5f > Time.time)
            {
                ++index;
                continue;
            }

            // The index is not advanced after RemoveWindow because RemoveWindow deletes this entry
            // and the next one shifts into the same slot. This check uses the panel's GameObject
            // name, not PanelName.
            if (mAutoRemoveWindows.Contains(sw.PanelBase.name))
            {
                RemoveWindow(sw.PanelName);
            }
            else if (sw.PanelBase.mResExist)
            {
                sw.PanelBase.OnResRelease();
                ++index;
            }
            else
            {
                ++index;
            }
        }
    }

    public void OnMouseUI()
    {

    }

    /// <summary>
    /// Points NGUI helpers at the string manager and the rich-text click handler, then, when
    /// iStreaming is true, finds the UI root and camera and fills the lists. SetUIScripts must run
    /// before SetExistWindow, which indexes the script map by window name and throws for a missing
    /// key.
    /// </summary>
    public void Init()
    {

        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEESCEntity, OnESCCloseWindow);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIShowMenuPanel, OnShowChatMenu);
        NGUIExTools.getDynString = T3StringManager.StringManagerClient.instance().getDynString;
        ExUIRichCommon.RichEventClickHandler = OnRichEventClick;

        if (iStreaming)
        {
            uiRoot = GameObject.Find("UI Root") as GameObject;
            if (uiRoot != null)
            {
                uiRootComponent = uiRoot.GetComponent<UIRoot>();
            }
            uiCamera = ObjectCommon.GetChild(uiRoot, "Camera", false);
            SetUIScripts();
            SetAutoRemoveWindows();
            SetForbidAutoRemoveWindows();
            SetTriggerUnLoadResWindows();
            SetHasESCWindows();
            SetExistWindow();
        }
    }

    /// <summary>
    /// Reads xyjClient.Setting; when that is null nothing is added, and until the list has names
    /// HideExclusiveWindow never hides anything.
    /// </summary>
    public void Load()
    {
        SetExcludeWindows();
    }

    /// <summary>
    /// Linear scan returning the first entry whose PanelName matches; empty or null names give
    /// null.
    /// </summary>
    StaticWindow GetStaticWindow(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        for (int i = 0; i < mUIStaticWindows.Count; ++i)
        {
            StaticWindow sw = mUIStaticWindows[i];
            if (sw == null || sw.PanelName != name)
            {
                continue;
            }

            return sw;
        }

        return null;
    }

    /// <summary>
    /// Replaces the panel of an existing entry, or registers a new one through AddUIWindow. The
    /// result only reports a non-empty name: with a null panel and no entry, AddUIWindow adds
    /// nothing and true is still returned.
    /// </summary>
    bool SetStaticWindow(string name, GameUIPanelBase panelBase)
    {
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }

        for (int i = 0; i < mUIStaticWindows.Count; ++i)
        {
            StaticWindow sw = mUIStaticWindows[i];
            if (sw == null || sw.PanelName != name)
            {
                continue;
            }

            sw.PanelBase = panelBase;
            return true;
        }

        AddUIWindow(name, panelBase);
        return true;
    }

    /// <summary>
    /// Asks every registered panel to reset its state through OnClear without hiding or removing
    /// it.
    /// </summary>
    public void ClearUIState()
    {
        if (mUIStaticWindows == null)
        {
            return;
        }

        for (int i = 0; i < mUIStaticWindows.Count; ++i)
        {
            StaticWindow sw = mUIStaticWindows[i];
            if (sw == null || sw.PanelBase == null)
            {
                continue;
            }
            sw.PanelBase.OnClear();
        }
    }

    /// <summary>
    /// Pairs a window name with its panel. Clear blanks both, so Clear on the manager drops panel
    /// references before emptying the registry.
    /// </summary>
    public class StaticWindow
    {
        private GameUIPanelBase mPanelBase;
        private string mPanelName = string.Empty;

        public GameUIPanelBase PanelBase
        {
            get { return mPanelBase; }
            set { mPanelBase = value; }
        }

        public string PanelName
        {
            get { return mPanelName; }
            set { mPanelName = value; }
        }

        public void Clear()
        {
            mPanelName = string.Empty;
            mPanelBase = null;
        }
    }

    /// <summary>
    /// Pairs a window name with the argument object that window reads through GetShowArgs.
    /// </summary>
    public class UiShowArgs
    {
        private string mPanelName = string.Empty;
        private object mArgs;

        public string PanelName
        {
            get { return mPanelName; }
            set { mPanelName = value; }
        }

        public object Args
        {
            get { return mArgs; }
            set { mArgs = value; }
        }

        public void Clear()
        {
            mPanelName = string.Empty;
            Args = null;
        }
    }

    /// <summary>
    /// Per-window arguments kept until RemoveShowArgs; a later AddShowArgs for the same name
    /// overwrites them.
    /// </summary>
    private List<UiShowArgs> mUiShowArgs = new List<UiShowArgs>();
    /// <summary>
    /// Arguments from ShowWindow2, taken once by PopShowArgs.
    /// </summary>
    private Dictionary<string, object> mUIShowArgs2 = new Dictionary<string, object>();

    /// <summary>
    /// Updates the first entry with this name in place, otherwise appends one, so each name holds
    /// at most one argument object. ShowWindow calls this only for non-null args, so showing
    /// without args leaves earlier args readable.
    /// </summary>
    public void AddShowArgs(string uiName, object args)
    {
        if (mUiShowArgs == null)
        {
            return;
        }

        for (int i = 0; i < mUiShowArgs.Count; ++i)
        {
            UiShowArgs sa = mUiShowArgs[i];
            if (sa == null)
            {
                continue;
            }

            if (sa.PanelName != uiName)
            {
                continue;
            }

            sa.Args = args;
            return;
        }

        UiShowArgs uiArgs = new UiShowArgs();
        uiArgs.PanelName = uiName;
        uiArgs.Args = args;

        mUiShowArgs.Add(uiArgs);
    }

    /// <summary>
    /// Returns null both when no entry exists and when the stored argument is null.
    /// </summary>
    public object GetShowArgs(string uiName)
    {
        if (mUiShowArgs == null)
        {
            return null;
        }

        for (int i = 0; i < mUiShowArgs.Count; ++i)
        {
            UiShowArgs sa = mUiShowArgs[i];
            if (sa == null)
            {
                continue;
            }

            if (sa.PanelName != uiName)
            {
                continue;
            }

            return sa.Args;
        }

        return null;
    }

    public void RemoveShowArgs(string uiName)
    {
        if (mUiShowArgs == null)
        {
            return;
        }

        for (int i = 0; i < mUiShowArgs.Count; ++i)
        {
            UiShowArgs sa = mUiShowArgs[i];
            if (sa == null)
            {
                continue;
            }

            if (sa.PanelName != uiName)
            {
                continue;
            }

            mUiShowArgs.RemoveAt(i);
            return;
        }
    }

    /// <summary>
    /// Window name to the panel script type name that AddComponent attaches; filled by
    /// SetUIScripts.
    /// </summary>
    public Dictionary<string, string> mUIPanelScripts = new Dictionary<string, string>();

    /// <summary>
    /// TryGetValue sets the out value to null on a miss, so an unknown window yields null rather
    /// than the empty string the variable started with.
    /// </summary>
    public string GetPanelScripts(string uiPanelName)
    {
        string scriptsName = string.Empty;

        mUIPanelScripts.TryGetValue(uiPanelName, out scriptsName);

        return scriptsName;
    }

    /// <summary>
    /// Names whose download has been requested and not yet instantiated. DownloadWindow starts no
    /// second request while a name is here.
    /// </summary>
    private List<string> mUILoading = new List<string>();
    /// <summary>
    /// Names of windows meant to be visible, in order of being shown or brought forward.
    /// IsPanelVisible reads this list, not the GameObject's active state, so a window still
    /// downloading already counts as visible.
    /// </summary>
    private List<string> mShowActionWindow = new List<string>();

    /// <summary>
    /// Leaves an existing entry unchanged, so unlike SetStaticWindow it never replaces a registered
    /// panel; null panels are ignored.
    /// </summary>
    public void AddUIWindow(string name, GameUIPanelBase panel)
    {
        if (panel == null)
        {
            return;
        }

        StaticWindow sw = GetStaticWindow(name);
        if (sw == null)
        {
            sw = new StaticWindow();
            sw.PanelName = name;
            sw.PanelBase = panel;
            mUIStaticWindows.Add(sw);
        }
    }

    /// <summary>
    /// Mask window object, taken from the registry on first use in OnSpringMaskWindow.
    /// </summary>
    protected GameObject mMainMaskPanelObj;
    /// <summary>
    /// Windows that raise the mask while they are shown.
    /// </summary>
    protected List<string> mSpringMaskList = new List<string>();
    /// <summary>
    /// Currently shown windows from mSpringMaskList; the mask stays up while this is non-empty.
    /// </summary>
    protected List<string> mSpringShowList = new List<string>();

    /// <summary>
    /// Appends without checking for duplicates; only Contains is used on this list, so duplicates
    /// change nothing.
    /// </summary>
    public void SetSpringMaskWindow(List<PanelName> mPanelNameList)
    {
        if (mPanelNameList == null)
        {
            return;
        }

        for (int index = 0; index < mPanelNameList.Count; ++index)
        {
            mSpringMaskList.Add(mPanelNameList[index].mName);
        }
    }

    /// <summary>
    /// Keeps the mask shown while at least one listed window is open. On show it proceeds only if
    /// the window is already in mShowActionWindow, which ShowWindowPanel ensures by adding it
    /// first. On hide it also calls DailyActivitiesManager.OpenUI with the window name. Example:
    /// showing A then B gives a count of 2; hiding A leaves 1 and the mask stays; hiding B leaves 0
    /// and the mask is hidden.
    /// </summary>
    private void OnSpringMaskWindow(string windowName, bool isShow)
    {
        if (isShow && !instance.IsPanelVisible(windowName))
        {
            return;
        }

        if (!isShow)
        {
            Singleton<DailyActivitiesManager>.GetInstance().OpenUI(windowName);
        }
        // The mask is registered by SetExistWindow. While its entry has no panel, the list is
        // still updated but the mask is neither shown nor hidden.
        if (mMainMaskPanelObj == null)
        {
            StaticWindow sw = GetStaticWindow("PMM_MainMask");
            if (sw != null && sw.PanelBase != null)
            {
                mMainMaskPanelObj = sw.PanelBase.gameObject;
            }
        }

        if (isShow)
        {
            if (!mSpringShowList.Contains(windowName))
            {
                mSpringShowList.Add(windowName);

            }
        }
        else
        {
            if (mSpringShowList.Contains(windowName))
            {
                mSpringShowList.Remove(windowName);
            }
        }

        //有增益窗口打开时，显示遮罩
        if (mSpringShowList.Count > 0)
        {
            if (mMainMaskPanelObj != null)
            {
                ShowWindow("PMM_MainMask", true);
            }
        }
        else
        {
            if (mMainMaskPanelObj != null)
            {
                ShowWindow("PMM_MainMask", false);
            }
        }
    }

    /// <summary>
    /// Seconds between auto-unload passes; half of it is the grace time after instantiation.
    /// </summary>
    private float mUIAutoRepeatrate = 10;
    /// <summary>
    /// Permanent windows built by SetExistWindow; RemoveWindow and the auto-unload pass never
    /// remove them.
    /// </summary>
    List<string> mExistedWindow = new List<string>();

    /// <summary>
    /// Starts the auto-unload timer: the first pass runs after 1 s, then every mUIAutoRepeatrate
    /// seconds. Only a positive argument replaces the current period, so SetUnloadUIInfo() keeps
    /// 10.
    /// </summary>
    public void SetUnloadUIInfo(float uiAutoRepeatrate = 0, float uiOverTime = 0)
    {
        if (uiAutoRepeatrate > 0)
        {
            mUIAutoRepeatrate = uiAutoRepeatrate;
        }

        InvokeRepeating("OnAutoUninstallWindow", 1, mUIAutoRepeatrate);//自动释放ui相关函数
    }

    /// <summary>
    /// Walks up the parents of node and returns the name of the ancestor that sits directly under
    /// uiRoot, which is the window's top object. Reaching an object with no parent returns null, as
    /// happens for uiRoot itself or anything outside it.
    /// </summary>
    public string GetUIPanelBaseByNode(GameObject node)
    {
        if (node == null)
        {
            return null;
        }

        while (true)
        {
            if (node.transform == null || node.transform.parent == null)
            {
                return null;
            }

            if (instance.uiRoot == node.transform.parent.gameObject)
            {
                return node.transform.name;
            }

            node = node.transform.parent.gameObject;
        }
    }

    /// <summary>
    /// Builds the three permanent windows. Each is taken from a child of this object if present,
    /// otherwise from a Resources prefab that is renamed to the window name so later name lookups
    /// match, then placed at the root's origin with unit scale. Each gets its script from
    /// mUIPanelScripts, is registered, initialised and left inactive. A missing prefab or UI root
    /// skips that window.
    /// </summary>
    private void SetExistWindow()
    {
        mExistedWindow.Add("PLS_LoadScene");
        mExistedWindow.Add("PMM_MainMask");
        mExistedWindow.Add("PAF_Affirm");
        Transform trans = this.transform;
        if (trans == null)
        {
            return;
        }

        for (int index = 0; index < mExistedWindow.Count; ++index)
        {
            string winName = mExistedWindow[index];
            GameObject obj1 = ObjectCommon.GetChild(this.gameObject, winName, false);
            if (obj1 == null)
            {
                GameObject objPrefab = Resources.Load(winName) as GameObject;
                if (objPrefab == null)
                {
                    continue;
                }

                obj1 = UnityEngine.Object.Instantiate(objPrefab) as GameObject;
                obj1.name = winName;
                if (uiRoot == null)
                {
                    uiRoot = ObjectCommon.GetChild(this.gameObject, "UI Root", false);
                }
                if (uiRoot == null)
                {
                    continue;
                }
                obj1.transform.parent = uiRoot.transform;
                obj1.transform.localPosition = Vector3.zero;
                obj1.transform.localScale = Vector3.one;
                obj1.transform.localEulerAngles = Vector3.zero;
            }
            if (obj1 != null)
            {
                // The indexer throws for a name absent from the map, so every name in
                // mExistedWindow needs an entry from SetUIScripts.
                string scriptsName = mUIPanelScripts[obj1.name];
                GameUIPanelBase gameUIPB = obj1.AddComponent(scriptsName) as GameUIPanelBase;
                SetStaticWindow(obj1.name, gameUIPB);
                if (gameUIPB != null)
                {
                    gameUIPB.InitGameUIPanelBase();
                }

                obj1.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the window-to-script map. Assigning a key that already exists replaces its value, so
    /// for names set more than once, such as PEQ_Equip and PSI_Sell, the last assignment is the one
    /// used. Several windows share one script type. Returns 0 in every case.
    /// </summary>
    int SetUIScripts()
    {
        mUIPanelScripts["PDL_DownLoad"] = "UIDownLoadPanel";
        mUIPanelScripts["MainWindow"] = "UIMainWindowPanel";
        mUIPanelScripts["PBo_Boon"] = "UINewServerActivity";
        mUIPanelScripts["PMM_MainMask"] = "UIMainMask";
        mUIPanelScripts["PDT_Dailytasks"] = "UIDailyPanel";
        mUIPanelScripts["PAw_Award"] = "AwardPanel";
        mUIPanelScripts["PCh_charts"] = "UIRankPanel";
        mUIPanelScripts["PMC_Medicinal"] = "UIMedicinePanel";
        mUIPanelScripts["PHP_help"] = "UIHelpPanel";
        mUIPanelScripts["PH2_HelpPanel"] = "UIHelpButtonPanel";
        mUIPanelScripts["PMo_Money"] = "UIMoneyPanel";
        mUIPanelScripts["PMe_menu"] = "UIHUDMenuPanel";
        mUIPanelScripts["PCI_CommitInformation"] = "GMSugPanel";
        mUIPanelScripts["PGJ_GuaJi"] = "AutoBattlePanel";
        mUIPanelScripts["PLd_Loading"] = "UILoading";
        mUIPanelScripts["PSM_SceneMap"] = "UISceneMapPanel";
        mUIPanelScripts["PTI_TargetInfo"] = "UIRenderTargetInfo";
        mUIPanelScripts["PCP_CharCreate"] = "UIAndroidCreatePlayer";
        mUIPanelScripts["PLo_Login"] = "UILogin";
        mUIPanelScripts["PZo_Zone"] = "UISelectServerEx";
        mUIPanelScripts["PCP_CharSelect"] = "UIAndroidSelectPlayer";

        mUIPanelScripts["PPH_PlayerHead"] = "UIPlayerHead";
        mUIPanelScripts["DebugLog"] = "ShowLogInterface";
        mUIPanelScripts["PQu2_Quest02"] = "QuestInfoPanel";
        mUIPanelScripts["PHN_HeadName"] = "UIHeadBarPanel";
        mUIPanelScripts["PLS_LoadScene"] = "UILoadSceneEx";
        mUIPanelScripts["PSB_SkillBar"] = "UISkillBar";
        mUIPanelScripts["PUS_UniqueSkill"] = "UniqueSkillPanel";
        mUIPanelScripts["PQu3_Quest05"] = "NpcFunctionPanel";
        mUIPanelScripts["PQu7_Quest07"] = "NpcTalkPanel";
        mUIPanelScripts["PNT_NpcTalk"] = "NpcShoutPanel";
        mUIPanelScripts["PBB_BulletinBoard"] = "MsgPanel";
        mUIPanelScripts["PGI_GMInformation"] = "AnnounceNoticePanelEx";
        mUIPanelScripts["PPM_PlayerMessage"] = "PlayerMsgNoticePanel";
        mUIPanelScripts["PHo_Horn"] = "HornMsgPanel";
        mUIPanelScripts["PHE_HornEnter"] = "HornMsgEnterPanel";
        mUIPanelScripts["PFP_FBPrompt"] = "DungeonMsgPanel";
        mUIPanelScripts["PAb_About"] = "NewUIAndroidSystemSetting";
        mUIPanelScripts["PEP_EquipPolish"] = "UIPolishPcEx";
        mUIPanelScripts["PES_EquipStrengthen"] = "VitalizeInvPc";
        mUIPanelScripts["PEB_EquipBaptize"] = "EnchantInvPC";
        mUIPanelScripts["PSB_SingleBaptize"] = "SingleEnchantInvPC";
        mUIPanelScripts["PEA_EquipAppraisal"] = "EvaluateInvPc";
        mUIPanelScripts["PES_EquipSplit"] = "DisintegrateEquipPanel";
        mUIPanelScripts["PEC_EquipCompose"] = "UICompose";
        mUIPanelScripts["PIC_ItemCompose"] = "UIPropCompose";
        mUIPanelScripts["PEI_EquipInherit"] = "LegacyInvPc";
        mUIPanelScripts["PBu_Buy"] = "UIBuyPanel";
        mUIPanelScripts["PMB_MallBuy"] = "SuperBuyPanel";
        mUIPanelScripts["PQI_QuestInformation"] = "ScreenTextPanel";
        mUIPanelScripts["PAF_Affirm"] = "AffirmPanel";
        mUIPanelScripts["PAT_Activity"] = "NewActivityPanel";
        mUIPanelScripts["PAT_Activitydetails"] = "NewActivityDetailsPanel";
        mUIPanelScripts["PBo_Box"] = "FocusPanel";
        mUIPanelScripts["PTM_Team"] = "UITeamPanel";
        mUIPanelScripts["PME_Menu"] = "TeamMenuPanel";
        mUIPanelScripts["PTH_TeamHead"] = "TeamHeadPanel";

        mUIPanelScripts["PFl_Fly"] = "UIFlyingPanel";
        mUIPanelScripts["PMo_Mount"] = "MountPanel";
        mUIPanelScripts["PMW_MagicWeapon"] = "MagicWeaponPanel";
        mUIPanelScripts["PMU_MagicUpgrade"] = "MagicWeaponUpGradePanel";
        mUIPanelScripts["PMS_MagicSelect"] = "MagicWeaponSelectPanel";
        mUIPanelScripts["PPT_PetTips"] = "MagicWeaponToolTip";
        mUIPanelScripts["PBP_BorrowPet"] = "MagicWeaponBorrowPanel";

        mUIPanelScripts["PHD_HUD"] = "HUDPanel";

        mUIPanelScripts["PRI_Resurrection"] = "UIRespawn";
        mUIPanelScripts["PLU_LevelUP"] = "UILevelUpPanel";
        mUIPanelScripts["PTC_TargetComplete"] = "UIGoalsDonePanel";
        mUIPanelScripts["PES_EquipSuggestion"] = "UIEquipSuggestionPanel";
        mUIPanelScripts["PRs_Resuscitate"] = "UIPayRespawnSuccessPanel";
        mUIPanelScripts["PEXP_EXP"] = "UIExpBarPanel";
        mUIPanelScripts["PRo_Rocker"] = "UIJoyStickPanel";
        mUIPanelScripts["PPH_PetHouse"] = "PetHousePanel";
        mUIPanelScripts["PHD_HeadInfo"] = "UIHeadInfoPanelEx";
        mUIPanelScripts["2.0_PCo_Compose"] = "UICompose";
        mUIPanelScripts["PEM_EquipMessage"] = "UIDropInfoPanel";
        mUIPanelScripts["PSt_Story"] = "StoryPanel";
        mUIPanelScripts["PEx_Expression"] = "UIExpressionPanel";
        mUIPanelScripts["PLP_LowPower"] = "PowerSaveMode";
        mUIPanelScripts["PGM_GuideMessage"] = "StoryMessagePanel";

        mUIPanelScripts["PCl_Clock"] = "UIClock";
        mUIPanelScripts["PSG_StoryGuide"] = "UIStoryGuidePanel";
        mUIPanelScripts["PEG_EquipGuide"] = "EquipGuidePanel";
        mUIPanelScripts["PNF_NewFunction"] = "GuideExPanel";
        mUIPanelScripts["PAM_AwardMessage"] = "SignUpPanel";
        mUIPanelScripts["PAN_Announcement"] = "AnnouncementPanel";
        mUIPanelScripts["PGL_GroupList"] = "GroupListPanel";
        mUIPanelScripts["PCG_CreatGroup"] = "GroupCreatePanel";
        mUIPanelScripts["PGR_Group"] = "GroupRelatedPanel";
        mUIPanelScripts["PGB_GroupBidding"] = "GroupBiddingPanel";
        mUIPanelScripts["PGD_GroupDonate"] = "GroupDonatePanel";
        mUIPanelScripts["PGP_GroupPosts"] = "GroupPostsPanel";
        mUIPanelScripts["PGR_GroupChat"] = "GroupChatPanel";
        mUIPanelScripts["PGS_GroupSetup"] = "GroupSetupPanel";
        mUIPanelScripts["PRS_ResearchSkill"] = "GroupOpenSkillPanel";

        mUIPanelScripts["PXY_XianYun"] = "UIDungenGamble";
        mUIPanelScripts["PXN_XianyunNotice"] = "UIGambleInfo";
        mUIPanelScripts["PCt_Capture"] = "UIGambleSpoils";
        mUIPanelScripts["PPM_PetMoney"] = "UIMoneyPanel";
        mUIPanelScripts["PAC_ActivationCode"] = "ActiveCodePanel";
        mUIPanelScripts["PIR_InviteRule"] = "UIInviteRulePanel";

        mUIPanelScripts["FM_FunctionMenu"] = "UIPlayerMenu";
        mUIPanelScripts["PPH_PvpHead"] = "UIEnemyHead";
        mUIPanelScripts["PGD_OpenDungeon"] = "UIOpenPK";
        mUIPanelScripts["PWD_WorldDungeon"] = "WorldBossPanel";
        mUIPanelScripts["PAE_GrouppkCalculate"] = "UIIMCalculate";
        mUIPanelScripts["PRD_RewardDetails"] = "GeneralRewardPanel";
        mUIPanelScripts["PGM_GroupMessage"] = "UITeamHeadBarInfo";
        mUIPanelScripts["PTT_Title"] = "UITitlePanel";
        mUIPanelScripts["PMG_MaterialGuide2"] = "UIMaterialGuidePanel2";
        mUIPanelScripts["PGW_GroupWar"] = "UIIMBattleSign";
        mUIPanelScripts["PGD_GroupDungeon"] = "UIIMBattleHUD";

        mUIPanelScripts["PSB_ServiceBulletins"] = "UILoginTips";
        mUIPanelScripts["PTM_TianMessage"] = "UISkyFightPanel";

        mUIPanelScripts["PBL_BuildingLevelup"] = "UIGroupBuilding";
        mUIPanelScripts["PGR_GroupSkill"] = "UIGroupSkillAndResearch";

        mUIPanelScripts["PGM_GroupMeet"] = "UIGroupMeetPanel";
        mUIPanelScripts["PGH_GroupHarvest"] = "UIGroupMeetHarvest";
        mUIPanelScripts["PGM_GroupBoss"] = "UIGroupUnionBossPanel";

        mUIPanelScripts["PPS_PetSkill"] = "UIPetSwapSkill";
        mUIPanelScripts["PGC_GroupCalculate"] = "UIMeetCaculate";

        mUIPanelScripts["PIC_IDCard"] = "UIRegisterIDcard";

        mUIPanelScripts["PSJ_ShizhuangJJ"] = "UIFashionAdvance";

        mUIPanelScripts["PPS_PetShow"] = "PetEffectShowPanel";
        mUIPanelScripts["PPe_Pet"] = "PetMainPanel";
        mUIPanelScripts["PSK_PetSkillKnow"] = "PetSkillLWPanel";
        mUIPanelScripts["PSL_PetSkillLearn"] = "PetSkillLearnPanel";
        mUIPanelScripts["PCR_CombatPrompt"] = "BattleScoreUpPanel";

        mUIPanelScripts["PZF_ZhenFa"] = "UISwitchFormationPanel";
        mUIPanelScripts["PPS_PetSelect"] = "UIPetSelectPanel";
        mUIPanelScripts["PPA_PetAttribute"] = "PetAttributeShowPanel";

        mUIPanelScripts["PZD_ZhenfaDemotion"] = "UIFormLevelRestTip";
        mUIPanelScripts["PCL_Collect"] = "UIHarvestPanel";
        mUIPanelScripts["PBC_BattleCalculate"] = "UIBattleCalculatePanel";
        mUIPanelScripts["PBD_BattleDungeon"] = "UIBattleDungeonPanel";
        mUIPanelScripts["PPB_PetBag"] = "PetBagPanel";
        mUIPanelScripts["PBP_BattlePush"] = "UIBattlePushPanel";

        mUIPanelScripts["PMl_Mall"] = "SuperTradePanel";
        mUIPanelScripts["PHS_HorShop"] = "HornorShopPanel";
        mUIPanelScripts["PNS_NPCShop"] = "UINPCShop";
        mUIPanelScripts["PMM_MysteriousMall"] = "MysteryPanel";

        mUIPanelScripts["PTo_Tooltips"] = "GameUITooltip";
        mUIPanelScripts["PRa_Radar"] = "UIOverAllRadar";
        mUIPanelScripts["PSi_Skill"] = "UISkillList";
        mUIPanelScripts["PCn_Consignment"] = "ConsignMentPanel";
        mUIPanelScripts["PIN_InputNum"] = "ConsignNBInputPanel";

        mUIPanelScripts["PEQ_Equip"] = "UICharacterAttributePanel";
        mUIPanelScripts["PEO_EquipOthers"] = "UIOtherCharacterAttributePanel";
        mUIPanelScripts["PEI_ElementInformation"] = "UIOtherCharacterSpecialPropertyPanel";
        mUIPanelScripts["PGe_GemOthers2"] = "UIOtherGemPanel";
        mUIPanelScripts["PEm_Element"] = "UICharacterSpecialPropertyPanel";
        mUIPanelScripts["PEQ_Equip"] = "UIEquipAndBagPanel";
        mUIPanelScripts["PTa_Task"] = "UIQuestPanel";
        mUIPanelScripts["PCC_Calculate"] = "DungeonSuccessPanel";

        mUIPanelScripts["PCh_Chat"] = "UIHudChatPanel";
        mUIPanelScripts["PC2_Chat"] = "UIChatPanel2";
        mUIPanelScripts["PQT_QuestTracking"] = "UIZhuxianTracking";
        mUIPanelScripts["PNP_NPC"] = "UINPCPanel";

        mUIPanelScripts["PSB_SkillBar1"] = "FingerPanel";
        mUIPanelScripts["PPR_PetRadar"] = "UIOverAllRadar";
        mUIPanelScripts["PCZ_ChongZhi"] = "UIChargePanel";
        mUIPanelScripts["PFR_FirstRecharge"] = "UIFirstChargePanel";
        mUIPanelScripts["PPA_PayAward"] = "UIPayAwardPanel2";

        mUIPanelScripts["PFT_FubenStatistics"] = "DungeonStatPanel";
        mUIPanelScripts["PPFu_PromptFuben"] = "DungeonEndPromptPanel";
        mUIPanelScripts["PRW_Reward"] = "DungeonRewardPanel";
        mUIPanelScripts["PCB_Combathits"] = "UIPanelCombatHits";
        mUIPanelScripts["PCB_ChatBubble"] = "BubbleSpeakPanel";

        mUIPanelScripts["PDS_DungeonInformation"] = "AllDungeonSelectPanel";
        mUIPanelScripts["PCF_CalculateFail"] = "DungeonFailPanel";
        mUIPanelScripts["PSe_Sweep"] = "UIDungeonRush";
        mUIPanelScripts["PAl_Athletics"] = "UIPvPAskForMatch";
        mUIPanelScripts["PSM_AthleticsMessage"] = "UIPvPWait4Confirm";
        mUIPanelScripts["PAE_AthleticsEnd"] = "UIPvPOLSingleCalc";
        mUIPanelScripts["PPP_PVPPrompt"] = "UIPvPWaitTip";

        mUIPanelScripts["PEQ_Equip"] = "UICharacterAttributePanel";
        mUIPanelScripts["PSI_Sell"] = "UIDragBagSellPanel";
        mUIPanelScripts["PCt_Congratulations"] = "UIDragBagSellSuccessPanel";
        mUIPanelScripts["PRA_RegisteredAccount"] = "UIRegisteredAccount";
        mUIPanelScripts["PMa_Mail"] = "UIMailbox";
        mUIPanelScripts["PFR_Frinends"] = "UIFriendPanel";
        mUIPanelScripts["PFC_Chat"] = "UIFriendChat";
        mUIPanelScripts["PPL_PowerList"] = "UIFriendEnergyPanel";
        mUIPanelScripts["PSI_Sell"] = "UIItemSelect";
        mUIPanelScripts["PGP_GainPower"] = "UIEnergyObtainPanel";
        mUIPanelScripts["PVP_Vip"] = "VipRewardPanel";
        mUIPanelScripts["PGe_GemSelf"] = "UIGemPanel";
        mUIPanelScripts["PCR_CaliculateRecord"] = "DungeonRankPanel";
        mUIPanelScripts["PBa_branch"] = "UIChangeBranch";
        mUIPanelScripts["PAG_AskGM"] = "UIGMPanel";
        mUIPanelScripts["PAs_Assistant"] = "AssistantPanel";
        mUIPanelScripts["PXX_XiuXian"] = "XiuxianPanel";
        mUIPanelScripts["PXE_XianExplain"] = "XiuxianPromotePanel";
        mUIPanelScripts["PSS_ShilianSweep"] = "ShilianRushPanel";
        mUIPanelScripts["POF_OffLine"] = "ObtainOfflineExpPanel";
        mUIPanelScripts["PFo_Fortune"] = "NiuerRunPanel";
        mUIPanelScripts["PSL_ShiLian"] = "RresPanel";
        mUIPanelScripts["PAE_WorldbossCalculate"] = "WBCalcPanel";
        mUIPanelScripts["PYS_YuyinSend"] = "UIRecordPanel";

        mUIPanelScripts["PSF_SendFlowers"] = "UIFlowerPanel";
        mUIPanelScripts["PSE_SpecialEffects"] = "UIFxPanel";
        mUIPanelScripts["PGB_GroupBlessing"] = "UIGuildLotteryPanel";
        mUIPanelScripts["PDA_DailyActivity"] = "DailyActivityPanel";
        mUIPanelScripts["PPB_PetBook"] = "PetBookPanel";
        mUIPanelScripts["PPI_PetInformation"] = "PetInformationPanel";

        mUIPanelScripts["PAs_NewServerActivity"] = "NewServerActivityPanel";
        mUIPanelScripts["PAs_HolidayActivity"] = "UIFestivalPanel";
        mUIPanelScripts["PCC_CangQiongCalculate"] = "CangQiongCalculatePanel";
        mUIPanelScripts["PLC_LuanWuCangQiong"] = "UICQKillRank";

        mUIPanelScripts["PLC_LastCharts"] = "UIRankRewardPanel";
        mUIPanelScripts["PPS_PlayState"] = "DailyActivityPlayDetail";
        mUIPanelScripts["PLZ_LuanWuZhan"] = "UIPanelLuanWuZhan";
        mUIPanelScripts["PER_EquipmentRenew"] = "EquipmentRenewPanel";
        mUIPanelScripts["PGS_GiftsShow"] = "ItemShowPanel";
        mUIPanelScripts["PVC_VipCard"] = "VipCardPanel";
        mUIPanelScripts["PHP_HudPromopt"] = "UIStateTipPanel";
        mUIPanelScripts["PGS_GuajiSetting"] = "AutoBattleSettingPanel";
        mUIPanelScripts["PFC_FashionChange"] = "UIFashionTrans";
        mUIPanelScripts["PES_EquipmentSelect"] = "HonourEquipmentSelect";
        mUIPanelScripts["PME_MultyExp"] = "ExpActivityPanel";

        mUIPanelScripts["PAT_AwardTips"] = "UIRewardTips";
        mUIPanelScripts["PVA_VIPAffirm"] = "VipAffirmPanel";

        mUIPanelScripts["PCJ_ChangeJob"] = "ChangeJob";
        mUIPanelScripts["PCM_ChangeJobMessage"] = "ChangeJobConfirmMsg";
        mUIPanelScripts["PTi_Tips"] = "UIToolTipEx";
        mUIPanelScripts["POp_Option"] = "DungeonOptionPanel";

        mUIPanelScripts["PGB_GoldBag"] = "GoldenBag";

        mUIPanelScripts["PRe_Rename"] = "ChangeName";
        mUIPanelScripts["PNG_NewGuide"] = "NewGuidePanel";
        mUIPanelScripts["PPE_PetEffect"] = "UIPetAdvanceFXPanel";
        return 0;
    }

    /// <summary>
    /// Only membership is checked, so names listed twice behave like names listed once.
    /// </summary>
    int SetAutoRemoveWindows()//加入此列表的名字后，该物体释放资源
    {
        mAutoRemoveWindows.Add("PME_MultyExp");
        mAutoRemoveWindows.Add("PEP_EquipPolish");
        mAutoRemoveWindows.Add("PEC_EquipCompose");
        mAutoRemoveWindows.Add("PIC_ItemCompose");
        mAutoRemoveWindows.Add("PES_EquipStrengthen");
        mAutoRemoveWindows.Add("PEB_EquipBaptize");
        mAutoRemoveWindows.Add("PSB_SingleBaptize");
        mAutoRemoveWindows.Add("PEA_EquipAppraisal");
        mAutoRemoveWindows.Add("PEI_EquipInherit");
        mAutoRemoveWindows.Add("PES_EquipSplit");
        mAutoRemoveWindows.Add("PSI_Sell");
        mAutoRemoveWindows.Add("PGe_GemSelf");
        mAutoRemoveWindows.Add("PEQ_Equip");
        mAutoRemoveWindows.Add("PEQ_Equip");
        mAutoRemoveWindows.Add("PSi_Skill");
        mAutoRemoveWindows.Add("PTa_Task");
        mAutoRemoveWindows.Add("PEA_EquipAppraisal");
        mAutoRemoveWindows.Add("PEO_EquipOthers");
        mAutoRemoveWindows.Add("PEI_ElementInformation");
        mAutoRemoveWindows.Add("PGe_GemOthers2");
        mAutoRemoveWindows.Add("PEm_Element");
        mAutoRemoveWindows.Add("PAM_AwardMessage");
        mAutoRemoveWindows.Add("PAT_Activity");
        mAutoRemoveWindows.Add("PDT_Dailytasks");
        mAutoRemoveWindows.Add("PAl_Athletics");
        mAutoRemoveWindows.Add("PAE_AthleticsEnd");
        mAutoRemoveWindows.Add("PSM_AthleticsMessage");
        mAutoRemoveWindows.Add("PAN_Announcement");
        mAutoRemoveWindows.Add("PNF_NewFunction");
        mAutoRemoveWindows.Add("PBo_Box");
        mAutoRemoveWindows.Add("PAT_Activitydetails");
        mAutoRemoveWindows.Add("PBo_Boon");
        mAutoRemoveWindows.Add("PCl_Clock");
        mAutoRemoveWindows.Add("PDS_DungeonInformation");
        mAutoRemoveWindows.Add("PFT_FubenStatistics");
        mAutoRemoveWindows.Add("PCC_Calculate");
        mAutoRemoveWindows.Add("PCF_CalculateFail");
        mAutoRemoveWindows.Add("PSe_Sweep");
        mAutoRemoveWindows.Add("PNS_NPCShop");
        mAutoRemoveWindows.Add("PBu_Buy");
        mAutoRemoveWindows.Add("PNP_NPC");
        mAutoRemoveWindows.Add("PCn_Consignment");
        mAutoRemoveWindows.Add("PMl_Mall");
        mAutoRemoveWindows.Add("PHS_HorShop");
        mAutoRemoveWindows.Add("PMM_MysteriousMall");
        mAutoRemoveWindows.Add("PMa_Mail");
        mAutoRemoveWindows.Add("PBP_BorrowPet");
        mAutoRemoveWindows.Add("PMW_MagicWeapon");
        mAutoRemoveWindows.Add("PMS_MagicSelect");
        mAutoRemoveWindows.Add("PMU_MagicUpgrade");
        mAutoRemoveWindows.Add("PPT_PetTips");
        mAutoRemoveWindows.Add("PPe_Pet");
        mAutoRemoveWindows.Add("PSK_PetSkillKnow");
        mAutoRemoveWindows.Add("PSL_PetSkillLearn");
        mAutoRemoveWindows.Add("PSB_SkillBar1");
        mAutoRemoveWindows.Add("PPH_PetHouse");
        mAutoRemoveWindows.Add("PPR_PetRadar");
        mAutoRemoveWindows.Add("FM_FunctionMenu");
        mAutoRemoveWindows.Add("PAC_ActivationCode");
        mAutoRemoveWindows.Add("PIR_InviteRule");
        mAutoRemoveWindows.Add("PPH_PvpHead");
        mAutoRemoveWindows.Add("PGD_OpenDungeon");
        mAutoRemoveWindows.Add("PWD_WorldDungeon");
        mAutoRemoveWindows.Add("PAE_GrouppkCalculate");
        mAutoRemoveWindows.Add("PRD_RewardDetails");
        mAutoRemoveWindows.Add("PBD_BattleDungeon");
        mAutoRemoveWindows.Add("PFR_FirstRecharge");
        mAutoRemoveWindows.Add("PPA_PayAward");
        mAutoRemoveWindows.Add("PBa_branch");
        mAutoRemoveWindows.Add("PTT_Title");
        mAutoRemoveWindows.Add("PTM_TianMessage");
        mAutoRemoveWindows.Add("PXX_XiuXian");
        mAutoRemoveWindows.Add("PXE_XianExplain");

        mAutoRemoveWindows.Add("PSF_SendFlowers");
        mAutoRemoveWindows.Add("PSE_SpecialEffects");
        mAutoRemoveWindows.Add("PEQ_Equip");
        mAutoRemoveWindows.Add("PSI_Sell");
        mAutoRemoveWindows.Add("PCt_Congratulations");
        mAutoRemoveWindows.Add("PRA_RegisteredAccount");
        mAutoRemoveWindows.Add("PPB_PetBook");
        mAutoRemoveWindows.Add("PFo_Fortune");

        mAutoRemoveWindows.Add("PBL_BuildingLevelup");
        mAutoRemoveWindows.Add("PGR_GroupSkill");

        mAutoRemoveWindows.Add("PGR_Group");
        mAutoRemoveWindows.Add("PGM_GroupMeet");
        mAutoRemoveWindows.Add("PGH_GroupHarvest");
        mAutoRemoveWindows.Add("PGB_GroupBlessing");
        mAutoRemoveWindows.Add("PGL_GroupList");
        mAutoRemoveWindows.Add("PCG_CreatGroup");
        mAutoRemoveWindows.Add("PGB_GroupBidding");
        mAutoRemoveWindows.Add("PGD_GroupDonate");
        mAutoRemoveWindows.Add("PGP_GroupPosts");
        mAutoRemoveWindows.Add("PGS_GroupSetup");
        mAutoRemoveWindows.Add("PRS_ResearchSkill");

        mAutoRemoveWindows.Add("PPS_PetSkill");

        mAutoRemoveWindows.Add("PGC_GroupCalculate");
        mAutoRemoveWindows.Add("PLC_LastCharts");

        mAutoRemoveWindows.Add("PSJ_ShizhuangJJ");
        mAutoRemoveWindows.Add("PPB_PetBook");
        mAutoRemoveWindows.Add("PPI_PetInformation");
        mAutoRemoveWindows.Add("PDA_DailyActivity");
        mAutoRemoveWindows.Add("PPS_PlayState");

        mAutoRemoveWindows.Add("PCC_CangQiongCalculate");

        mAutoRemoveWindows.Add("PCh_charts");

        mAutoRemoveWindows.Add("PAw_Award");

        mAutoRemoveWindows.Add("PXY_XianYun");
        mAutoRemoveWindows.Add("PXN_XianyunNotice");
        mAutoRemoveWindows.Add("PCt_Capture");

        mAutoRemoveWindows.Add("PAs_NewServerActivity");
        mAutoRemoveWindows.Add("PAs_HolidayActivity");

        mAutoRemoveWindows.Add("PFR_Frinends");
        mAutoRemoveWindows.Add("PPL_PowerList");

        mAutoRemoveWindows.Add("PAG_AskGM");
        mAutoRemoveWindows.Add("PAs_Assistant");
        mAutoRemoveWindows.Add("PSS_ShilianSweep");
        mAutoRemoveWindows.Add("POF_OffLine");

        mAutoRemoveWindows.Add("PSL_ShiLian");
        mAutoRemoveWindows.Add("PAE_WorldbossCalculate");
        mAutoRemoveWindows.Add("PGP_GainPower");
        mAutoRemoveWindows.Add("PVP_Vip");


        mAutoRemoveWindows.Add("PGM_GroupMessage");
        mAutoRemoveWindows.Add("PMG_MaterialGuide2");
        mAutoRemoveWindows.Add("PGW_GroupWar");
        mAutoRemoveWindows.Add("PGD_GroupDungeon");
        mAutoRemoveWindows.Add("PRI_Resurrection");
        mAutoRemoveWindows.Add("PLU_LevelUP");
        mAutoRemoveWindows.Add("PTC_TargetComplete");
        mAutoRemoveWindows.Add("PRs_Resuscitate");

        mAutoRemoveWindows.Add("PFP_FBPrompt");
        mAutoRemoveWindows.Add("PH2_HelpPanel");
        mAutoRemoveWindows.Add("PFC_FashionChange");
        mAutoRemoveWindows.Add("PPP_PVPPrompt");

        mAutoRemoveWindows.Add("PAT_AwardTips");

        mAutoRemoveWindows.Add("PSt_Story");
        mAutoRemoveWindows.Add("PVC_VipCard");

        mAutoRemoveWindows.Add("PBC_BattleCalculate");
        return 0;    
    }

    /// <summary>
    /// These survive the auto-unload pass even when hidden, including the HUD windows shown by
    /// ShowMainWindow.
    /// </summary>
    int SetForbidAutoRemoveWindows()
    {
        mForbidAutoRemoveWindows.Add("PLS_LoadScene");
        mForbidAutoRemoveWindows.Add("PLd_Loading");
        mForbidAutoRemoveWindows.Add("PTo_Tooltips");
        mForbidAutoRemoveWindows.Add("MainWindow");
        mForbidAutoRemoveWindows.Add("PMM_MainMask");
        mForbidAutoRemoveWindows.Add("PMo_Money");
        mForbidAutoRemoveWindows.Add("PRa_Radar");
        mForbidAutoRemoveWindows.Add("PHD_HeadInfo");
        mForbidAutoRemoveWindows.Add("PHN_HeadName");
        mForbidAutoRemoveWindows.Add("PCB_Combathits");
        mForbidAutoRemoveWindows.Add("PPH_PlayerHead");
        mForbidAutoRemoveWindows.Add("PSB_SkillBar");
        mForbidAutoRemoveWindows.Add("PCh_Chat");
        return 0;
    }

    /// <summary>
    /// Checked in DownloadWindow before each new download request.
    /// </summary>
    void SetTriggerUnLoadResWindows()
    {
        mTriggerUnLoadResWindows.Add("PPa_Pack");
        mTriggerUnLoadResWindows.Add("PEQ_Equip");
        mTriggerUnLoadResWindows.Add("PC2_Chat");
        mTriggerUnLoadResWindows.Add("PCh_charts");
        mTriggerUnLoadResWindows.Add("PMW_MagicWeapon");
        mTriggerUnLoadResWindows.Add("PSi_Skill");
        mTriggerUnLoadResWindows.Add("PTa_Task");
        mTriggerUnLoadResWindows.Add("PPH_PetHouse");
        mTriggerUnLoadResWindows.Add("PCn_Consignment");
        mTriggerUnLoadResWindows.Add("PFR_Frinends");
        mTriggerUnLoadResWindows.Add("PAw_Award");
        mTriggerUnLoadResWindows.Add("PXX_XiuXian");
        mTriggerUnLoadResWindows.Add("PEP_EquipPolish");
    }

    /// <summary>
    /// ESC-closable windows in order of being brought forward, most recent last; OnESCCloseWindow
    /// pops from the end.
    /// </summary>
    List<string> mESCWindowNameList;
    List<string> mHasESCWindow;

    /// <summary>
    /// Both lists start empty. SortActionUIWindowZ and SiftESCWindowName track only names already
    /// in mHasESCWindow.
    /// </summary>
    int SetHasESCWindows()
    {
        mESCWindowNameList = new List<string>();
        mHasESCWindow = new List<string>();
        return 0;
    }

    /// <summary>
    /// Window names from settings of which at most one stays open through HideExclusiveWindow;
    /// mCurrentExcludeWindow is the last one shown.
    /// </summary>
    List<string> mExcludeWindowList = new List<string>();
    string mCurrentExcludeWindow = string.Empty;
    /// <summary>
    /// Appends each non-null entry's name. Calling Load again appends the names again, which the
    /// Contains lookups tolerate.
    /// </summary>
    int SetExcludeWindows()
    {
        if (xyjClient.Setting != null && xyjClient.Setting.ExcludeWindows != null)
        {
            for (int i = 0; i < xyjClient.Setting.ExcludeWindows.Count; ++i)
            {
                FenteDex.GameSetting.ExcludeWindow excludeWin = xyjClient.Setting.ExcludeWindows[i];
                if (excludeWin != null)
                {
                    mExcludeWindowList.Add(excludeWin.Name);
                }
            }
        }

        return 0;
    }

    Camera mCurrentCamera = null;
    UICamera mUICamera = null;

    /// <summary>
    /// Both fields are reset first, so a failed lookup leaves them null and GetCurrentTouch then
    /// returns null. The leading slash anchors the path at a scene root object.
    /// </summary>
    void InitUICamera()
    {
        mCurrentCamera = null;
        mUICamera = null;

        GameObject uiCameraObj = GameObject.Find("/" + UIRootName + "/Camera");

        if (null != uiCameraObj)
        {
            mUICamera = uiCameraObj.GetComponent<UICamera>();
        }

        if (mUICamera != null)
        {
            mCurrentCamera = mUICamera.cachedCamera;
        }
    }

    /// <summary>
    /// True as soon as a show was requested, even while the window is still downloading, and false
    /// once a hide was requested.
    /// </summary>
    public bool IsPanelVisible(string panelName)
    {
        for (int i = 0; i < mShowActionWindow.Count; ++i)
        {
            if (mShowActionWindow[i] == panelName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Strips any AudioListener and AudioSource from the UI camera; does nothing before Init has
    /// found the camera. Destroy takes effect at the end of the frame, so the components still
    /// exist until then.
    /// </summary>
    public void ResetUICamera()
    {
        if (uiCamera == null)
        {
            return;
        }

        AudioListener audioListener = uiCamera.GetComponent<AudioListener>();
        if (audioListener != null)
        {
            Destroy(audioListener);
        }
        AudioSource audioSource = uiCamera.GetComponent<AudioSource>();
        if (audioSource != null)
        {
            Destroy(audioSource);
        }
    }

    /// <summary>
    /// Null when the name is empty or not registered, which includes windows still downloading.
    /// </summary>
    public GameUIPanelBase GetWindow(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        StaticWindow sw = GetStaticWindow(name);
        if (sw == null)
        {
            return null;
        }

        return sw.PanelBase;
    }

    /// <summary>
    /// Also null when the panel is not of type T, since as does not throw.
    /// </summary>
    public T GetWindow<T>(string name) where T : class
    {
        GameUIPanelBase panel = GetWindow(name);

        if (panel == null)
        {
            return null;
        }

        return panel as T;
    }

    /// <summary>
    /// Looks for a child at the given path inside the named window; null if either is missing.
    /// </summary>
    public GameObject GetUINodeByName(string windowName, string nodeFullName)
    {
        GameUIPanelBase window = instance.GetWindow(windowName);
        if (window != null)
        {
            GameObject node = ObjectCommon.GetChild(window.gameObject, nodeFullName, false);
            if (node != null)
            {
                return node;
            }
        }

        return null;
    }

    /// <summary>
    /// Raycasts from the last NGUI touch position through the UI camera and returns the hit
    /// collider's object. Points outside the viewport are rejected first. The layer mask is the
    /// camera's culling mask intersected with the event receiver mask. The distance is
    /// rangeDistance when positive, otherwise the clip range; near 0.3 and far 1000 give 999.7.
    /// </summary>
    public GameObject GetCurrentTouch()
    {
        if (mCurrentCamera == null || mUICamera == null)
        {
            return null;
        }
        RaycastHit hit;
        hit = new RaycastHit();

        Vector3 pos = UICamera.lastTouchPosition;
        Vector3 pt = mCurrentCamera.ScreenToViewportPoint(pos);
        if (pt.x < 0f || pt.x > 1f || pt.y < 0f || pt.y > 1f)
        {
            return null;
        }
        Ray ray = mCurrentCamera.ScreenPointToRay(pos);
        int mask = mCurrentCamera.cullingMask & (int)mUICamera.eventReceiverMask;
        float dist = (mUICamera.rangeDistance > 0f) ? mUICamera.rangeDistance : mCurrentCamera.farClipPlane - mCurrentCamera.nearClipPlane;
        return Physics.Raycast(ray, out hit, dist, mask) ? hit.collider.gameObject : null;
    }

    /// <summary>
    /// Hides hideObj when a touch lands outside it. IsChildOf is true for hideObj itself, so
    /// touching hideObj or any descendant keeps it. Without any current touch nothing changes.
    /// </summary>
    public void HideDefocusGameObject(GameObject hideObj)
    {
        if (hideObj == null)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            GameObject touch = GetCurrentTouch();
            if (touch == null)
            {
                hideObj.SetActive(false);
            }
            else
            {
                if (touch.transform.IsChildOf(hideObj.transform))
                {
                }
                else
                {
                    hideObj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Iterates over a copy because ShowWindow(false) removes names from mShowActionWindow. The
    /// listed windows stay open. Visibility is rechecked because hiding one window can hide
    /// another, such as the mask when its last spring window closes.
    /// </summary>
    public void HideAllActivePanel()
    {
        string[] panelNames = mShowActionWindow.ToArray();

        for (int i = 0; i < panelNames.Length; ++i)
        {
            if ("PBB_BulletinBoard" == panelNames[i] || "PGI_GMInformation" == panelNames[i] || "PES_EquipSuggestion" == panelNames[i] || "PLP_LowPower" == panelNames[i]
                || "PCF_CalculateFail" == panelNames[i] || "PCC_Calculate" == panelNames[i] || "PLS_LoadScene" == panelNames[i] || "PGS_GuajiSetting" == panelNames[i] || "PCR_CombatPrompt" == panelNames[i]
                || "PSt_Story" == panelNames[i] || "PAE_AthleticsEnd" == panelNames[i] || "PBC_BattleCalculate" == panelNames[i] || "PAF_Affirm" == panelNames[i])
            {
                continue;
            }

            if (IsPanelVisible(panelNames[i]))
            {
                ShowWindow(panelNames[i], false);
            }
        }
    }

    /// <summary>
    /// When myPanel is PBB_BulletinBoard every iteration is skipped and nothing is hidden. Any
    /// other value hides every visible window, with no exceptions.
    /// </summary>
    public void HideDungeonActivePanel(string myPanel)
    {
        string[] panelNames = mShowActionWindow.ToArray();

        for (int i = 0; i < panelNames.Length; ++i)
        {
            if ("PBB_BulletinBoard" == myPanel)
            {
                continue;
            }

            if (IsPanelVisible(panelNames[i]))
            {
                ShowWindow(panelNames[i], false);
            }
        }
    }

    /// <summary>
    /// Same touch rule as HideDefocusGameObject, but hides through ShowWindow so the visible list
    /// and close effects are updated; an unregistered name does nothing.
    /// </summary>
    public void HideDefocusPanel(string name)
    {
        GameUIPanelBase panel = GetWindow(name);
        if (panel == null)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            GameObject touch = GetCurrentTouch();
            if (touch == null)
            {
                ShowWindow(name, false);
            }
            else
            {
                if (touch.transform.IsChildOf(panel.gameObject.transform))
                {
                }
                else
                {
                    ShowWindow(name, false);
                }
            }
        }
    }

    /// <summary>
    /// Adds a download to the loading screen's asset list. Skipped when there is no asset, no
    /// scene, the scene is already loaded, or the window is already registered. ShowWindow returns
    /// null when it showed or hid a window without a download request.
    /// </summary>
    protected void Add2UILoadScene(UILoadSceneEx uiLoadScene, string name, AssetCollectDepEx assetDep)
    {
        if (uiLoadScene == null || assetDep == null)
        {
            return;
        }

        if (FenteDex.SceneManager.Instance.mScene == null)
        {
            return;
        }

        if (FenteDex.SceneManager.Instance.mSceneLoaded)
        {
            return;
        }

        GameUIPanelBase gameUI = GetWindow(name);
        if (gameUI != null)
        {
            return;
        }

        uiLoadScene.loadingAsset.AddAsset(assetDep);
    }

    /// <summary>
    /// Which HUD set is shown depends on whether the resource manager has a MainWindow panel. Each
    /// ShowWindow result is passed on, so windows still downloading join the loading screen while a
    /// scene loads.
    /// </summary>
    public void ShowMainWindow(bool bShow)
    {
        UILoadSceneEx uiLoadScene = Singleton<GameStateManager>.GetInstance().GetLoadingSceneEx();

        if (UIResourceManager.instance.ExistPanel("MainWindow"))
        {
            Add2UILoadScene(uiLoadScene, "MainWindow", ShowWindow("MainWindow", bShow));
            Add2UILoadScene(uiLoadScene, "PHD_HeadInfo", ShowWindow("PHD_HeadInfo", bShow));
            Add2UILoadScene(uiLoadScene, "PHN_HeadName", ShowWindow("PHN_HeadName", bShow)); 
            Add2UILoadScene(uiLoadScene, "PRa_Radar", ShowWindow("PRa_Radar", bShow)); 
            Add2UILoadScene(uiLoadScene, "PPH_PlayerHead", ShowWindow("PPH_PlayerHead", bShow));
            Add2UILoadScene(uiLoadScene, "PSB_SkillBar", ShowWindow("PSB_SkillBar", bShow));
            Add2UILoadScene(uiLoadScene, "PSB_SkillBar", ShowWindow("PCh_Chat", bShow));
            return;
        }

        Add2UILoadScene(uiLoadScene, "PRa_Radar", ShowWindow("PRa_Radar", bShow));
        Add2UILoadScene(uiLoadScene, "PPH_PlayerHead", ShowWindow("PPH_PlayerHead", bShow));
        Add2UILoadScene(uiLoadScene, "PSB_SkillBar", ShowWindow("PSB_SkillBar", bShow));
        Add2UILoadScene(uiLoadScene, "PEXP_EXP", ShowWindow("PEXP_EXP", bShow));
        Add2UILoadScene(uiLoadScene, "PHN_HeadName", ShowWindow("PHN_HeadName", bShow));
        Add2UILoadScene(uiLoadScene, "PHD_HeadInfo", ShowWindow("PHD_HeadInfo", bShow));
        Add2UILoadScene(uiLoadScene, "PHP_HudPromopt", ShowWindow("PHP_HudPromopt", bShow));
        Add2UILoadScene(uiLoadScene, "PRo_Rocker", ShowWindow("PRo_Rocker", bShow));
        Add2UILoadScene(uiLoadScene, "PCh_Chat", ShowWindow("PCh_Chat", bShow));
        Add2UILoadScene(uiLoadScene, "PQT_QuestTracking", ShowWindow("PQT_QuestTracking", bShow));
    }

    public void HideLeaveWindow()
    {
        if (IsPanelVisible("PCF_CalculateFail"))
        {
            ShowWindow("PCF_CalculateFail", false);
        }
    }

    public void PreDownloadWindow1()
    {
        StartCoroutine(DoPreDownloadWindow1());
    }

    /// <summary>
    /// Each yield of 1 waits one frame, so the three windows are requested in separate frames. They
    /// are requested hidden, so DownloadWindow does not mark them visible and InstantiateWindow
    /// deactivates them when built, unless the prefab carries the preload tag.
    /// </summary>
    public IEnumerator DoPreDownloadWindow1()
    {
        yield return 1;

        if (GetWindow("PAF_Affirm") == null)
        {
            ShowWindow("PAF_Affirm", false);
        }

        yield return 1;

        if (GetWindow("PLd_Loading") == null)
        {
            ShowWindow("PLd_Loading", false);
        }

        yield return 1;

        if (GetWindow("PBB_BulletinBoard") == null)
        {
            ShowWindow("PBB_BulletinBoard", false);
        }
    }

    public void PreDownloadWindow2()
    {
        StartCoroutine(DoPreDownloadWindow2());
    }

    /// <summary>
    /// These two are requested visible and hidden later by HidePreDownLoadWindow;
    /// ShowMainWindow(false) requests the HUD set hidden.
    /// </summary>
    public IEnumerator DoPreDownloadWindow2()
    {
        yield return 1;

        if (GetWindow("PTo_Tooltips") == null)
        {
            ShowWindow("PTo_Tooltips", true);
        }

        yield return 1;

        if (GetWindow("PEM_EquipMessage") == null)
        {
            ShowWindow("PEM_EquipMessage", true);
        }

        yield return 1;

        ShowMainWindow(false);

        yield return 1;
    }

    /// <summary>
    /// Requests four fonts and discards the results, prepares the default icon, then requests the
    /// combat hits window hidden.
    /// </summary>
    public void PreDownloadWindow3()
    {
        UIResourceManager.instance.GetResource<UIFont>("Battle_36");
        UIResourceManager.instance.GetResource<UIFont>("Battle_46");
        UIResourceManager.instance.GetResource<UIFont>("ZW_1");
        UIResourceManager.instance.GetResource<UIFont>("ZW_2");

        UIIconBase.InitDefaultIcon();

        instance.ShowWindow("PCB_Combathits", false);
    }

    public void HidePreDownLoadWindow()
    {
        ShowWindow("PTo_Tooltips", false);
        ShowWindow("PEM_EquipMessage", false);
    }

    /// <summary>
    /// Counts down so entries removed by RemoveWindow do not shift the indexes still to visit.
    /// Permanent windows stay registered, and each removal adds to the unload counter.
    /// </summary>
    public void RemoveAllWindow()
    {
        if (mUIStaticWindows == null)
        {
            return;
        }

        int count = mUIStaticWindows.Count;
        for (int i = count - 1; i > -1; --i)
        {
            StaticWindow sw = mUIStaticWindows[i];
            if (sw == null)
            {
                continue;
            }
            RemoveWindow(sw.PanelName);
        }
    }

    /// <summary>
    /// Tears a window down in a fixed order: drop it from the visible list, release downloaded
    /// resources, close it if active, call OnRemove, unregister it, then destroy the component and
    /// its object. Permanent and unregistered names are ignored. With unLoadResource each call adds
    /// 15 to UIResourceManager.mNeedUnloadResouce.
    /// </summary>
    public void RemoveWindow(string name, bool unLoadResource = true)
    {
        if (mExistedWindow.Contains(name))
        {
            return;
        }

        GameUIPanelBase panel = GetWindow(name);
        if (panel == null)
        {
            return;
        }

        if (mShowActionWindow.Contains(name))
        {
            mShowActionWindow.Remove(name);
        }

        GameObject obj = panel.gameObject;

        if (panel.downloadWindow)
        {
            panel.OnResRelease();
        }

        if (panel.gameObject.activeSelf)
        {
            panel.OnClose();
        }

        panel.OnRemove();
        RemoveStaticWin(name);
        UnityEngine.Object.Destroy(panel);
        UnityEngine.Object.Destroy(obj);

        if (unLoadResource)
        {
            UIResourceManager.mNeedUnloadResouce += 15;
        }
    }

    /// <summary>
    /// Main entry point: applies exclusivity only when showing, stores non-null args for the window
    /// to read, then defers to the callback overload. Calls with two arguments bind here, and a
    /// List&lt;string&gt; third argument goes to args.
    /// </summary>
    public AssetCollectDepEx ShowWindow(string name, bool active = true, object args = null, AssetCollectDepEx.AssetCollectDepComplete fun = null)
    {
        HideExclusiveWindow(name, active);

        if (args != null)
        {
            AddShowArgs(name, args);
        }

        return ShowWindow(name, active, fun);
    }

    /// <summary>
    /// Stores args for PopShowArgs rather than GetShowArgs. The typed null local binds the call to
    /// the callback overload, so exclusivity is applied only once, here.
    /// </summary>
    public void ShowWindow2(string name, params object[] args)
    {
        HideExclusiveWindow(name, true);
        mUIShowArgs2[name] = args;
        AssetCollectDepEx.AssetCollectDepComplete fun = null;
        ShowWindow(name, true, fun);
    }

    /// <summary>
    /// Consumes the arguments: a second call for the same name returns null.
    /// </summary>
    public object[] PopShowArgs(string name)
    {
        if (!mUIShowArgs2.ContainsKey(name))
            return null;

        object[] result = mUIShowArgs2[name] as object[];
        mUIShowArgs2.Remove(name);
        return result;
    }

    /// <summary>
    /// Hides a registered window. For one still downloading it only drops the name from the visible
    /// list, so InstantiateWindow leaves it inactive. Unlike ShowWindow(name, false) it never
    /// starts a download.
    /// </summary>
    public void CloseWindow(string name)
    {
        GameUIPanelBase panel = GetWindow(name);

        if (panel != null && panel.gameObject != null)
        {
            ShowWindowPanel(panel, false);
        }
        else
        {
            if (mShowActionWindow.Contains(name))
            {
                mShowActionWindow.Remove(name);
            }
        }
    }

    /// <summary>
    /// Registered windows are shown or hidden in place. Any other name goes to DownloadWindow, even
    /// for a hide, which then downloads it hidden. An exception drops the name from the visible
    /// list, is logged as a warning, and null is returned.
    /// </summary>
    public AssetCollectDepEx ShowWindow(string name, bool active, AssetCollectDepEx.AssetCollectDepComplete fun)
    {
        try
        {
            GameUIPanelBase panel = GetWindow(name);
            if (panel != null && panel.gameObject != null)
            {
                return ShowWindowPanel(panel, active, fun);
            }

            return DownloadWindow(name, active, fun);
        }
        catch (Exception e)
        {
            if (mShowActionWindow.Contains(name))
            {
                mShowActionWindow.Remove(name);
            }
            Debug.LogWarning("ShowWindow Exception: " + e.ToString());
        }

        return null;
    }

    /// <summary>
    /// Updates the visible list by GameObject name first, so OnSpringMaskWindow and
    /// SortActionUIWindowZ see the new state. Showing a panel whose resources exist activates it,
    /// plays the show tween, updates the mask, brings it forward and calls fun with null. A panel
    /// without resources is downloaded again and that request is returned. Hiding plays the close
    /// tween and updates the mask; the panel is not deactivated here.
    /// </summary>
    private AssetCollectDepEx ShowWindowPanel(GameUIPanelBase panel, bool active, AssetCollectDepEx.AssetCollectDepComplete fun = null)
    {
        AssetCollectDepEx result = null;

        try
        {
            if (panel == null || panel.gameObject == null)
            {
                return null;
            }

            if (active)
            {
                if (!mShowActionWindow.Contains(panel.gameObject.name))
                {
                    mShowActionWindow.Add(panel.gameObject.name);
                }
            }
            else
            {
                if (mShowActionWindow.Contains(panel.gameObject.name))
                {
                    mShowActionWindow.Remove(panel.gameObject.name);
                }
            }

            if (active)
            {
                if (panel.mResExist)
                {
                    if (!panel.gameObject.activeInHierarchy)
                    {
                        panel.gameObject.SetActive(true);
                    }
                    panel.OnTweenWindowShowEffect();
                    if (mSpringMaskList.Contains(panel.name)) //判断增益窗口
                    {
                        OnSpringMaskWindow(panel.name, true);
                    }
                    SortActionUIWindowZ(panel.gameObject);
                    if (fun != null)
                    {
                        fun(null);
                    }
                }
                else
                {
                    result = UIResourceManager.instance.DownLoadWindow(panel.name, fun, true);
                }
            }
            else
            {
                panel.OnTweenWindowCloseEffect();
                if (mSpringMaskList.Contains(panel.name))
                {
                    OnSpringMaskWindow(panel.name, false);
                }

                return null;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("GameUIManager Exception: " + e.ToString());
        }

        return result;
    }

    /// <summary>
    /// Toggles the window named by the first event parameter. A registered panel flips according to
    /// activeSelf. An unregistered name already in the visible list goes to DownloadWindow as
    /// hidden, which drops it from that list and starts no second request while it is still
    /// loading; otherwise exclusivity is applied and it is downloaded visible.
    /// </summary>
    void OnShowWindow(ClientEvent eve)
    {
        string winName = string.Empty;
        eve.GetParameterString(ref winName, 0);
        GameUIPanelBase panel = GetWindow(winName);
        if (panel != null && panel.gameObject != null)
        {
            bool active = !panel.gameObject.activeSelf;
            HideExclusiveWindow(winName, active);
            ShowWindowPanel(panel, active);
        }
        else
        {
            if (mShowActionWindow.Contains(winName))
            {
                DownloadWindow(winName, false, null);
            }
            else
            {
                HideExclusiveWindow(winName, true);
                DownloadWindow(winName, true, null);
            }
        }
    }

    /// <summary>
    /// Only showing a name from the exclusive list acts. With A current and visible, showing B
    /// hides A and makes B current; showing A again hides B. Showing the current window again, or
    /// any hide, changes nothing, and hiding does not clear mCurrentExcludeWindow.
    /// </summary>
    private void HideExclusiveWindow(string name, bool active)
    {
        if (active && mCurrentExcludeWindow != name && mExcludeWindowList.Contains(name))
        {
            if (!string.IsNullOrEmpty(mCurrentExcludeWindow) && IsPanelVisible(mCurrentExcludeWindow))
            {
                ShowWindow(mCurrentExcludeWindow, false);
            }
            mCurrentExcludeWindow = name;
        }
    }

    /// <summary>
    /// Passes the widget name from the first parameter to ImpulsePanelManager.
    /// </summary>
    void OnImpulsePanleAction(ClientEvent eve)
    {
        string widgetName = string.Empty;
        eve.GetParameterString(ref widgetName, 0);
        FenteDex.Singleton<ImpulsePanelManager>.GetInstance().ImpulsePanelAction(widgetName);
    }

    /// <summary>
    /// The first parameter is the window name and any further ones become a List&lt;string&gt;
    /// passed as show args. With one parameter and an empty name nothing happens; with two or more
    /// the window is shown even if the name read was empty.
    /// </summary>
    void OnUIOpen(ClientEvent eve)
    {
        string winName = string.Empty;
        int tmpCnt = eve.GetParametersCout();
        if (tmpCnt >= 1)
        {
            eve.GetParameterString(ref winName, 0);
        }

        if (tmpCnt >= 2)
        {
            List<string> args = new List<string>();
            for (int i = 1; i < tmpCnt; ++i)
            {
                string arg = string.Empty;
                eve.GetParameterString(ref arg, i);
                args.Add(arg);
            }

            ShowWindow(winName, true, args);
        }
        else if (winName != string.Empty)
        {
            ShowWindow(winName, true);
        }
    }

    /// <summary>
    /// Mirror of OnUIOpen for hiding. Extra parameters are still stored as args, overwriting the
    /// window's earlier ones.
    /// </summary>
    void OnUIClose(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }

        string winName = string.Empty;
        int tmpCnt = eve.GetParametersCout();
        if (tmpCnt >= 1)
        {
            eve.GetParameterString(ref winName, 0);
        }

        if (tmpCnt >= 2)
        {
            List<string> args = new List<string>();
            for (int i = 1; i < tmpCnt; ++i)
            {
                string arg = string.Empty;
                eve.GetParameterString(ref arg, i);
                args.Add(arg);
            }

            ShowWindow(winName, false, args);
        }
        else if (winName != string.Empty)
        {
            ShowWindow(winName, false);
        }
    }

    /// <summary>
    /// Reads the mission event type from the second parameter; the first is not read here.
    /// int.MaxValue marks a value that was not read, so if it still holds that value nothing is
    /// shown.
    /// </summary>
    void OnUITargetCompleteOpen(ClientEvent eve)
    {
        if (eve.GetParametersCout() >= 2)
        {
            int type = int.MaxValue;
            eve.GetParameterInt32(ref type, 1);
            if (type != int.MaxValue)
            {
                FenteDex.Singleton<UIGoalsDoneManager>.GetInstance().ShowGoalsDonePanel((TMissionEventType)type);
            }
        }
    }

    /// <summary>
    /// Looks up the activity sheet named by the first parameter, stores the matching activity as a
    /// multi-activity in ActivityInfoManager, shows the details window if not visible, and always
    /// hides PEQ_Equip. A missing sheet or sheet ID stops before anything changes.
    /// </summary>
    void OnOpenMultiActivityWin(ClientEvent eve)
    {
        if (eve.GetParametersCout() >= 1)
        {
            string targetSheetID = string.Empty;
            eve.GetParameterString(ref targetSheetID, 0);

            T3Sheets.ActivitySheet multiActivity = Singleton<SheetManager>.GetInstance().GetActivitySheet(targetSheetID);
            if (multiActivity == null || multiActivity.sheetID == null)
            {
                return;
            }

            DbActivity showActivity = Singleton<ActivityManager>.GetInstance().GetActivityBySheetId(multiActivity.sheetID.ID);

            Singleton<ActivityInfoManager>.GetInstance().SetNewActivityType(Common.EActivityType.Multi);
            Singleton<ActivityInfoManager>.GetInstance().SetShowDbActivity(showActivity);

            if (!instance.IsPanelVisible("PAT_Activitydetails"))
            {
                instance.ShowWindow("PAT_Activitydetails", true);
            }
            ShowWindow("PEQ_Equip", false);
        }
    }

    /// <summary>
    /// Builds Data/GUI/&lt;name&gt;.asset; PAF_Affirm gives Data/GUI/PAF_Affirm.asset.
    /// </summary>
    private string GetAssetPath(string name)
    {
        string path = string.Format("{0}{1}{2}{3}{4}{5}", "Data".ToString(), "/".ToString(), UIScriptName.ToString(), "/".ToString(), name.ToString(), ".asset".ToString());
        return path;
    }

    /// <summary>
    /// Records the wanted state first, even while a download is already running, so the latest
    /// request decides what InstantiateWindow does. Example: showing X starts a download; hiding X
    /// before it arrives removes X from the visible list and returns null; when X is built it is
    /// deactivated and closed. The mUILoading entry blocks duplicate requests until
    /// InstantiateWindow removes it.
    /// </summary>
    AssetCollectDepEx DownloadWindow(string name, bool active, AssetCollectDepEx.AssetCollectDepComplete fun)
    {
        if (mShowActionWindow.Contains(name))
        {
            if (!active)
            {
                mShowActionWindow.Remove(name);
            }
        }
        else
        {
            if (active)
            {
                mShowActionWindow.Add(name);
            }
        }

        if (mUILoading.Contains(name))
        {
            return null;
        }

        mUILoading.Add(name);

        if (mTriggerUnLoadResWindows.Contains(name))
        {
            UIResourceManager.instance.TryUnloadUIResouceAndGC(false);
        }     

        return UIResourceManager.instance.DownLoadWindow(name, fun, false);
    }

    /// <summary>
    /// Requests a download with no callback and without touching the visible or loading lists.
    /// </summary>
    void InstantiateUICommon(string name)
    {
        UIResourceManager.instance.DownLoadWindow(name, null, false);
    }

    /// <summary>
    /// Sets mResExist, so later ShowWindowPanel calls activate the panel instead of downloading it
    /// again.
    /// </summary>
    public void RefurbishWindow(string name)
    {
        GameUIPanelBase panel = GetWindow(name);
        if (panel == null)
        {
            return;
        }

        panel.gameObject.SetActive(true);
        panel.OnTweenWindowShowEffect();
        if (mSpringMaskList.Contains(panel.name))
        {
            OnSpringMaskWindow(panel.name, true);
        }

        panel.mResExist = true;
        SortActionUIWindowZ(panel.gameObject);
    }

    /// <summary>
    /// Builds a downloaded window. Every early exit removes the name from mUILoading so a later
    /// request can download again. An already registered name is left alone with a warning.
    /// </summary>
    public void InstantiateWindow(AssetEx asset, string windowName)
    {
        GameUIPanelBase panel = GetWindow(windowName);
        if (panel != null)
        {
            if (mUILoading.Contains(windowName))
            {
                mUILoading.Remove(windowName);
            }

            Debug.LogWarning(windowName + " exist !!!");
            return;
        }

        if (asset == null || !String.IsNullOrEmpty(asset.error))
        {
            if (mUILoading.Contains(windowName))
            {
                mUILoading.Remove(windowName);
            }

            return;
        }

        GameObject temp = null;
        // In debug builds, errors logged during instantiation go to HandleLog and open a message
        // box; the callback is unregistered right after.
        if (Debug.isDebugBuild)
        {
            Application.RegisterLogCallback(HandleLog);
            temp = asset.Instantiate() as GameObject;
            Application.RegisterLogCallback(null);
        }
        else
        {
            temp = asset.Instantiate() as GameObject;
        }

        if (temp == null)
        {
            if (mUILoading.Contains(windowName))
            {
                mUILoading.Remove(windowName);
            }

            return;
        }

        temp.SetActive(true);

        // Setting transform.parent keeps the world position, so the prefab's local position, scale
        // (held in angle) and rotation are saved and reapplied relative to the UI root.
        Transform trans = temp.transform;
        Vector3 pos = trans.localPosition;
        Vector3 angle = trans.localScale;
        Quaternion rot = trans.localRotation;

        trans.parent = uiRoot.transform;
        trans.localPosition = pos;
        trans.localScale = angle;
        trans.localRotation = rot;

        panel = null;

        // Only names in the script map get a panel; other objects are parented but never
        // registered, so GetWindow keeps returning null for them. Every lookup here uses the
        // instantiated object's name, which must equal the window name.
        if (mUIPanelScripts.ContainsKey(temp.name))
        {
            string scriptsName = mUIPanelScripts[temp.name];
            panel = temp.AddComponent(scriptsName) as GameUIPanelBase;
            Singleton<FenteDex.GameUILayerManager>.Instance.SetUILayer(panel.gameObject);
            SetStaticWindow(temp.name, panel);
            SortActionUIWindowZ(panel.gameObject);
            if (panel != null)
            {
                panel.InitGameUIPanelBase();
            }

            // Each anchor is moved to local x = 2000 and bound to the UI camera.
            UIAnchor[] params_anim = temp.GetComponentsInChildren<UIAnchor>();
            for (int i = 0; i < params_anim.Length; ++i)
            {
                params_anim[i].transform.localPosition = new Vector3(2000f, 0f, 0f);
                params_anim[i].uiCamera = uiCamera.GetComponent<Camera>();
            }
        }

        // A window still in the visible list plays its show effect; any other is deactivated and
        // closed unless its prefab is tagged PkgGuiPreloadTag.
        if (mShowActionWindow.Contains(temp.name))
        {
            GameUIPanelBase panelBase = GetWindow(temp.name);
            if (panelBase != null)
            {
                panelBase.OnTweenWindowShowEffect();
            }
            if (mSpringMaskList.Contains(temp.name))
            {
                OnSpringMaskWindow(temp.name, true);
            }
        }
        else
        {
            if (temp.tag != PkgSetting.PkgGuiPreloadTag)
            {
                temp.SetActive(false);
                if (panel != null)
                {
                    panel.OnClose();
                }
            }
        }

        if (mUILoading.Contains(temp.name))
        {
            mUILoading.Remove(temp.name);
        }

        // Notifies SceneUiManager with the window name and false for every window that got a
        // panel, shown or hidden.
        if (panel != null && panel.gameObject != null)
        {
            Singleton<FenteDex.SceneUiManager>.Instance.CallBackHideAllHud(panel.gameObject.name, false);
        }
    }

    /// <summary>
    /// 给窗口加 top3特效，特效位置需要调整时，请在预设里改特效的位置
    /// </summary>
    public void AttachStaticFxOnWindow(string fxName,string name, bool active)
    {
        GameUIPanelBase panel = GetWindow(name);
        if (panel != null && panel.gameObject != null)
        {
            // The effect spawns offset by -0.5 in y and -1 in z from the panel's world position,
            // becomes the panel's child and plays at once.
            ParticleInstance a = Singleton<FxManager>.GetInstance().InstantFx(fxName, panel.gameObject.transform.position - new Vector3(0.0f, 0.5f, 1.0f), 15f);
            a.Parent(panel.gameObject.transform);
            a.Play();
        }
    }

    /// <summary>
    /// objPath is split at its first slash: the part before names the window, the rest is a child
    /// path inside it, so PMa_Mail/Window/Btn gives window PMa_Mail and child Window/Btn. Without a
    /// slash the whole string names the window and is also searched for as a child. A missing or
    /// inactive child falls back to the window's Window child; if that is missing too, no effect is
    /// made.
    /// </summary>
    public void AttachStaticFxOnWindow(string fxName, string objPath)
    {
        GameUIPanelBase currentWindow = null;

        System.Text.StringBuilder resultStr = new System.Text.StringBuilder(objPath);
        System.Text.StringBuilder currentStr = new System.Text.StringBuilder();
        bool isChild = false;
        // After the first slash isChild stays true, so later slashes are appended to the child
        // path.
        for (int n = 0; n < objPath.Length; ++n)
        {
            if (resultStr[n] == '/' && !isChild)
            {
                isChild = true;
                currentWindow = GetWindow(currentStr.ToString());
                currentStr.Length = 0;
            }
            else
            {
                currentStr.Append(resultStr[n]);
            }
        }
        if (!isChild)
        {
            currentWindow = GetWindow(objPath);
        }

        if (currentWindow != null && currentWindow.gameObject != null)
        {
            GameObject go = ObjectCommon.GetChild(currentWindow.gameObject, currentStr.ToString(), false);
            if (go == null || !go.activeSelf)
            {
                GameObject go1 = ObjectCommon.GetChild(currentWindow.gameObject, "Window", false);
                if (go1 != null)
                {
                    go = go1;
                }
                else
                {
                    return;
                }
            }

            Vector3 pos = go.transform.position;

            ParticleInstance fx = Singleton<FxManager>.GetInstance().InstantFx(fxName, pos, 15f);
            fx.Parent(go.transform);
            fx.Play();
        }

        return;
    }

    /// <summary>
    /// Does nothing while the scene-loading window is visible or the effect name is unknown. Only
    /// effects flagged mForceUseUIObj that have a UI object are shown, by passing the effect name
    /// as show args to the special-effects window.
    /// </summary>
    public void PlaySpecialFx(string fxName)
    {
        if (instance.IsPanelVisible("PLS_LoadScene"))
            return;

        FenteDex.UIEffectInfo effectInfo = Singleton<FenteDex.GameUIEffectsManager>.GetInstance().GetUIEffectInfo1(fxName);
        if (effectInfo == null) return;

        if (Convert.ToBoolean(effectInfo.mForceUseUIObj) && effectInfo.mUIObj != null)
        {
            List<string> args = new List<string>();
            args.Add(effectInfo.mName);
            instance.ShowWindow("PSE_SpecialEffects", true, args);
        }
    }

    // A link of a rich label raises the client event of its number, with the link's parameters.
    void OnRichEventClick(int eventID, List<string> param)
    {
        ClientEvent ce = FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddEvent((GameEventID)eventID);
        foreach (string p in param)
            ce.AddParameter(p);
    }

    /// <summary>
    /// Parameters are player ID, name and, only when exactly three are given, VIP level; otherwise
    /// the level is 65535, the text of ushort.MaxValue. The menu opens only for a numeric ID that
    /// is not the local player's; then both chat windows are closed and a GEFreshChatTitle event
    /// carries the name. Fewer than two parameters logs a warning.
    /// </summary>
    void OnShowChatMenu(ClientEvent ce)
    {
        if (ce.GetParametersCout() >= 2)
        {
            string playerid = string.Empty;
            string player_name = string.Empty;
            string vip_level;
            ce.GetParameterString(ref playerid, 0);
            ce.GetParameterString(ref player_name, 1);
            vip_level = ushort.MaxValue.ToString();
            if (ce.GetParametersCout() == 3)
            {
                ce.GetParameter<string>(ref vip_level, 2);
            }
            List<string> args = new List<string>();
            args.Add(playerid);
            args.Add(player_name);
            args.Add(vip_level);

            ulong palyerID = 0;
            bool isid = ulong.TryParse(playerid, out palyerID);
            if (isid && !Singleton<FenteDex.FriendManager>.GetInstance().IsMySelf(palyerID))
            {
                instance.ShowWindow("FM_FunctionMenu", true, args);
                //兼容IPad中点头像，消息界面没关闭
                if (instance.IsPanelVisible("PC2_Chat"))
                    instance.ShowWindow("PC2_Chat", false);

                if (instance.IsPanelVisible("PFC_Chat"))
                    instance.ShowWindow("PFC_Chat", false);

                Singleton<FenteDex.PlayerMenuManager>.GetInstance().ChatTiTle = player_name;                
                ClientEvent chat = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFreshChatTitle);
                if (chat != null)
                {
                    chat.SetID(GameEventID.GEFreshChatTitle);
                    chat.AddParameter(player_name);
                }
            }
        }
        else
        {
            Debug.LogWarning("Parameters Cout error");
        }
    }

    /// <summary>
    /// Moves a name to the end of the ESC list, adding it if absent; names not in mHasESCWindow are
    /// ignored.
    /// </summary>
    void SiftESCWindowName(string name)
    {
        if (mHasESCWindow.Contains(name))
        {
            if (mESCWindowNameList.Contains(name))
            {
                mESCWindowNameList.Remove(name);
                mESCWindowNameList.Add(name);
            }
            else
            {
                mESCWindowNameList.Add(name);
            }
        }
    }

    /// <summary>
    /// Moves a visible, ESC-closable window to the end of both mShowActionWindow and the ESC list;
    /// no depth or z value changes here. Unregistered objects are ignored.
    /// </summary>
    void SortActionUIWindowZ(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        GameUIPanelBase panel = GetWindow(go.name);
        if (panel == null)
        {
            return;
        }


        if (mShowActionWindow.Contains(go.name) && mHasESCWindow.Contains(go.name))
        {
            mShowActionWindow.Remove(go.name);
            mShowActionWindow.Add(go.name);
            SiftESCWindowName(go.name);
        }
    }

    /// <summary>
    /// GetMouseButtonDown is true only in the frame of the press, so this acts only when called
    /// during that frame. The found panel's object name must be a registered window name for
    /// anything to change.
    /// </summary>
    public void SelectUIWindow()
    {
        if (Input.GetMouseButtonDown(0))
        {
            UIPanel selWindow = NGUITools.FindInParents<UIPanel>(UICamera.hoveredObject);
            if (selWindow != null)
            {
                SortActionUIWindowZ(selWindow.gameObject);
            }
        }
    }

    /// <summary>
    /// Most recently brought-forward ESC window, or the empty string when none.
    /// </summary>
    public string GetESCWindowName()
    {
        int cnt = mESCWindowNameList.Count;
        if (cnt > 0)
        {
            return mESCWindowNameList[cnt - 1];
        }

        return string.Empty;
    }

    /// <summary>
    /// Hides the last ESC window and pops it from the list, whether or not the hide changed
    /// anything.
    /// </summary>
    void OnESCCloseWindow(ClientEvent eve)
    {
        int cnt = mESCWindowNameList.Count;
        if (cnt > 0)
        {
            ShowWindow(mESCWindowNameList[cnt - 1], false);
            mESCWindowNameList.RemoveAt(cnt - 1);
        }
    }

    /// <summary>
    ///  查询decedeWin窗口是否显示，如果不显示则显示hideWin窗口
    /// </summary>
    public void AutoHideWindow(string decideWin, string hideWin)
    {
        if (!IsPanelVisible(decideWin))
        {
            // OnShowWindow handles this event and toggles hideWin, so a hideWin that is already
            // open is closed.
            ClientEvent showEvent = FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEShowWindow);
            if (showEvent != null)
            {
                showEvent.SetID(GameEventID.GEShowWindow);
                showEvent.AddParameter(hideWin);
            }
        }

    }

    /// <summary>
    /// 增益显示时，把最外层的面板设置成比遮罩大
    /// </summary>
    public static void SetUILayer(string name, UILayerLevel lvl)
    {
        // FindChild looks only under uiRoot, so name must be a child path relative to it; a
        // missing root or child does nothing.
        GameObject uiRootObj = instance.uiRoot;
        if (uiRootObj == null)
        {
            return;
        }
        Transform trans = uiRootObj.transform.FindChild(name);
        if (trans != null)
        {
            GameUIManager.SetUILayer(trans.gameObject, lvl);
        }
    }

    /// <summary>
    /// The panel whose object carries go's name gets depth lvl; every other panel is raised by lvl
    /// + 1 on top of its own depth, so lvl 100 and depth 3 give 104. Depths are offset from their
    /// current values, so repeating the call raises them again. Inactive children are included.
    /// </summary>
    public static void SetUILayer(GameObject go, UILayerLevel lvl)
    {
        if (go == null)
        {
            return;
        }
        UIPanel[] panel = go.GetComponentsInChildren<UIPanel>(true);
        for (int i = 0; i < panel.Length; i++)
        {
            if (panel[i] == null)
            {
                continue;
            }
            if (panel[i].gameObject.name == go.name)
            {
                panel[i].depth = (int)lvl;
            }
            else
            {
                panel[i].depth = (int)lvl + 1 + panel[i].depth;
            }
        }
    }

    /// <summary>
    /// Shows or hides the Window child under each UIAnchor of the window, leaving the window object
    /// and the visible list unchanged.
    /// </summary>
    public void ActiveUIWindow(string name, bool active)
    {
        GameUIPanelBase panel = GetWindow(name);
        if (panel != null)
        {
            UIAnchor[] anim = panel.GetComponentsInChildren<UIAnchor>();
            for (int i = 0; i < anim.Length; ++i)
            {
                if (anim[i] == null)
                {
                    continue;
                }
                GameObject temp = ObjectCommon.GetChild(anim[i].gameObject, "Window", false);
                if (temp != null)
                {
                    temp.SetActive(active);
                }
            }
        }
    }

    /// <summary>
    /// Hides all UI by clearing the UI camera's culling mask, or sets it to the single UI layer; if
    /// UI is layer 5 the mask becomes 32. Other layers the camera drew before are not restored.
    /// </summary>
    public void ShowUI(bool active)
    {
        GameObject camera = ObjectCommon.GetChild(gameObject, "UI Root/Camera", false);
        if (camera != null)
        {
            Camera uiCamera = camera.camera;
            if (uiCamera != null)
            {
                if (active)
                {
                    uiCamera.cullingMask = 1 << LayerMask.NameToLayer("UI");
                }
                else
                {
                    uiCamera.cullingMask = 0;
                }
            }
        }
    }

    /// <summary>
    /// The loading word is stored in the static field before the window is shown, so UILoading can
    /// read it when it opens.
    /// </summary>
    public void ShowLoadingWindow(LoadingWord lw, bool show = true)
    {
        UILoading.S_LoadingWord = lw;
        ShowWindow("PLd_Loading", show);
    }
    /// <summary>
    /// Registered only around debug-build instantiation in InstantiateWindow. Only errors open the
    /// message box, with localized title and exit texts.
    /// </summary>
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Error)
        {
            if (Debug.isDebugBuild)
            {
                string title = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_ERROR");
                string content = logString;
                string cancel = T3StringManager.StringManagerParser.instance().GetCClauseStr("SYSTEM_EXIT");
                SystemMessageBox.ShowCancel(title, content, cancel, null);
            }
        }
    }


    /// <summary>
    /// Runs on GEReturnLogin: every registered panel gets OnRetureLogin, but windows stay
    /// registered and the visible list is unchanged.
    /// </summary>
    public void OnUserReturnLogin(ClientEvent eve)
    {
        if (mUIStaticWindows == null)
        {
            return;
        }

        int count = mUIStaticWindows.Count;
        for (int i = 0; i < count; ++i)
        {
            StaticWindow sw = mUIStaticWindows[i];
            if (sw == null)
            {
                continue;
            }
            if (sw.PanelBase == null)
            {
                continue;
            }
            sw.PanelBase.OnRetureLogin();
        }
    }
}
#endregion
