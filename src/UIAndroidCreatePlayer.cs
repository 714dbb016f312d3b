/*
 * Runs the character-creation screen. The player picks a role and a sex, cycles hairstyles, turns
 * the preview model by dragging, and then enters a name and submits it. Awake finds the UI
 * children, wires the buttons and client events, and builds 5-by-2 tables indexed by role and sex
 * that cache the preview entities, the chosen hair and the collider radii. Each role or sex click
 * updates mCurrentRole and mCurrentSex, then runs LoadHairs, InfoRoleChanged and ChangeCharacter.
 * The model swap finishes in OnChangedCharacter, either at once or from a spawn load-complete
 * callback, and only there are mOldRole and mOldSex recorded. OnShow may load a login scene before
 * OnShow2 arms IsFirst for Update, while OnClose and OnRemove tear the entities and handlers down.
 */
using System.Collections.Generic;
using FenteDex;
using T3Sheets;
using Common;
using UnityEngine;

public class UIAndroidCreatePlayer : GameUIPanelBase
{
    /// <summary>
    /// Fallback label count passed to GetRandomRoleName when the client settings carry no
    /// RandomRoleName section.
    /// </summary>
    private const int nameCount = 1;

    // 状态
    #region 状态机

    // 角色状态
    public enum TCreatePlayerState
    {
        SelectRoleAndGender,    //  选择角色、性别
        ChangeName,    //  改变角色名称
        /// <summary>
        /// Nothing in this class assigns None; if it were current, the last branch of
        /// FlushSelectionUI would show the name panel and the selection panels together.
        /// </summary>
        None
    }

    /// <summary>
    /// Decides what OK and Back do, and which layout FlushSelectionUI shows.
    /// </summary>
    private TCreatePlayerState mCurrentState = TCreatePlayerState.SelectRoleAndGender;

    #endregion

    #region 成员变量

    /// <summary>
    /// mOldRole and mOldSex hold the last pair whose switch completed in OnChangedCharacter.
    /// ChangeCharacter and OnChangedCharacter both return early while they equal the current pair,
    /// so resetting them (InitVariables, OnClose) forces the next switch to run.
    /// </summary>
    private Common.ERole mOldRole;
    /// <summary>
    /// Starts at the NB_ROLES sentinel, which the bounds checks in InfoRoleChanged, OnOkClicked,
    /// Update and GetPlayer treat as nothing chosen.
    /// </summary>
    private Common.ERole mCurrentRole;
    private Common.ESex mOldSex;
    private Common.ESex mCurrentSex;
    /// <summary>
    /// Unlock flags indexed [role][sex]. InitVariables sets all ten to true. A false entry makes
    /// InfoRoleChanged show the locked-role message and makes OnOkClicked refuse to move on to
    /// naming.
    /// </summary>
    private bool[][] mOpenedRole;

    /// <summary>
    /// Role description sprites found under the left window's lv2 node, one for each of four roles.
    /// OnChangedCharacter activates only the entry for the current role.
    /// </summary>
    private Dictionary<Common.ERole, UISlicedSprite> mRoleSpriteMap = new Dictionary<Common.ERole, UISlicedSprite>();

    #endregion

    #region 引擎的场景编辑区

    /// <summary>
    /// Preview entities indexed [role][sex], created lazily by GetPlayer and cleared by
    /// RemoveEntity. OnRemove drops the whole table.
    /// </summary>
    private PlayerEntity[][] mEntityMap;
    /// <summary>
    /// Hair index chosen for each [role][sex]. OnHairClicked writes it, LoadHairs restores it when
    /// that pair is selected again, and OnShow2 resets every entry to 0.
    /// </summary>
    private byte[][] mHairMap;
    /// <summary>
    /// Scale of the player parent captured once in Awake. ChangeCharacter always multiplies this
    /// stored value, so the sex scale does not compound across switches.
    /// </summary>
    private Vector3 mOriginePlayerScale;
    /// <summary>
    /// Original CharacterController radius for each [role][sex], saved before OnChangedCharacter
    /// enlarges it. A value of 0 means that cell has not been enlarged yet.
    /// </summary>
    private float[][] mPlayerContorlRadius;

    #endregion

    #region 设计师认为可调节的属性
    /// <summary>
    /// Sex scale factors applied to mOriginePlayerScale; for example, a parent scale of (1,1,1)
    /// becomes (0.88,0.88,0.88) for a female model.
    /// </summary>
    public float mFemaleScale = 0.88f;
    public float mMaleScale = 0.8f;
    private System.Text.StringBuilderEx mTmpStringBuffer = new System.Text.StringBuilderEx(16);
    /// <summary>
    /// Factor applied once to each preview model's controller radius, so a radius of 0.4 becomes
    /// 2.0.
    /// </summary>
    private float mControlBigger = 5f;
    #endregion

    /// <summary>
    /// Set by OnShow2 and consumed by a single pass of Update, which applies the default WuSheng
    /// and Female selection and then clears it.
    /// </summary>
    private bool IsFirst;
    /// <summary>
    /// True only when Awake got past all three window lookups. OnShow uses it once to default the
    /// sex to Female and press the WuSheng tab.
    /// </summary>
    private bool isAwake;
    /// <summary>
    /// Index into mCurHairMeshes, stored as a byte to match VisualPropC.Hair.
    /// </summary>
    private byte mCurrentHair;
    /// <summary>
    /// Holds the hair MeshList of the current race and sex as assigned by LoadHairs; it is the
    /// sheet's own list object, not a copy.
    /// </summary>
    private List<MeshClass> mCurHairMeshes = new List<MeshClass>();
    private Dictionary<Common.ERole, string> mSpinSpriteName = new Dictionary<Common.ERole, string>();
    private Dictionary<Common.ERole, string> mRolePoetrySpriteName = new Dictionary<Common.ERole, string>();

    // 每个职业的背景装备与线条
    private class UITabElement
    {
        /// <summary>
        /// EquipSprite and LineSprite swap between their Normal and Hover sprite names in
        /// ChangeUITabSprite; BGSprite is turned on only for the selected role.
        /// </summary>
        public UISlicedSprite EquipSprite;
        public UISlicedSprite LineSprite;
        public UISlicedSprite BGSprite;
        // 装备初始精灵名
        public string EquipSpriteNormalName;
        // 装备点击后，或被选择时的精灵名
        public string EquipSpriteHoverName;
        public string LineSpriteNormalName;
        public string LineSpriteHoverName;
    }

    #region 面板上的UI对象
    private GameObject mWindow;
    private GameObject mWindowLeft;
    private GameObject mWindowRight;
    private GameObject mParentRoleAndGender;
    private GameObject mParentRoleDescription;
    private GameObject mParentName;
    private GameObject mPlayerParent;
    private UIInput mNameInput;
    private ExUITab mRoleButtonWX;
    private ExUITab mRoleButtonWL;
    private ExUITab mRoleButtonXY;
    private ExUITab mRoleButtonFY;
    private ExUITab mSexButtonMale;
    private ExUITab mSexButtonFemale;
    private ExUIButton mBtnRandomName;
    private ExUIButton mBtnOK;
    private ExUIButton mBtnEnter;
    private ExUIButton mBtnBack;
    private UILabel mCurHairName;
    private GameObject mHairObjs;
    /// <summary>
    /// Back button shown in the naming layout; mBtnBack is the one shown in the selection layout.
    /// Both call OnBackClicked.
    /// </summary>
    private ExUIButton mUiBackBtnUp;
    /// <summary>
    /// Indexed by (int)role. Awake fills only slots 1 to 3 and leaves the others null, which
    /// ChangeUITabSprite skips.
    /// </summary>
    private UITabElement[] mUITabElement = new UITabElement[5];
    #endregion

    #region 界面对象
    PlayerEntity mCurrentPlayer;
    private UISprite mMaleWordSprite;
    private UISprite mFeMaleWordSprite;
    /// <summary>
    /// Debounce for Enter. Update counts it down and clamps it to -1, and OnEnterClicked proceeds
    /// only while it is negative, then sets it to 1. Two taps 0.4 s apart therefore send one
    /// request.
    /// </summary>
    private float mLockTime;
    /// <summary>
    /// True only between a drag start outside the UI and the drag end; it gates model rotation.
    /// </summary>
    private bool mSlippageEnable;
    /// <summary>
    /// Transform of the most recently activated model, which the drag handlers rotate and OnClose
    /// resets.
    /// </summary>
    private Transform mPlayerTran;
    /// <summary>
    /// Time of the last accepted random-name click; 0 means none yet.
    /// </summary>
    private float mLastTime;
    #endregion

    /// <summary>
    /// Handler for GECreateCharError: shows the event's first string parameter as a prompt.
    /// </summary>
    void CBShowCharErrorInfo(ClientEvent eve)
    {
        string err = string.Empty;
        eve.GetParameterString(ref err, 0);
        PopupErrorInfo(err);
    }

    /// <summary>
    /// Queues a GEUIPromptMsgShow event carrying the Info prompt type, false, and the text. If
    /// AddEvent returns null, nothing is shown.
    /// </summary>
    void PopupErrorInfo(string str)
    {
        ClientEvent pEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIPromptMsgShow);
        if (pEvent != null)
        {
            pEvent.SetID(GameEventID.GEUIPromptMsgShow);
            pEvent.AddParameter(Common.PromptUIType.Info);
            pEvent.AddParameter(false);
            pEvent.AddParameter(str);

        }
    }
    /// <summary>
    /// Must run after mWindowLeft is found, because the role sprites are looked up under it. The
    /// tables are fixed at 5 roles by 2 sexes, and the loops elsewhere, bounded by NB_ROLES and
    /// nbSex, rely on those limits fitting.
    /// </summary>
    void InitVariables()
    {
        mCurrentState = TCreatePlayerState.SelectRoleAndGender;
        mOldRole = Common.ERole.NB_ROLES;
        mCurrentRole = Common.ERole.NB_ROLES;
        mOldSex = Common.ESex.NoSex;
        mCurrentSex = Common.ESex.NoSex;
        mOpenedRole = new bool[5][];
        mEntityMap = new PlayerEntity[5][];
        mHairMap = new byte[5][];
        mPlayerContorlRadius = new float[5][];
        for (int i = 0; i < 5; i++)
        {
            mPlayerContorlRadius[i] = new float[2];
            mOpenedRole[i] = new bool[2];
            for (int j = 0; j < 2; j++)
            {
                mPlayerContorlRadius[i][j] = 0;
                mOpenedRole[i][j] = true;
            }
            mEntityMap[i] = new PlayerEntity[2];
            mHairMap[i] = new byte[2];
        }

        // Dictionary.Add throws on a duplicate key, so these four adds depend on the map being
        // empty; OnRemove clears it.
        mRoleSpriteMap.Add(Common.ERole.WuSheng, ObjectCommon.GetChildUISlicedSprite(mWindowLeft, "lv2/ws"));
        mRoleSpriteMap.Add(Common.ERole.XianYi, ObjectCommon.GetChildUISlicedSprite(mWindowLeft, "lv2/xy"));
        mRoleSpriteMap.Add(Common.ERole.WuLing, ObjectCommon.GetChildUISlicedSprite(mWindowLeft, "lv2/wl"));
        mRoleSpriteMap.Add(Common.ERole.FeiYu, ObjectCommon.GetChildUISlicedSprite(mWindowLeft, "lv2/fy"));
    }

    void Awake()
    {
        // These subscriptions happen before any early return, so drags are tracked even if the
        // window lookups below fail. OnRemove removes them.
        EasyTouch.On_SlippageStart += OnEasyTouchDragStart;
        EasyTouch.On_Slippage += OnEasyTouchDrag;
        EasyTouch.On_SlippageEnd += OnEasyTouchDragEnd;

        // When the 3D create scene is enabled, the panel's own camera and background image are
        // hidden, and mPanel is captured so OnShow can disable the panel while the scene loads.
        if (xyjClient.mLoginSceneSetting != null && null != xyjClient.mLoginSceneSetting.CreateScene && xyjClient.mLoginSceneSetting.CreateScene.SceneEnable)
        {
            mPanel = gameObject.GetComponent<UIPanel>();
            GameObject gameObj = null;
            gameObj = ObjectCommon.GetChild(gameObject,"Anchor/Window/Camera",false);
            if (gameObj != null)
            {
                gameObj.SetActive(false);
            }
            gameObj = ObjectCommon.GetChild(gameObject,"Anchor/Window/lv0/i_bg",false);
            if (gameObj != null)
            {
                gameObj.SetActive(false);
            }
        }

        // If any of the three windows is missing, Awake stops here: no buttons are wired and
        // isAwake stays false.
        mWindow = ObjectCommon.GetChild(gameObject,"Anchor/Window",false);
        if (null == mWindow)
            return;

        mWindowLeft = ObjectCommon.GetChild(gameObject,"Anchor_left/Window",false);
        if (mWindowLeft == null)
            return;

        mWindowRight = ObjectCommon.GetChild(gameObject,"Anchor_right/Window",false);
        if (mWindowRight == null)
            return;

        mParentRoleAndGender = ObjectCommon.GetChild(mWindowRight,"lv1",false);
        mParentRoleDescription = ObjectCommon.GetChild(mWindowLeft,"lv2",false);
        mParentName = ObjectCommon.GetChild(mWindow,"lv_name",false);

        // InitVariables must follow the mWindowLeft lookup it depends on.
        InitVariables();

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GECreateCharError, CBShowCharErrorInfo);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFillRoleName, ImpulseFillRoleName);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GELoginEndCreatePlayer, OnLoginEndCreatePlayer);
        // Parent for the model in non-scene mode (ActivePlayer), and the node that ChangeCharacter
        // scales.
        mPlayerParent = ObjectCommon.GetChild(mWindow,"lv_pl/Player",false);
        if (mPlayerParent != null)
        {
            mOriginePlayerScale = mPlayerParent.transform.localScale;
        }
        GameObject obj = ObjectCommon.GetChild(mWindow,"lv_name/Nameinput/ss1",false);
        if (null != obj)
        {
            mNameInput = obj.GetComponent<UIInput>();
        }
        obj = ObjectCommon.GetChild(mWindowRight,"lv1/$b_ok",false);
        if (null != obj)
        {
            mBtnOK = obj.GetComponent<ExUIButton>();
            if (mBtnOK != null)
            {
                mBtnOK.OnButtonClick = OnOkClicked;
            }
        }

        mHairObjs = ObjectCommon.GetChild(mWindowRight,"lv3",false);
        mCurHairName = ObjectCommon.GetChildUILabel(mWindowRight, "lv3/b_fair/$l1");
        ExUIButton exBt = ObjectCommon.GetChildExUIButton(mWindowRight, "lv3/b_fair");
        if (exBt != null)
        {
            exBt.OnButtonClick = OnHairClicked;
        }

        mUiBackBtnUp = ObjectCommon.GetChildExUIButton(mWindowLeft, "lv_name/$b_back");
        if (mUiBackBtnUp != null)
        {
            mUiBackBtnUp.OnButtonClick = OnBackClicked;
        }
        mBtnBack = ObjectCommon.GetChildExUIButton(mWindowLeft, "lv4/$b_back");
        if (mBtnBack != null)
        {
            mBtnBack.OnButtonClick = OnBackClicked;
        }
        mBtnEnter = ObjectCommon.GetChildExUIButton(mWindowRight, "lv_name/$b_enter");
        if (mBtnEnter != null)
        {
            mBtnEnter.OnButtonClick = OnEnterClicked;
        }

        mBtnRandomName = ObjectCommon.GetChildExUIButton(mWindow, "lv_name/brd");
        if (mBtnRandomName != null)
        {
            mBtnRandomName.OnButtonClick = OnRandomNameClicked;
        }

        // Only slots 1 to 3 receive objects, and the assignments below write to exactly those
        // slots.
        for (int i = 0; i < mUITabElement.Length; i++)
        {
            // 排除神威
            if (i == 1 || i == 2 || i == 3)
            {
                mUITabElement[i] = new UITabElement();
            }
            else
            {
                mUITabElement[i] = null;
            }
        }

        // ChangeUITabSprite reaches these slots by (int)mCurrentRole, so each slot's tab paths
        // must belong to the role whose enum value equals the slot index.
        mUITabElement[1].LineSprite = ObjectCommon.GetChildUISlicedSprite(mWindowRight, "lv1/zhiye/b_ws/line1");
        mUITabElement[1].BGSprite = ObjectCommon.GetChildUISlicedSprite(mWindowRight, "lv1/zhiye/b_ws/s1");
        mUITabElement[1].EquipSprite = ObjectCommon.GetChildUISlicedSprite(mWindowRight, "lv1/lv_ws/i_wp");
        mUITabElement[1].EquipSpriteHoverName = "fajian_p";
        mUITabElement[1].EquipSpriteNormalName = "fajian_n";
        mUITabElement[1].LineSpriteHoverName = "line_p";
        mUITabElement[1].LineSpriteNormalName = "line_n";

        mUITabElement[2].LineSprite = ObjectCommon.GetChildUISlicedSprite(mWindowRight, "lv1/zhiye/b_xy/line1");
        mUITabElement[2].BGSprite = ObjectCommon.GetChildUISlicedSprite(mWindowRight, "lv1/zhiye/b_xy/s1");
        mUITabElement[2].EquipSprite = ObjectCommon.GetChildUISlicedSprite(mWindowRight, "lv1/lv_xy/i_wp");
        mUITabElement[2].EquipSpriteHoverName = "fazhang_p";
        mUITabElement[2].EquipSpriteNormalName = "fazhang_n";
        mUITabElement[2].LineSpriteHoverName = "line_p";
        mUITabElement[2].LineSpriteNormalName = "line_n";

        mUITabElement[3].LineSprite = ObjectCommon.GetChildUISlicedSprite(mWindowRight, "lv1/zhiye/b_wl/line1");
        mUITabElement[3].BGSprite = ObjectCommon.GetChildUISlicedSprite(mWindowRight, "lv1/zhiye/b_wl/s1");
        mUITabElement[3].EquipSprite = ObjectCommon.GetChildUISlicedSprite(mWindowRight, "lv1/lv_wl/i_wp");
        mUITabElement[3].EquipSpriteHoverName = "xiangmochu_p";
        mUITabElement[3].EquipSpriteNormalName = "xiangmochu_n";
        mUITabElement[3].LineSpriteHoverName = "line_p";
        mUITabElement[3].LineSpriteNormalName = "line_n";

        // Gender word sprites that OnMaleClicked and OnFemaleClicked flip between their _p and _n
        // names.
        mMaleWordSprite = ObjectCommon.GetChildUISprite(mWindowRight, "lv1/lv1/b_boy/bg2");
        mFeMaleWordSprite = ObjectCommon.GetChildUISprite(mWindowRight, "lv1/lv1/b_girl/bg2");

        mRoleButtonWX = ObjectCommon.GetChildExUITab(mWindowRight, "lv1/zhiye/t_ws");
        if (mRoleButtonWX != null)
        {
            mRoleButtonWX.OnClickHandler = OnWuShengClicked;
        }

        mRoleButtonXY = ObjectCommon.GetChildExUITab(mWindowRight, "lv1/zhiye/t_xy");
        if (mRoleButtonXY != null)
        {
            mRoleButtonXY.OnClickHandler = OnXianYiClicked;
        }

        mRoleButtonWL = ObjectCommon.GetChildExUITab(mWindowRight, "lv1/zhiye/t_wl");
        if (mRoleButtonWL != null)
        {
            mRoleButtonWL.OnClickHandler = OnWuLingClicked;
        }

        mRoleButtonFY = ObjectCommon.GetChildExUITab(mWindowRight, "lv1/zhiye/t_fy");
        if (mRoleButtonFY != null)
        {
            mRoleButtonFY.OnClickHandler = OnFeiYuClicked;
        }

        mSexButtonFemale = ObjectCommon.GetChildExUITab(mWindowRight, "lv1/lv1/b_girl");
        if (mSexButtonFemale != null)
        {
            mSexButtonFemale.OnClickHandler = OnFemaleClicked;
        }

        mSexButtonMale = ObjectCommon.GetChildExUITab(mWindowRight, "lv1/lv1/b_boy");
        if (mSexButtonMale != null)
        {
            mSexButtonMale.OnClickHandler = OnMaleClicked;
        }
        // Reached only when every window lookup succeeded.
        isAwake = true;
        IsFirst = false;
    }

    // 如果当前职业选择尚未解锁，则弹出提示
    void InfoRoleChanged()
    {
        // Guards the array index; the sentinel values mean no role or sex has been chosen yet.
        if (mCurrentRole >= Common.ERole.NB_ROLES || mCurrentSex >= Common.ESex.nbSex)
            return;

        if (!mOpenedRole[(int)mCurrentRole][(int)mCurrentSex])
            ThrowRoleProgressing();
    }

    #region 面板上的按钮响应
    /// <summary>
    /// Each role handler sets the role and then runs the same chain. LoadHairs restores the saved
    /// hair index and label for this pair, InfoRoleChanged may show the locked message,
    /// ChangeCharacter swaps the model, and ChangeUITabSprite highlights the tab.
    /// </summary>
    void OnWuShengClicked()
    {
        mCurrentRole = Common.ERole.WuSheng;
        LoadHairs();
        InfoRoleChanged();
        ChangeCharacter();
        ChangeUITabSprite();
    }

    void OnWuLingClicked()
    {
        mCurrentRole = Common.ERole.WuLing;
        LoadHairs();
        InfoRoleChanged();
        ChangeCharacter();
        ChangeUITabSprite();
    }

    // 锁屏，选择飞羽就强制选择女性（产品在选择飞羽的时候，隐藏掉性别按钮，对外锁死这个选项）
    void OnFeiYuClicked()
    {
        // The sex is set before the shared chain runs, so LoadHairs and ChangeCharacter already
        // see Female. OnChangedCharacter then hides the male button while FeiYu is current.
        if (mSexButtonFemale != null)
        {
            mSexButtonFemale.pressed = true;
        }
        mCurrentSex = Common.ESex.Female;
        mCurrentRole = Common.ERole.FeiYu;
        LoadHairs();
        InfoRoleChanged();
        ChangeCharacter();
        ChangeUITabSprite();
    }

    void OnXianYiClicked()
    {
        mCurrentRole = Common.ERole.XianYi;
        LoadHairs();
        InfoRoleChanged();
        ChangeCharacter();
        ChangeUITabSprite();
    }

    /// <summary>
    /// Sex handlers run the same chain as the role handlers except ChangeUITabSprite; instead, they
    /// flip the gender word sprites.
    /// </summary>
    void OnMaleClicked()
    {
        mCurrentSex = Common.ESex.Male;
        LoadHairs();
        InfoRoleChanged();
        ChangeCharacter();
        if (mMaleWordSprite != null)
        {
            mMaleWordSprite.spriteName = "boy_p";
        }
        if (mFeMaleWordSprite != null)
        {
            mFeMaleWordSprite.spriteName = "girl_n";
        }
    }

    void OnFemaleClicked()
    {
        mCurrentSex = Common.ESex.Female;
        LoadHairs();
        InfoRoleChanged();
        ChangeCharacter();
        if (mMaleWordSprite != null)
        {
            mMaleWordSprite.spriteName = "boy_n";
        }
        if (mFeMaleWordSprite != null)
        {
            mFeMaleWordSprite.spriteName = "girl_p";
        }
    }

    void OnRandomNameClicked()
    {
        float nowTime = Time.time;
        // Clicks within 0.5 s of the last accepted one are ignored, and ignored clicks do not move
        // mLastTime. For example, accepted at 10.0, ignored at 10.3, accepted at 10.6.
        if (nowTime - mLastTime < 0.5f && mLastTime != 0)
        {
            return;
        }
        mLastTime = nowTime;
        if (null != mNameInput)
        {
            mNameInput.selected = false;
        }

        string randomName = FenteDex.Singleton<GameClient>.GetInstance().
            getRandomName((uint)mCurrentSex == FenteDex.Singleton<GameClient>.GetInstance().mRolesex);

        // A non-empty local name is used at once. Otherwise a request goes to GameStateManager and
        // nothing is written here; ImpulseFillRoleName fills the input when GEFillRoleName
        // arrives.
        if (!string.IsNullOrEmpty(randomName))
        {
            mNameInput.text = randomName;
        }
        else
        {
            // Uses the configured RandomRoleNameCount, or nameCount (1) when the settings lack
            // that section.
            int labelID = xyjClient.Setting.RandomRoleName != null ? xyjClient.Setting.RandomRoleName.RandomRoleNameCount : nameCount;
            Singleton<GameStateManager>.GetInstance().GetRandomRoleName((int)mCurrentSex, labelID);
        }

    }

    void OnBackClicked()
    {
        // From role selection, Back leaves the screen. It returns to character select when the
        // account already has summaries; otherwise it disconnects with code 102 and switches to
        // the login state.
        if (mCurrentState == TCreatePlayerState.SelectRoleAndGender)
        {
            if (FenteDex.Singleton<GameClient>.GetInstance().GetSummaryCount() != 0)
            {
                GameUIManager.instance.ShowWindow("PCP_CharCreate", false, null, null);
                GameUIManager.instance.ShowWindow("PCP_CharSelect", true, null, null);
            }
            else
            {
                GameUIManager.instance.ShowWindow("PCP_CharCreate", false, null, null);
                Singleton<GameClient>.GetInstance().GetNetManager().DisconnectServer(102);
                Singleton<GameStateManager>.GetInstance().SetActiveState(GameStateType.ELogin);
            }
        }
        else if (mCurrentState == TCreatePlayerState.ChangeName)
        {
            mCurrentState = TCreatePlayerState.SelectRoleAndGender;
            FlushSelectionUI();
        }
        // Runs after either branch.
        Singleton<CharacterSpawnManager>.GetInstance().RemoveObjectSpawn();
    }

    void OnEnterClicked()
    {
        // The lock is set before validation, so even an empty-name attempt blocks a retry for
        // about one second.
        if (mLockTime < 0)
        {
            mLockTime = 1;
        }
        else
        {
            return;
        }

        string roleName = mNameInput.text;

        if (roleName == null || roleName == string.Empty)
        {
            PopupErrorInfo(
                T3StringManager.StringManagerParser.instance().GetStaticStringVal("EmptyName"));
            return;
        }
        else if (Singleton<LoginManager>.GetInstance().IsChangeServer)
        {
            return;
        }
        else
        {
            CreateNewCharacter();
        }
    }

    /// <summary>
    /// Creates the character from whatever role, sex, hair and name are current when the event
    /// arrives, without the empty-name check done by OnEnterClicked.
    /// </summary>
    void OnLoginEndCreatePlayer(ClientEvent eve)
    {
        CreateNewCharacter();
    }

    /// <summary>
    /// Packs the sex, the race derived from the role, the role, the hair index and the typed name
    /// into a CharSummary, hands it to EnterNewChar and shows the connecting window. If mNameInput
    /// is null, Name keeps its default.
    /// </summary>
    void CreateNewCharacter()
    {
        Common.ERace race = CharacterEntity.GetRace(mCurrentRole);
        CharSummary charSummary = new CharSummary();
        charSummary.VisualPropC.Sex = (byte)mCurrentSex;
        charSummary.VisualPropC.Race = (byte)race;
        charSummary.VisualPropB.Role = (byte)mCurrentRole;
        charSummary.VisualPropC.Hair = mCurrentHair;
        if (null != mNameInput)
        {
            charSummary.Name = mNameInput.text;
        }
        FenteDex.Singleton<GameStateManager>.GetInstance().EnterNewChar(charSummary);
        GameUIManager.instance.ShowLoadingWindow(Common.LoadingWord.Connecting, true);
    }

    /// <summary>
    /// Acts only during role selection. It needs an in-range role and sex and an unlocked
    /// [role][sex] entry, then moves to the naming layout.
    /// </summary>
    void OnOkClicked()
    {
        if (mCurrentState == TCreatePlayerState.SelectRoleAndGender)
        {
            if (mCurrentSex >= Common.ESex.nbSex || mCurrentRole >= Common.ERole.NB_ROLES)
                return;

            if (!mOpenedRole[(int)mCurrentRole][(int)mCurrentSex])
            {
                ThrowRoleProgressing();
                return;
            }

            mCurrentState = TCreatePlayerState.ChangeName;
            FlushSelectionUI();
        }
    }

    /// <summary>
    /// Opens the PZo_Zone window; OnClose hides the same window.
    /// </summary>
    void OnServerSelectClicked()
    {
        GameUIManager.instance.ShowWindow("PZo_Zone", true);
    }

    void OnHairClicked()
    {
        // Cycles through the hairstyles for the current role and sex. The modulo keeps the index
        // in range when the hair list has shrunk after a role or sex change. An empty mesh list
        // has no hairstyle to cycle to.
        if (mCurHairMeshes.Count == 0)
            return;

        // Wraps at the last style: with 3 meshes, index 2 goes to 0.
        if (mCurrentHair == mCurHairMeshes.Count - 1)
            mCurrentHair = 0;
        else
            mCurrentHair++;

        // Worked case: the saved index is 3 but the new list has 2 meshes. 3 is not 1, so it
        // becomes 4, and 4 % 2 gives 0.
        mCurrentHair %= (byte)mCurHairMeshes.Count;

        if (null != mCurHairName)
        {
            mCurHairName.text = mCurHairMeshes[mCurrentHair].ShowName;
        }
        // Stored so LoadHairs restores this choice when the pair is picked again; UpdateVisualInfo
        // then applies it to the model.
        mHairMap[(int)mCurrentRole][(int)mCurrentSex] = mCurrentHair;
        UpdateVisualInfo();
    }
    #endregion

    #region 角色发型
    /// <summary>
    /// Follows race sheet, then sex class, then hair MeshList. If any step is null, it returns
    /// early and the previous mesh list and index stay in place.
    /// </summary>
    void LoadHairs()
    {
        Common.ERace race = CharacterEntity.GetRace(mCurrentRole);
        CharacterSheet sheet = ClientCommon.GetSheetByRace(race);
        if (sheet == null)
            return;

        SexClass sexClass = sheet.raceClass.getSexClass(mCurrentSex);
        if (sexClass == null)
            return;

        mCurHairMeshes = sexClass.hair.MeshList;
        if (null == mCurHairMeshes)
            return;

        // The label is updated only when the saved index is inside the list; an out-of-range index
        // is left for OnHairClicked's modulo to fold back.
        mCurrentHair = mHairMap[(int)mCurrentRole][(int)mCurrentSex];
        if (mCurrentHair < mCurHairMeshes.Count && null != mCurHairName)
        {
            mCurHairName.text = mCurHairMeshes[mCurrentHair].ShowName;
        }
    }
    #endregion

    void OnWeaponLoaded()
    {

    }

    // 激活建模
    void ActivePlayer(PlayerEntity player)
    {
        // A model whose instance object is not built yet is skipped; UpdateCharacterStates calls
        // this again on later switches.
        if (player == null || player.GetInstance() == null || null == player.GetInstance().InstanceObject)
            return;

        GameObject gameObj = player.GetInstance().InstanceObject;
        // The drag handlers rotate whichever model was activated last.
        mPlayerTran = gameObj.transform;
        gameObj.SetActive(true);

        //设定角色位置
        if (xyjClient.mLoginSceneSetting != null && null != xyjClient.mLoginSceneSetting.CreateScene && xyjClient.mLoginSceneSetting.CreateScene.SceneEnable)
        {
            // Scene mode places the model in world space from the CreateScene settings and also
            // passes the rotation to SetWantRotation.
            Vector3 pos = new Vector3(
                         (float)xyjClient.mLoginSceneSetting.CreateScene.PlayerPosX,
                         (float)xyjClient.mLoginSceneSetting.CreateScene.PlayerPosY,
                         (float)xyjClient.mLoginSceneSetting.CreateScene.PlayerPosZ);
            player.SetPosition(pos);
            gameObj.transform.rotation = Quaternion.Euler((float)xyjClient.mLoginSceneSetting.CreateScene.PlayerRotX,
                (float)xyjClient.mLoginSceneSetting.CreateScene.PlayerRotY,
                (float)xyjClient.mLoginSceneSetting.CreateScene.PlayerRotZ);
            player.SetWantRotation(gameObj.transform.rotation);
        }
        else
        {
            // UI mode parents the model under mPlayerParent with an identity local transform, so
            // its size comes only from the parent scale set in ChangeCharacter.
            gameObj.transform.parent = mPlayerParent.transform;

            gameObj.transform.localPosition = Vector3.zero;
            gameObj.transform.localRotation = Quaternion.identity;
            gameObj.transform.localScale = Vector3.one;
            gameObj.layer = NGUIExTools.mUILayer;
        }

        // The mouse callbacks on the tracker are cleared so clicks on the preview model run no
        // handlers.
        CharacterGameObjectTracker tracker = gameObj.GetComponent<CharacterGameObjectTracker>();
        if (tracker != null)
        {
            tracker.MouseDBDown = null;
            tracker.MouseDown = null;
        }
    }

    // 隐藏建模
    void QuietPlayer(PlayerEntity player)
    {
        // Clears the tracker callbacks, strips attached effects and deactivates the instance,
        // keeping the entity cached for reuse.
        if (player == null || player.GetInstance() == null || null == player.GetInstance().InstanceObject)
            return;

        GameObject gameObj = player.GetInstance().InstanceObject;
        CharacterGameObjectTracker tracker = gameObj.GetComponent<CharacterGameObjectTracker>();
        if (tracker != null)
        {
            tracker.MouseDBDown = null;
            tracker.MouseDown = null;
        }

        player.RemoveAllAttachedFX();
        gameObj.SetActive(false);
    }

    // 检测到选择角色发生变化，激活相应建模，隐藏已被取消选择的建模
    void UpdateCharacterStates()
    {
        // Visits every cached cell; the current pair is activated and every other cached model is
        // hidden.
        for (int iRole = 0; iRole < (int)Common.ERole.NB_ROLES; iRole++)
        {
            for (int iSex = 0; iSex < (int)Common.ESex.nbSex; iSex++)
            {
                PlayerEntity player = mEntityMap[iRole][iSex];
                if (player == null)
                    continue;

                if ((int)mCurrentRole == iRole && (int)mCurrentSex == iSex)
                {
                    if (player != null)
                    {
                        //如果GameObject没有被创建，那么可能是加载未完成，并且OnCharacterCreated被调用过，那么需要再调用一次，否则不会加载
                        if (player.GetInstance() == null || null == player.GetInstance().InstanceObject)
                        {
                            // A READY spawn with no instance object gets OnCharacterCreated called
                            // directly, after its OnChangedCharacter callback is unregistered.
                            if (player.EntitySpawn.Status == SpawnData.SpawnStatus.READY)
                            {
                                player.EntitySpawn.UnRegisterLoadCompleteEvent(OnChangedCharacter);
                                player.OnCharacterCreated();
                            }
                        }
                    }
                    // If the instance still does not exist, ActivePlayer returns without doing
                    // anything.
                    ActivePlayer(player);
                }
                else
                {
                    QuietPlayer(player);
                }
            }
        }
    }

    //加入实体
    PlayerEntity CreateNewPlayerEntity(Common.ERole role, Common.ESex sex)
    {
        // Builds the entity from the race sheet and caches it before its visuals load. When the
        // sheet is missing, an unbuilt entity is returned and not stored.
        if (role >= Common.ERole.NB_ROLES || sex >= Common.ESex.nbSex)
            return null;

        PlayerEntity entity = new PlayerEntity();
        Common.ERace race = CharacterEntity.GetRace(role);
        CharacterSheet sheet = ClientCommon.GetSheetByRace(race);
        if (sheet != null)
        {

            entity.LoadAllAnim = true;
            entity.BuildEntity(0, sheet);
            entity.SetMode(MBEHAV.EMode.NORMAL);
            mEntityMap[(int)role][(int)sex] = entity;
            //设置个性化实体
            ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(sheet.WeaponName);
            VisualPropertyInfo vpInfo = entity.GetVpInfo();
            vpInfo.SetDefaultWeapon(itemSheet);
            PlayerSpawn spawn = entity.EntitySpawn as PlayerSpawn;
            if (spawn == null)
            {
                return null;
            }

            // Fresh unions: Role goes into VPB, and Race and Sex into VPC, leaving Hair at its
            // default, before the packed 64-bit values are passed on.
            VisualPropertyInfo.UnionVPB vpb = new VisualPropertyInfo.UnionVPB();
            vpb.VProperty64 = 0;
            vpb.Role = (byte)role;

            VisualPropertyInfo.UnionVPC vpc = new VisualPropertyInfo.UnionVPC();
            vpc.Race = (byte)race;
            vpc.Sex = (byte)sex;

            // Registered before the UpdateVPB and UpdateVPC calls that start loading, so
            // OnChangedCharacter is in place when the load completes.
            spawn.RegisterLoadCompleteEvent(OnChangedCharacter);

            //加载角色资源
            vpInfo.UpdateVPB(entity, vpb.VProperty64, 0, true);
            vpInfo.UpdateVPC(entity, vpc.VProperty64, 0, true);

            //设置武器
            if (entity.GetWeapon() != null)
            {
                // OnWeaponLoaded is either registered for a pending weapon object or called at
                // once when the object already exists.
                if (null == entity.GetWeapon().Object)
                {
                    entity.GetWeapon().RegisterLoadCompleteHanle(OnWeaponLoaded);
                }
                else
                {
                    OnWeaponLoaded();
                }
            }

            return entity;
        }
        return entity;
    }

    // 没有实体则创建实体，返回相应实体
    PlayerEntity GetPlayer(Common.ERole role, Common.ESex sex)
    {
        // Returns the cached entity for the pair, creating it on the first request; out-of-range
        // values give null.
        if (role >= Common.ERole.NB_ROLES || sex >= Common.ESex.nbSex)
            return null;

        PlayerEntity entity = mEntityMap[(int)role][(int)sex];
        if (entity == null)
        {
            entity = CreateNewPlayerEntity(role, sex);
            return entity;
        }

        return entity;
    }

    /*  替换角色  */
    void ChangeCharacter()
    {
        // A pair that was already fully shown does nothing, so re-clicking the current tab costs
        // no reload.
        if ((mOldSex == mCurrentSex && mOldRole == mCurrentRole))
            return;

        // Scale is taken from the stored original each time; non-female values, NoSex included,
        // use mMaleScale.
        if (mPlayerParent != null)
        {
            if (mCurrentSex == Common.ESex.Female)
            {
                mPlayerParent.transform.localScale = mOriginePlayerScale * mFemaleScale;
            }
            else
            {
                mPlayerParent.transform.localScale = mOriginePlayerScale * mMaleScale;
            }
        }

        // OnChangedCharacter hides PLd_Loading at its end if that panel is visible.
        GameUIManager.instance.ShowLoadingWindow(Common.LoadingWord.Loading);
        mCurrentPlayer = GetPlayer(mCurrentRole, mCurrentSex);
        // The model switch runs at once only when the instance already exists or the spawn is
        // READY. Otherwise OnChangedCharacter is left to the load-complete event registered in
        // CreateNewPlayerEntity. A null mCurrentPlayer skips both.
        if (mCurrentPlayer != null && (mCurrentPlayer.GetInstance() != null && null != mCurrentPlayer.GetInstance().InstanceObject ||
            (mCurrentPlayer.EntitySpawn != null && mCurrentPlayer.EntitySpawn.Status == SpawnData.SpawnStatus.READY)))
        {
            OnChangedCharacter();
        }
    }

    // 隐藏掉其他建模，显示出被选择的建模
    void OnChangedCharacter()
    {
        // Reached both directly and from load-complete callbacks; a callback arriving after this
        // pair was shown returns here.
        if ((mOldSex == mCurrentSex && mOldRole == mCurrentRole))
            return;

        // Runs even when the current entity is not Ready yet. mOldRole and mOldSex are left
        // unchanged in that case, so a later call retries.
        UpdateCharacterStates();

        if (mCurrentPlayer == null || mCurrentPlayer.GetEntityStatus() != EntityCL.TEntityStatus.Ready)
            return;

        // Enlarges each cell's controller only once. For example, radius 0.4 is saved and set to
        // 2.0, and OnRemove writes the saved value back.
        if (mPlayerContorlRadius[(int)mCurrentRole][(int)mCurrentSex] == 0)
        {
            CharacterController controller
            = mCurrentPlayer.GetInstance().CharacterController;

            if (null != controller)
            {
                mPlayerContorlRadius[(int)mCurrentRole][(int)mCurrentSex] = controller.radius;
                controller.radius = controller.radius * mControlBigger;
            }
        }

        PlayShowSkill(mCurrentPlayer);

        // Recorded only after the model is Ready and its intro effect has started.
        mOldSex = mCurrentSex;
        mOldRole = mCurrentRole;

        // The male tab is hidden while FeiYu is current and shown for other roles.
        if (mCurrentRole == Common.ERole.FeiYu)
        {
            mSexButtonMale.gameObject.SetActive(false);
        }
        else
        {
            mSexButtonMale.gameObject.SetActive(true);
        }

        // Only the current role's description sprite stays visible.
        foreach (Common.ERole role in mRoleSpriteMap.Keys)
        {
            if (mCurrentRole == role)
            {
                mRoleSpriteMap[role].gameObject.SetActive(true);
            }
            else
            {
                mRoleSpriteMap[role].gameObject.SetActive(false);
            }

        }

        if (GameUIManager.instance.IsPanelVisible("PLd_Loading"))
        {
            GameUIManager.instance.ShowWindow("PLd_Loading", false);
        }
    }

    /// <summary>
    /// Disabled by OnShow while a login scene loads and re-enabled in OnSceneShow. Awake assigns it
    /// only when the create scene is enabled.
    /// </summary>
    private UIPanel mPanel;
    /// <summary>
    /// Scene handle from LoadLoginScene, closed or released and then cleared in OnSceneShow.
    /// </summary>
    private SceneEx mScene;
    // 播放特效
    void PlayShowSkill(PlayerEntity player)
    {
        // Moves the camera through LoginCameraMove to the configured position when a camera mover
        // exists, then plays a 5-second create effect chosen by sex.
        if (xyjClient.mLoginSceneSetting != null && null != xyjClient.mLoginSceneSetting.CreateScene)
        {
            Vector3 pos = new Vector3((float)xyjClient.mLoginSceneSetting.CreateScene.CamPosX,
                                                      (float)xyjClient.mLoginSceneSetting.CreateScene.CamPosY,
                                                      (float)xyjClient.mLoginSceneSetting.CreateScene.CamPosZ);

            if (LoginCameraMove.Instance != null)
                LoginCameraMove.Instance.Play(pos);
        }

        // Any sex other than Male gets the girl effect.
        if (mCurrentSex == Common.ESex.Male)
            mCurrentPlayer.PlayCharacterEventFx(Common.TCharacterStaticFXType.CreateBoy, 5.0f);
        else
            mCurrentPlayer.PlayCharacterEventFx(Common.TCharacterStaticFXType.CreateGirl, 5.0f);
    }

    #region 更新角色的外观
    /// <summary>
    /// Rebuilds VPC from the current race, sex and hair index and passes it, with the entity's
    /// current VPC, to UpdateVPC. OnHairClicked is its only caller.
    /// </summary>
    void UpdateVisualInfo()
    {
        if (mCurrentPlayer == null)
            return;

        VisualPropertyInfo vpInfo = mCurrentPlayer.GetVpInfo();

        VisualPropertyInfo.UnionVPC vpc = new VisualPropertyInfo.UnionVPC();
        vpc.Race = (byte)CharacterEntity.GetRace(mCurrentRole);
        vpc.Sex = (byte)mCurrentSex;

        VisualPropertyInfo.UnionVPC newVpc = vpc;
        newVpc.Hair = mCurrentHair;
        vpInfo.UpdateVPC(newVpc, vpInfo.VPC, false);
    }
    #endregion

    void Update()
    {
        // Counts the Enter lock down each frame; the clamp keeps it at -1 rather than drifting
        // further negative.
        mLockTime -= Time.deltaTime;
        if (mLockTime < 0)
        {
            mLockTime = -1.0f;
        }

        // Everything below, the IsFirst default block included, runs only when role and sex are
        // already in range.
        if (mCurrentSex >= Common.ESex.nbSex || mCurrentRole >= Common.ERole.NB_ROLES)
            return;

        // One-shot default after OnShow2: WuSheng and Female, with both tabs pressed and the
        // selection layout refreshed.
        if (IsFirst)
        {
            mCurrentRole = Common.ERole.WuSheng;
            mCurrentSex = Common.ESex.Female;
            if (mSexButtonFemale != null)
            {
                mSexButtonFemale.pressed = true;
            }
            if (mRoleButtonWX != null)
            {
                mRoleButtonWX.pressed = true;
            }
            FlushSelectionUI();
            IsFirst = false;
        }

        // Per-frame effect updates and idle animation run only for a cached entity that is Ready.
        PlayerEntity playerEntity = mEntityMap[(int)mCurrentRole][(int)mCurrentSex];
        if (playerEntity == null || playerEntity.GetEntityStatus() != EntityCL.TEntityStatus.Ready)
            return;

        playerEntity.UpdateFX();

        //播放呼吸动画
        if (!playerEntity.IsAnimationPlaying())
        {
            // Checked every frame, so Stand restarts as soon as any other animation ends.
            playerEntity.SetAnimation(Common.TAnimStateStateId.Stand, WrapMode.Default, Common.EAnimCrossFadeType.Default);
        }
    }

    #region 显示界面显示

    // 显示界面显示，用于左上角返回按钮触发的界面显示
    // GameObject对象没有在场景移除，顾GUI中不需要设置
    // 当 mCurrentState = TCreatePlayerState.ChangeName;
    void FlushSelectionUI()
    {
        // Naming shows the name panel, the upper Back and Enter. Selection shows role, description
        // and hair panels, the lower Back and OK.
        if (mCurrentState == TCreatePlayerState.ChangeName)
        {
            if (mParentName != null) mParentName.SetActive(true);
            if (mParentRoleDescription != null) mParentRoleDescription.SetActive(false);
            if (mParentRoleAndGender != null) mParentRoleAndGender.SetActive(false);
            if (mHairObjs != null) mHairObjs.SetActive(false);

            if (mUiBackBtnUp != null) mUiBackBtnUp.gameObject.SetActive(true);
            if (mBtnBack != null) mBtnBack.gameObject.SetActive(false);
            if (mBtnEnter != null) mBtnEnter.gameObject.SetActive(true);

            if (mBtnOK != null) mBtnOK.gameObject.SetActive(false);
        }
        else if (mCurrentState == TCreatePlayerState.SelectRoleAndGender)
        {
            if (mParentName != null) mParentName.SetActive(false);
            if (mParentRoleDescription != null) mParentRoleDescription.SetActive(true);
            if (mParentRoleAndGender != null) mParentRoleAndGender.SetActive(true);
            if (mHairObjs != null) mHairObjs.SetActive(true);

            if (mUiBackBtnUp != null) mUiBackBtnUp.gameObject.SetActive(false);
            if (mBtnBack != null) mBtnBack.gameObject.SetActive(true);
            if (mBtnEnter != null) mBtnEnter.gameObject.SetActive(false);

            if (mBtnOK != null) mBtnOK.gameObject.SetActive(true);
        }
        else
        {
            if (mParentName != null) mParentName.SetActive(true);
            if (mParentRoleDescription != null) mParentRoleDescription.SetActive(true);
            if (mParentRoleAndGender != null) mParentRoleAndGender.SetActive(true);
            if (mHairObjs != null) mHairObjs.SetActive(true);

            if (mUiBackBtnUp != null) mUiBackBtnUp.gameObject.SetActive(true);
            if (mBtnBack != null) mBtnBack.gameObject.SetActive(false);
            if (mBtnEnter != null) mBtnEnter.gameObject.SetActive(false);

            if (mBtnOK != null) mBtnOK.gameObject.SetActive(true);
        }

    }
    #endregion

    #region 处理GameStateManager逻辑
    // 创角界面显示相关操作，进入界面时
    public override void OnShow(object showParam = null)
    {
        // Applies the isAwake defaults once after Awake, then either goes straight to OnShow2 or
        // loads the configured login scene first.
        Singleton<AutoBattleManager>.GetInstance().CheckScene(null);
        if (isAwake)
        {
            mCurrentSex = Common.ESex.Female;
            if (mRoleButtonWX != null)
            {
                mRoleButtonWX.pressed = true;
            }
            isAwake = false;
        }

        // Without scene settings, with the scene disabled, or with no scene name, the screen shows
        // at once without a scene.
        if (xyjClient.mLoginSceneSetting == null || null == xyjClient.mLoginSceneSetting.CreateScene
            || !xyjClient.mLoginSceneSetting.CreateScene.SceneEnable
            || string.IsNullOrEmpty(xyjClient.mLoginSceneSetting.CreateScene.SceneName))
        {
            OnShow2();
            return;
        }

        TextFileHolder holder = ResourceConfigManager.instance.GetConfig(
            xyjClient.mLoginSceneSetting.CreateScene.SceneName);

        // A scene name with no resource config also falls back to showing at once.
        if (null == holder)
        {
            OnShow2();
            return;
        }

        // The panel stays hidden until OnSceneShow re-enables it.
        if (mPanel != null)
        {
            mPanel.enabled = false;
        }

        mScene = SceneManager.Instance.LoadLoginScene(
            xyjClient.mLoginSceneSetting.CreateScene.SceneName, OnSceneShow);

        // Prefills a name while the scene loads, or requests one using the current sex when none
        // is cached.
        string RandomName = FenteDex.Singleton<GameClient>.GetInstance().
            getRandomName(true);
        if (string.IsNullOrEmpty(RandomName))
        {
            int labelID = xyjClient.Setting.RandomRoleName != null ? xyjClient.Setting.RandomRoleName.RandomRoleNameCount : nameCount;
            Singleton<GameStateManager>.GetInstance().GetRandomRoleName((int)mCurrentSex, labelID);
        }
        else
        {
            if (null != mNameInput)
            {
                mNameInput.text = RandomName;
            }
        }
    }

    void OnSceneShow()
    {
        //关闭加载完场景的界面
        GameUIPanelBase window=GameUIManager.instance.GetWindow("PLS_LoadScene");
        // Closes the scene-loading window, then closes the load if this scene is SceneManager's
        // current one, or releases the handle otherwise.
        if (window != null)
        {
             GameUIManager.instance.ShowWindow("PLS_LoadScene", false);
        }          
        //关闭场景加载界面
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
        // The camera is placed from CreateScene settings, which OnShow checked before starting the
        // load.
        mPanel.enabled = true;
        if (Camera.main != null)
        {
            Camera.main.transform.position = new Vector3((float)xyjClient.mLoginSceneSetting.CreateScene.CamPosX,
                (float)xyjClient.mLoginSceneSetting.CreateScene.CamPosY,
                (float)xyjClient.mLoginSceneSetting.CreateScene.CamPosZ);

            Camera.main.transform.rotation = Quaternion.Euler((float)xyjClient.mLoginSceneSetting.CreateScene.CamRotX,
                (float)xyjClient.mLoginSceneSetting.CreateScene.CamRotY,
                (float)xyjClient.mLoginSceneSetting.CreateScene.CamRotZ);
        }

        OnShow2();
    }

    void UpdateSceneObjs()
    {
        // Shows or hides the main camera's children named in ObjStates; null entries and names
        // that are not found are skipped.
        if (xyjClient.mLoginSceneSetting == null || xyjClient.mLoginSceneSetting.CreateScene == null)
        {
            return;
        }
        List<ObjState> objStates = xyjClient.mLoginSceneSetting.CreateScene.ObjStates;
        if (objStates == null || null == Camera.main || null == Camera.main.transform)
        {
            return;
        }

        for (int i = 0; i < objStates.Count; ++i)
        {
            ObjState os = objStates[i];
            if (os == null)
            {
                continue;
            }
            Transform tran = Camera.main.transform.FindChild(os.ObjName);
            if (tran != null)
            {
                tran.gameObject.SetActive(os.IsActive);
            }
        }
    }
    /// <summary>
    /// Final step of showing the screen, reached directly or after the scene loads. It returns to
    /// role selection, arms IsFirst for Update and resets every saved hair choice to 0.
    /// </summary>
    public void OnShow2()
    {
        //显示场景对象
        UpdateSceneObjs();

        mCurrentState = TCreatePlayerState.SelectRoleAndGender;
        IsFirst = true;

        if (mHairMap != null)
        {
            for (int i = 0; i < (int)Common.ERole.NB_ROLES; i++)
            {
                for (int j = 0; j < (int)Common.ESex.nbSex; j++)
                {
                    mHairMap[i][j] = 0;
                }
            }
        }

    }
    // 创角界面显示相关操作，推出界面时
    public override void OnClose()
    {
        // Strips the current model's effects and releases entities whose instance never appeared,
        // before RemoveEntity clears the whole table.
        if (mCurrentPlayer != null)
            mCurrentPlayer.RemoveAllAttachedFX();

        for (int i = 1; i < (int)Common.ERole.NB_ROLES; i++)
        {
            for (int j = 0; j < (int)Common.ESex.nbSex; j++)
            {
                PlayerEntity player = mEntityMap[i][j];
                if (player != null && (player.GetInstance() == null || null == player.GetInstance().InstanceObject))
                {
                    player.OnRemoveOldEntity();
                }
            }
        }

        // Ends any drag and resets the last active model's local rotation to 90 degrees of yaw.
        mSlippageEnable = false;
        if (mPlayerTran != null)
        {
            mPlayerTran.localRotation = Quaternion.Euler(0, 90f, 0f);
        }

        GameUIManager.instance.ShowWindow("PZo_Zone", false);


        // Resetting the last-shown pair makes the next ChangeCharacter run even for the same role
        // and sex.
        mOldSex = Common.ESex.NoSex;
        mOldRole = Common.ERole.unknown;
        // Emptying the table makes every model rebuild the next time the screen opens.
        RemoveEntity();
        NGUITools.SetAudioListener(null);
    }
    // 创角界面显示相关操作，创角界面移除时
    public override void OnRemove()
    {
        // Undoes what Awake set up: EasyTouch subscriptions, client event handlers, the button and
        // tab callbacks and the cached references.
        isAwake = false;

        EasyTouch.On_SlippageStart -= OnEasyTouchDragStart;
        EasyTouch.On_Slippage -= OnEasyTouchDrag;
        EasyTouch.On_SlippageEnd -= OnEasyTouchDragEnd;


        RemoveEntity();
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GECreateCharError, CBShowCharErrorInfo);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFillRoleName, ImpulseFillRoleName);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GELoginEndCreatePlayer, OnLoginEndCreatePlayer);
        if (mPlayerParent != null)
        {
            // A SpinWithMouse component found under the player parent has its whole game object
            // destroyed.
            SpinWithMouse spin = mPlayerParent.GetComponentInChildren<SpinWithMouse>();
            if (spin != null)
            {
                Destroy(spin.gameObject);
            }
        }


        for (int row = 0; row < (int)Common.ERole.NB_ROLES; row++)
        {
            for (int sex = 0; sex < (int)Common.ESex.nbSex; sex++)
            {
                if (mEntityMap == null)
                    break;

                if (mEntityMap[row][sex] != null)
                {
                    CharacterController controller
                        = mEntityMap[row][sex].GetInstance().CharacterController;
                    if (null == controller)
                    {
                        continue;
                    }
                    controller.radius = mPlayerContorlRadius[row][sex];
                }
            }
        }


        if (mBtnBack != null)
        {
            mBtnBack.OnButtonClick = null;
        }

        if (mBtnEnter != null)
        {
            mBtnEnter.OnButtonClick = null;
        }

        if (mBtnRandomName != null)
        {
            mBtnRandomName.OnButtonClick = null;
        }

        if (mRoleButtonWX != null)
        {
            mRoleButtonWX.OnClickHandler = null;
        }

        if (mRoleButtonXY != null)
        {
            mRoleButtonXY.OnClickHandler = null;
        }

        if (mRoleButtonWL != null)
        {
            mRoleButtonWL.OnClickHandler = null;
        }

        if (mRoleButtonFY != null)
        {
            mRoleButtonFY.OnClickHandler = null;
        }

        if (mSexButtonFemale != null)
        {
            mSexButtonFemale.OnClickHandler = null;
        }

        if (mSexButtonMale != null)
        {
            mSexButtonMale.OnClickHandler = null;
        }

        // After this, RemoveEntity returns at once.
        mEntityMap = null;

        mRoleSpriteMap.Clear();

        mTmpStringBuffer.Length = 0;

        mWindow = null;
        mParentRoleAndGender = null;
        mParentRoleDescription = null;
        mParentName = null;
        mPlayerParent = null;
        mRoleButtonWX = null;
        mRoleButtonWL = null;
        mRoleButtonXY = null;
        mRoleButtonFY = null;
        mSexButtonMale = null;
        mSexButtonFemale = null;
        mBtnRandomName = null;
        mBtnOK = null;
        mBtnEnter = null;
        mBtnBack = null;
        mCurrentPlayer = null;
        mSpinSpriteName.Clear();
        mRolePoetrySpriteName.Clear();
    }

    //  移除创角界面已被创建的实体
    void RemoveEntity()
    {
        // Deactivates and removes each cached entity and empties its cell, so GetPlayer builds a
        // fresh one next time.
        if (mEntityMap == null)
            return;

        for (int iRole = 0; iRole < (int)Common.ERole.NB_ROLES; iRole++)
        {
            for (int iSex = 0; iSex < (int)Common.ESex.nbSex; iSex++)
            {
                PlayerEntity entity = mEntityMap[iRole][iSex];
                if (entity != null)
                {
                    entity.SetActive(false);
                    entity.OnRemoveOldEntity();
                    mEntityMap[iRole][iSex] = null;
                }
            }
        }
    }

    #endregion

    #region 功能

    /// <summary>
    /// Handler for GEFillRoleName. It writes whatever GameClient returns for the same flag used in
    /// OnRandomNameClicked, including an empty string.
    /// </summary>
    void ImpulseFillRoleName(ClientEvent eve)
    {
        if (null != mNameInput)
        {
            string randomeName = FenteDex.Singleton<GameClient>.GetInstance().
                getRandomName((uint)mCurrentSex == FenteDex.Singleton<GameClient>.GetInstance().mRolesex);

            mNameInput.text = randomeName;
        }
    }

    // 显示玩家还没有解锁对应职业
    void ThrowRoleProgressing()
    {
        // Shows the message for the ROLE_PROGRESSING code when a locked role and sex pair is
        // picked.
        RSingleton<Common.MessageCodeMgr>.Instance.ShowMessage("ROLE_PROGRESSING");
    }

    // 改变每个角色背景装备与线条
    void ChangeUITabSprite()
    {
        // Highlights the current role's slot if one exists; the loop resets every other non-null
        // slot. For example, with slot 2 current, slot 2 gets hover names and slots 1 and 3 get
        // normal names with their backgrounds hidden.
        if (mUITabElement[(int)mCurrentRole] != null)
        {
            if (mUITabElement[(int)mCurrentRole].EquipSprite != null)
                mUITabElement[(int)mCurrentRole].EquipSprite.spriteName = mUITabElement[(int)mCurrentRole].EquipSpriteHoverName;

            if (mUITabElement[(int)mCurrentRole].LineSprite != null)
                mUITabElement[(int)mCurrentRole].LineSprite.spriteName = mUITabElement[(int)mCurrentRole].LineSpriteHoverName;

            if (mUITabElement[(int)mCurrentRole].BGSprite != null)
                mUITabElement[(int)mCurrentRole].BGSprite.gameObject.SetActive(true);
        }

        // 关闭未选择的职业相关的图片
        for (int i = 0; i < mUITabElement.Length; i++)
        {
            if (i == (int)mCurrentRole) continue;
            if (mUITabElement[i] == null) continue;

            if (mUITabElement[i].EquipSprite != null)
                mUITabElement[i].EquipSprite.spriteName = mUITabElement[i].EquipSpriteNormalName;

            if (mUITabElement[i].LineSprite != null)
                mUITabElement[i].LineSprite.spriteName = mUITabElement[i].LineSpriteNormalName;

            if (mUITabElement[i].BGSprite != null)
                mUITabElement[i].BGSprite.gameObject.SetActive(false);
        }
    }

    private void OnEasyTouchDragStart(Gesture gesture)
    {
        // A drag arms rotation only when a custom joystick input exists and the drag starts
        // outside UI elements.
        if (Singleton<CustomManager>.GetInstance().CustomJoystickInput != null &&
            !Singleton<CustomManager>.GetInstance().CustomJoystickInput.screenPointInUI(gesture.startPosition))
        {
            mSlippageEnable = true;
        }
    }

    private void OnEasyTouchDrag(Gesture gesture)
    {
        if (!mSlippageEnable || mPlayerTran == null)
        {
            return;
        }
        // The yaw rotation is pre-multiplied, so it turns about the parent's Y axis by -0.5
        // degrees per pixel; a 20-pixel drag to the right turns the model by -10 degrees.
        mPlayerTran.localRotation = Quaternion.Euler(0, -0.5f * gesture.deltaPosition.x, 0) * mPlayerTran.localRotation;
    }
    private void OnEasyTouchDragEnd(Gesture gesture)
    {
        // Ends rotation until the next drag start outside the UI.
        mSlippageEnable = false;
    }

    #endregion
}
