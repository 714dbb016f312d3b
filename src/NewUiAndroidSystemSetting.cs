/*
 * Drives the system settings panel: Awake looks up child widgets by path under Anchor/Window and
 * wires their click and drag callbacks, and OnShow fills them from the audio, visibility, quality,
 * mail and login managers. Each callback then pushes its change straight back to the matching
 * manager. The visible-player count is the exception: it lives in mDisPlayPlayerNum and is written
 * to PlayerPrefs only in OnClose. OnShow relies on the fields Awake bound, and each refresh step
 * that touches a widget skips it when it was not found. A clock label is refreshed every frame in
 * Update.
 */
using UnityEngine;
using Common;
using T3StringManager;
using FenteDex;

/// <summary>
/// 系统设置面板
/// </summary>
public class NewUIAndroidSystemSetting : GameUIPanelBase
{
    ExUIButton mButtonClose;

    GameObject mWindow;

    GameObject mParentAbout;
    ExUIButton mOnlineGM;
    ExUIButton mBBS;
    ExUIButton mAssistant;
    ExUIButton mUserCentral;
    ExUIButton mAnnounce;
    ExUIButton mMail;
    ExUIButton mReturnLogin;
    ExUIButton mQuit;

    ExUIRichLabel mCurrentDateLabel;
    UILabel mMailCount;
    GameObject mMailRedIcon;

    GameObject mParentSetting;

    ExUISlicedProgress mAudio;
    ExUISlicedProgress mMusic;

    ExUICheckbox mJoystickChkBox;
    ExUICheckbox mTouchChkBox;
    /// <summary>
    /// True for touch-screen movement and false for joystick; loaded from the T3.PLAYERTOUCHMOVE
    /// preference in InitValue and flipped by the two checkboxes, which are kept mutually
    /// exclusive.
    /// </summary>
    bool isTouch = true;

    //显示特效
    ExUICheckbox mHideFx;

    //显示玩家姓名

    ExUICheckbox mHideName;

    //显示宠物
    ExUICheckbox mHidePet;

    //接收玩家消息
    ExUICheckbox mHideAnnouncement;

    //接收推送消息
    ExUICheckbox mHidePushMsg;

    /// <summary>
    /// Visible-player count being edited; seeded from EntityVisibilityManager in InitValue, stepped
    /// by the +/- buttons within the manager's min and max, and saved under T3.VISIBLEPLAYER in
    /// OnClose.
    /// </summary>
    int mDisPlayPlayerNum = 0;

    UILabel mDisPlayPlayerLabel;

    UILabel mFrameQuality;


    // 增加账户系统.


    UILabel mAccountLabelValue;
    UILabel mUIDValue;
    UILabel mUserIDValue;
    UILabel mServerLblValue;
    UILabel mQQGroupLblValue;
    UILabel mWeixinLblValue;
    UILabel mClientVersionLabelValue;


    private static NewUIAndroidSystemSetting _Instance = null;

    /// <summary>
    /// Reply marker for the GM window; InitValue enables it when the T3.GMReply preference is 2,
    /// and OnGMClicked hides it again.
    /// </summary>
    UISprite mGMReplay;

    public static NewUIAndroidSystemSetting GetInstance()
    {
        return _Instance;
    }


    public NewUIAndroidSystemSetting()
    {
    }

    /// <summary>
    /// 控件绑定
    /// </summary>    
    void Awake()
    {
        // Every later lookup is relative to this window, so if it is missing Awake returns before
        // any widget or callback is bound and all widget fields stay null.
        mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window");

        if (mWindow == null)
        {
            return;
        }

        //关于
        mParentAbout = ObjectCommon.GetChild(mWindow, "about");
        mButtonClose = ObjectCommon.GetChildExUIButton(mWindow, "lv0/bqiut");
        if (mButtonClose != null)
        {
            mButtonClose.OnButtonClick = OnCloseClicked;
        }
        mAccountLabelValue = ObjectCommon.GetChildUILabel(mWindow, "setting/l7");
        mUIDValue = ObjectCommon.GetChildUILabel(mWindow, "setting/l8");
        mUserIDValue = ObjectCommon.GetChildUILabel(mWindow, "setting/l7");

  

        mServerLblValue = ObjectCommon.GetChildUILabel(mWindow, "setting/l9");
        mQQGroupLblValue = ObjectCommon.GetChildUILabel(mWindow, "setting/l10");
        mWeixinLblValue = ObjectCommon.GetChildUILabel(mWindow, "setting/l11");
        mClientVersionLabelValue = ObjectCommon.GetChildUILabel(mWindow, "setting/l12");

        mCurrentDateLabel = ObjectCommon.GetChildRichLabel(mWindow, "setting/rl1");

        mFrameQuality = ObjectCommon.GetChildUILabel(mWindow, "xianshi/b6/l1");
        // Cleared so no placeholder text shows until ShowFrameQuality writes the level name during
        // OnShow.
        if (mFrameQuality != null)
            mFrameQuality.text = string.Empty;

        //设置界面
        mParentSetting = ObjectCommon.GetChild(mWindow, "setting");
        if (mParentSetting != null)
        {
            // pb1 drives scene music and pb2 drives sound effects; each applies the volume live
            // while dragging and once more with the slider's final value when the drag ends.
            mMusic = ObjectCommon.GetChildComponent<ExUISlicedProgress>(mParentSetting, "pb1");

            if (mMusic != null)
            {
                mMusic.onDragFinished = OnDragChangeMusicParam;
                mMusic.onDragSlider = OnDragChangeMusic;
            }

            mAudio = ObjectCommon.GetChildComponent<ExUISlicedProgress>(mParentSetting, "pb2");

            if (mAudio != null)
            {
                mAudio.onDragSlider = OnDragChangeAudio;
                mAudio.onDragFinished = OnDragChangeAudioParam;
            }

            //遥感
            mJoystickChkBox = ObjectCommon.GetChildComponent<ExUICheckbox>(mWindow, "setting/b7/t_type1");
            if (mJoystickChkBox != null)
            {
                mJoystickChkBox.onClickEvent = OnClickJoystaickChkBox;
            }

            //触屏
            mTouchChkBox = ObjectCommon.GetChildComponent<ExUICheckbox>(mWindow, "setting/b7/t_type2");
            if (mTouchChkBox != null)
            {
                mTouchChkBox.onClickEvent = OnClickTouchChkBox;
            }
        }

        // The + and - buttons step the visible-player count by the manager's change rate, and the
        // label at xianshi/b2/l1 shows the result.
        ExUIButton incDisPlayerBtn = ObjectCommon.GetChildExUIButton(mWindow, "xianshi/b2/b+");
        if (incDisPlayerBtn != null)
        {
            incDisPlayerBtn.OnButtonClick = OnIncDisplayPlayerClick;
        }

        ExUIButton reduceDisPlayerBtn = ObjectCommon.GetChildExUIButton(mWindow, "xianshi/b2/b-");
        if (reduceDisPlayerBtn != null)
        {
            reduceDisPlayerBtn.OnButtonClick = OnReduceDisplayPlayerClick;
        }

        mDisPlayPlayerLabel = ObjectCommon.GetChildUILabel(mWindow, "xianshi/b2/l1");

        mHideFx = ObjectCommon.GetChildComponent<ExUICheckbox>(mWindow, "xianshi/b1");
        if (mHideFx != null)
        {
            mHideFx.onClickEvent = OnClickHideFx;
        }

        mHideName = ObjectCommon.GetChildComponent<ExUICheckbox>(mWindow, "xianshi/b3");
        if (mHideName != null)
        {
            mHideName.onClickEvent = OnClickHideName;
        }

        mHidePet = ObjectCommon.GetChildComponent<ExUICheckbox>(mWindow, "xianshi/b4");
        if (mHidePet != null)
        {
            mHidePet.onClickEvent = OnClickHidePet;
        }

        mHideAnnouncement = ObjectCommon.GetChildComponent<ExUICheckbox>(mWindow, "xianshi/b5");
        if (mHideAnnouncement != null)
        {
            mHideAnnouncement.onClickEvent = OnHidePlayerMsgClick;
        }

        mHidePushMsg = ObjectCommon.GetChildComponent<ExUICheckbox>(mWindow, "xianshi/b6");
        if (mHidePushMsg != null)
        {
            mHidePushMsg.Active(false);
            mHidePushMsg.Active(true);
            mHidePushMsg.onClickEvent = OnHidePushMsgClick;
        }

        // b- lowers quality by raising the level number and b+ raises quality by lowering it; both
        // sit under the same xianshi/b6 node as the quality label.
        ExUIButton LowerFrameQualityButton = ObjectCommon.GetChildExUIButton(mWindow, "xianshi/b6/b-");

        if (LowerFrameQualityButton != null)
        {
            LowerFrameQualityButton.OnButtonClick = LowerFrameQuality;
        }
        ExUIButton EnhanceFrameQualityButton = ObjectCommon.GetChildExUIButton(mWindow, "xianshi/b6/b+");

        if (EnhanceFrameQualityButton != null)
        {
            EnhanceFrameQualityButton.OnButtonClick = EnhanceFrameQuality;
        }
        /////////////////////////////////////////////////////////////关于界面
        if (mParentAbout != null)
        {
            //GM内容
            mOnlineGM = ObjectCommon.GetChildExUIButton(mParentAbout, "b7");
            if (mOnlineGM != null)
            {
                mOnlineGM.OnButtonClick = OnGMClicked;
            }

            //玩家论坛
            mBBS = ObjectCommon.GetChildExUIButton(mParentAbout, "b2");
            if (mBBS != null)
            {
                mBBS.OnButtonClick = OnBBSClicked;
            }

            //助手界面
            mAssistant = ObjectCommon.GetChildExUIButton(mParentAbout, "b5");

            if (mAssistant != null)
            {
                mAssistant.OnButtonClick = OnAssistantClicked;
            }

            // The user-center button is wired and shown, or disabled, according to the platform
            // config in PlatformUserState.
            GameObject parantUserState = ObjectCommon.GetChild(mParentAbout, "b6");
            PlatformUserState(parantUserState);


            //游戏公告
            mAnnounce = ObjectCommon.GetChildExUIButton(mParentAbout, "b8");
            if (mAnnounce != null)
            {
                mAnnounce.OnButtonClick = OnAnnounceButtonClick;
            }
            //游戏邮件
            mMail = ObjectCommon.GetChildExUIButton(mParentAbout, "b1");
            if (mMail != null)
            {
                mMail.OnButtonClick = OnMailClicked;
            }

            // The mail badge starts empty and hidden; ShowMailCount fills it on each OnShow.
            mMailCount = ObjectCommon.GetChildUILabel(mParentAbout, "b1/l1");
            if (mMailCount != null)
            {
                mMailCount.text = string.Empty;
            }

            mMailRedIcon = ObjectCommon.GetChild(mParentAbout, "b1/s1");
            if (mMailRedIcon != null)
            {
                mMailRedIcon.gameObject.SetActive(false);
            }

            //切换账号
            mReturnLogin = ObjectCommon.GetChildExUIButton(mParentAbout, "b4_i");
            if (mReturnLogin != null)
            {
                mReturnLogin.OnButtonClick = OnReturnLoginClicked;
            }

            //退出游戏
            mQuit = ObjectCommon.GetChildExUIButton(mParentAbout, "b3_a");
            if (mQuit != null)
            {
                mQuit.OnButtonClick = OnQuitConfirm;
            }
        }
    }

    /// <summary>
    /// Reformats the time from CountDownManager as HH:mm:ss every frame, so the clock label keeps
    /// ticking while the panel is active.
    /// </summary>
    void Update()
    {
        if (mCurrentDateLabel != null)
        {
            uint NowTime = Singleton<CountDownManager>.GetInstance().GetTimeNow();
            string str = string.Empty;
            ClientRTextSupport.GetLocalTimeRTextEx(NowTime, ClientRTextSupport.TDateTimeType.enDateTimeHHmmss, ref str);
            mCurrentDateLabel.text = str;
        }
    }

    #region 操作
    private void OnQuitConfirm()
    {
        // Quitting is delegated by message to a scene object named Main; if no such object exists,
        // the click does nothing.
        GameObject obj = GameObject.Find("Main");
        if (obj != null)
        {
            obj.SendMessage("OnQuitGame", string.Empty);
        }
    }

    private void OnCloseClicked()
    {
        GameUIManager.instance.ShowWindow("PAb_About", false, null, null);
    }

    private void OnGMClicked()
    {
        // Opening the GM window clears the reply marker and resets T3.GMReply to 0, so InitValue
        // will not show the marker again until the preference becomes 2.
        GameUIManager.instance.ShowWindow("PAG_AskGM", true, null, null);

        if (mGMReplay != null)
            mGMReplay.enabled = false;
        PlayerPrefs.SetInt("T3.GMReply", 0);
    }


    /// <summary>
    /// 游戏公告
    /// </summary>
    private void OnAnnounceButtonClick()
    {
        GameUIManager.instance.ShowWindow("PAN_Announcement", true, null, null);
    }

    private void OnChangeAccountClicked()
    {
        ReturnLoginManager.instance.ExitAndLogin();
    }

    private void OnAssistantClicked()
    {
        GameUIManager.instance.ShowWindow("PAs_Assistant", true, null, null);
    }

    private void OnBBSClicked()
    {
        Singleton<GameClient>.GetInstance().OpenBBS(null);
    }

    #endregion

    #region 基本设置

    /// <summary>
    /// 拖动改变Music
    /// </summary>
    /// <param name="volume"></param>
    private void OnDragChangeMusic(float volume)
    {
        // Called continuously during the drag, so the music volume follows the slider in real
        // time.
        Singleton<AudioManager>.GetInstance().ChangeSceneMusicVolume(volume);
    }

    private void OnDragChangeAudio(float volume)
    {
        Singleton<AudioManager>.GetInstance().ChangeAudioVolume(volume);
    }

    /// <summary>
    /// 拖动后改变Music
    /// </summary>
    private void OnDragChangeMusicParam()
    {
        // Called when the drag ends; it reapplies the slider's settled value so the final volume
        // matches what the slider shows.
        Singleton<AudioManager>.GetInstance().ChangeSceneMusicVolume(mMusic.value);
    }

    /// <summary>
    /// 拖动后改变音效
    /// </summary>
    private void OnDragChangeAudioParam()
    {
        Singleton<AudioManager>.GetInstance().ChangeAudioVolume(mAudio.value);
    }

    /// <summary>
    /// When the platform config enables the user center, the button opens the SDK user center and
    /// its object is activated; otherwise the button is only disabled, and the object's active
    /// state is left as it is.
    /// </summary>
    public void PlatformUserState(GameObject obj)
    {
        if (obj == null) return;

        ExUIButton btn = obj.GetComponent<ExUIButton>();

        if(xyjClient.mADIDConfg.ShowUserCenter)
        {
            if (btn!=null)
            {
                btn.OnButtonClick = OnPlatformUser;
            }

            ObjectCommon.SetObjActive(obj, true);
        }
        else
        {
            if (btn != null)
                btn.disable = true;
        }
    }

    void OnGUI()
    {
    }
    #endregion

    #region 呈现界面
    /// <summary>
    /// Refreshes every widget from current manager state each time the panel is shown, then updates
    /// the mail badge and the quality label.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        InitValue();

        ShowMailCount();
        ShowFrameQuality();
    }


    /// <summary>
    /// 显示帧率平滑值
    /// </summary>
    private void ShowFrameQuality()
    {
        if (mFrameQuality == null)
        {
            return;
        }

        // Levels map 0 to high, 1 to medium, 2 to low and 3 to very low; any other value leaves
        // the label's previous text unchanged.
        int iLevel = HardWareQuality.GetWillLevel();

        if (iLevel == 0)
        {
            mFrameQuality.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("HighQuality");
        }
        else if (iLevel == 1)
        {
            mFrameQuality.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("MediumQuality");
        }
        else if (iLevel == 2)
        {
            mFrameQuality.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("LowQuality");
        }
        else if (iLevel == 3)
        {
            mFrameQuality.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("VeryLowQuality");
        }
    }

    public void InitValue()
    {
        // The contact lines are filled only when the platform config and its contact block both
        // exist; otherwise they keep their previous text.
        if ((xyjClient.mPlatFormCfg != null)
            && (xyjClient.mPlatFormCfg.mContact != null))
        {
            if (mWeixinLblValue != null)
            {
                mWeixinLblValue.text = xyjClient.mPlatFormCfg.mContact.Weixin;
            }

            if (mQQGroupLblValue != null)
            {
                mQQGroupLblValue.text = xyjClient.mPlatFormCfg.mContact.QQGroup;
            }
        }



        if (mServerLblValue != null)
        {
            mServerLblValue.text = RealSingleton<ServiceManager>.GetInstance().GetActiveSrvName();
        }

        // A stored GM-reply state of 2 turns the reply marker on; other values leave it in its
        // current state.
        if (PlayerPrefs.HasKey("T3.GMReply"))
        {
            int mGMState = PlayerPrefs.GetInt("T3.GMReply");
            if (mGMState == 2)
                if (mGMReplay != null)
                    mGMReplay.enabled = true;
        }
        if (mMusic != null)
        {
            mMusic.value = Singleton<AudioManager>.GetInstance().GetSceneMusicVolume();
        }

        if (mAudio != null)
        {
            mAudio.value = Singleton<AudioManager>.GetInstance().GetAudioVolume();
        }

        if (mDisPlayPlayerLabel != null)
        {
            // Cached here because the +/- handlers step from this value rather than re-reading the
            // manager.
            mDisPlayPlayerNum = EntityVisibilityManager.GetInstance().GetCurrentDisplayConfig();
            mDisPlayPlayerLabel.text = mDisPlayPlayerNum.ToString();
        }

        if (mHidePet != null)
        {
            mHidePet.isChecked = PetVisibilityManager.GetInstance().GetHidePet();
        }

        if (mHideFx != null)
        {
            mHideFx.isChecked = HardWareQuality.GetHideFX();
        }

        if (mHideName != null)
        {
            mHideName.isChecked = EntityVisibilityManager.GetInstance().IsShowName();
        }

        if (mHideAnnouncement != null)
        {
            // Stored as "True" or "False" by OnHidePlayerMsgClick; a missing preference reads as
            // false.
            bool isHide = SysSetPlayerPrefsManager.GetInstance().GetSysConfigBool("T3.HIDEPLYMSG");
            mHideAnnouncement.isChecked = isHide;
        }

        string state = "T3.PLAYERTOUCHMOVE";

        // Touch mode is read from preferences and applied to CustomManager on every show, even
        // when the checkboxes are missing; a missing preference reads as false and selects
        // joystick mode.
        isTouch = SysSetPlayerPrefsManager.GetInstance().GetSysConfigBool(state);

        //触屏
        CustomManager.GetInstance().SetTouchMove(isTouch);

        if (mJoystickChkBox != null && mTouchChkBox != null)
        {
            // The two checkboxes always take opposite states; for example, isTouch false checks
            // joystick and unchecks touch.
            if (!isTouch)
            {
                mJoystickChkBox.isChecked = true;
                mTouchChkBox.isChecked = false;
            }
            else
            {
                mJoystickChkBox.isChecked = false;
                mTouchChkBox.isChecked = true;
            }
        }

        if (mUserIDValue != null)
        {
            CharSummary summary = Singleton<GameClient>.GetInstance().GetSelectChar();

            // With no selected character the method returns here, so the account ID, version and
            // push-message widgets below are not refreshed on this show.
            if (summary == null)
            {
                mUserIDValue.text = string.Empty;
                return;
            }

            mUserIDValue.text = summary.RoleID.ToString();
        }

        // 设置账户ID.
        if (mUIDValue != null)
        {
            mUIDValue.text = LoginManager.GetInstance().UserId.ToString();
        }

        if (mClientVersionLabelValue != null)
        {
            int sss = PlayerPrefs.GetInt(xyjClient.GetResVersionName());
            // The version label shows the app version text from the resource version data.
            mClientVersionLabelValue.text = xyjClient.mResVersion.AppVersionTxt;
        }


        if (mHidePushMsg != null)
        {
            mHidePushMsg.isChecked = PushMsgManger.GetInstance().GetHidePushMsg();
        }
    }



    private void OnReturnLoginClicked()
    {
        // The PGS_GuajiSetting panel is hidden first if it is visible, and then the
        // return-to-login request is made.
        if (GameUIManager.instance.IsPanelVisible("PGS_GuajiSetting"))
        {
            GameUIManager.instance.ShowWindow("PGS_GuajiSetting", false, null, null);
        }
        ReturnLoginManagerEx.GetInstance().RequestReturn2Login();
    }

    private void OnMailClicked()
    {
        GameUIManager.instance.ShowWindow("PMa_Mail", true, null, null);
    }

    /// <summary>
    /// Zero or a negative unread count hides the red dot and blanks the count; for example, 3
    /// unread shows the dot and the text "3".
    /// </summary>
    private void ShowMailCount()
    {
        int mailUnReadCount = MailManager.GetInstance().GetMailUnReadNB();
        if (mMailRedIcon != null)
        {
            if (mailUnReadCount <= 0)
            {
                mMailRedIcon.SetActive(false);
            }
            else
            {
                mMailRedIcon.SetActive(true);
            }
        }

        if (mMailCount != null)
        {
            if (mailUnReadCount <= 0)
            {
                mMailCount.text = string.Empty;
            }
            else
            {
                mMailCount.text = mailUnReadCount.ToString();
            }
        }
    }
    #endregion

    #region 组件事件
    /// <summary>
    /// 退出游戏
    /// </summary>
    private void OnQuietConfirm()
    {
        GameObject obj = GameObject.Find("Main");
        if (obj != null)
        {
            obj.SendMessage("OnQuitGame", string.Empty);
        }
    }

    /// <summary>
    /// 点击摇杆方式
    /// </summary>
    private void OnClickJoystaickChkBox()
    {
        // Checking joystick sets isTouch false and unchecks touch, and unchecking it does the
        // reverse; the resulting mode is then applied to CustomManager.
        if (mJoystickChkBox == null || mTouchChkBox == null)
            return;
        if (mJoystickChkBox.isChecked)
        {
            isTouch = false;
            mTouchChkBox.isChecked = false;
        }
        else
        {
            isTouch = true;
            mTouchChkBox.isChecked = true;
        }

        CustomManager.GetInstance().SetTouchMove(isTouch);
    }

    /// <summary>
    /// 触屏
    /// </summary>
    private void OnClickTouchChkBox()
    {
        // Mirror of the joystick handler: the touch checkbox state becomes isTouch, and the
        // joystick checkbox takes the opposite state.
        if (mJoystickChkBox == null || mTouchChkBox == null)
            return;
        if (mTouchChkBox.isChecked)
        {
            isTouch = true;
            mJoystickChkBox.isChecked = false;
        }
        else
        {
            isTouch = false;
            mJoystickChkBox.isChecked = true;
        }

        CustomManager.GetInstance().SetTouchMove(isTouch);
    }

    /// <summary>
    /// Ignored at or above the maximum; otherwise steps up by the change rate and clamps. For
    /// example, count 18, rate 5 and max 20 gives 23, which is clamped to 20.
    /// </summary>
    private void OnIncDisplayPlayerClick()
    {
        int maxPlayerNum = EntityVisibilityManager.GetInstance().GetDisplayerSettingPlayerMax();


        if (mDisPlayPlayerNum >= maxPlayerNum)
        {
            return;
        }

        mDisPlayPlayerNum += EntityVisibilityManager.GetInstance().GetDisplayerChangeRate();

        if (mDisPlayPlayerNum > maxPlayerNum)
        {
            mDisPlayPlayerNum = maxPlayerNum;
        }

        if (mDisPlayPlayerLabel != null)
            mDisPlayPlayerLabel.text = mDisPlayPlayerNum.ToString();

        //同时改变人物优化效果
        EntityVisibilityManager.GetInstance().SetMaxSeenPlayerNum(mDisPlayPlayerNum);

    }

    /// <summary>
    /// Ignored at or below the minimum; otherwise steps down and clamps. For example, count 7, rate
    /// 5 and min 5 gives 2, which is raised to 5.
    /// </summary>
    private void OnReduceDisplayPlayerClick()
    {
        int minPlayerNum = EntityVisibilityManager.GetInstance().GetDisplayerSettingPlayerMin();

        if (mDisPlayPlayerNum <= minPlayerNum)
        {
            return;
        }

        mDisPlayPlayerNum -= EntityVisibilityManager.GetInstance().GetDisplayerChangeRate();
        if (mDisPlayPlayerNum < minPlayerNum)
        {
            mDisPlayPlayerNum = minPlayerNum;
        }

        if(mDisPlayPlayerLabel != null)
            mDisPlayPlayerLabel.text = mDisPlayPlayerNum.ToString();

        //同时改变人物优化效果
        EntityVisibilityManager.GetInstance().SetMaxSeenPlayerNum(mDisPlayPlayerNum);
    }

    // 隐藏特效
    private void OnClickHideFx()
    {
        if (mHideFx != null)
        {
            // The checkbox state is passed unchanged to SetParticleFxQuality.
            HardWareQuality.SetParticleFxQuality(mHideFx.isChecked);
        }
    }

    // 隐藏玩家宠物
    private void OnClickHidePet()
    {
        if (mHidePet != null)
        {
            PetVisibilityManager.GetInstance().SetHidePet(mHidePet.isChecked);
        }
    }

    //接收及隐藏消息
    private void OnHidePlayerMsgClick()
    {
        if (mHideAnnouncement != null)
        {
            // Written as bool.ToString ("True" or "False") and saved immediately, which matches
            // the way GetSysConfigBool reads it back in InitValue.
            PlayerPrefs.SetString("T3.HIDEPLYMSG", mHideAnnouncement.isChecked.ToString());
            PlayerPrefs.Save();
        }
    }

    //接收及隐藏推送消息
    private void OnHidePushMsgClick()
    {
        PushMsgManger.GetInstance().SetHidePushMsg(mHidePushMsg.isChecked);
        if (mHidePushMsg != null)
        {
            PushMsgManger.GetInstance().SetHidePushMsg(mHidePushMsg.isChecked);

            //推送消息内容处理
            PushMsgManger.GetInstance().UpdatePushMsg();
        }
    }


    // 隐藏玩家名字
    private void OnClickHideName()
    {
        if (mHideName != null)
        {
            // InitValue seeds this checkbox from IsShowName and this handler passes its state to
            // SetShowName, so checked means names are shown.
            EntityVisibilityManager.GetInstance().SetShowName(mHideName.isChecked);
        }
    }

    #endregion

    #region 帧率
    /// <summary>
    /// Higher level numbers mean lower quality; at 3 a notice is shown and nothing changes. For
    /// example, level 1 becomes 2, the label shows LowQuality, and the FrameQualityPrompt notice
    /// follows.
    /// </summary>
    private void LowerFrameQuality()
    {
        int level = HardWareQuality.GetWillLevel();
        if (level == 3)
        {

            MessageCodeMgr.GetInstance().ShowClauseText(StrMgrEx.GetInstance().GetStr("LowerFrameQuality"));
            return;
        }

        HardWareQuality.SetQualityLevel(level + 1);
        ShowFrameQuality();

        MessageCodeMgr.GetInstance().ShowClauseText(StrMgrEx.GetInstance().GetStr("FrameQualityPrompt"));

    }

    /// <summary>
    /// Decrements the level toward better quality; when the level already equals GetMaxQuality, a
    /// notice is shown and the level is left unchanged.
    /// </summary>
    private void EnhanceFrameQuality()
    {
        int level = HardWareQuality.GetWillLevel();
        if (level == HardWareQuality.GetMaxQuality())
        {
            MessageCodeMgr.GetInstance().ShowClauseText(StrMgrEx.GetInstance().GetStr("EnhanceFrameQuality"));

            return;
        }

        HardWareQuality.SetQualityLevel(level - 1);
        ShowFrameQuality();

        MessageCodeMgr.GetInstance().ShowClauseText(StrMgrEx.GetInstance().GetStr("FrameQualityPrompt"));
    }
	#endregion

    public override void OnClose()
    {
        //保存玩家可视范围值
        PlayerPrefs.SetString("T3.VISIBLEPLAYER", mDisPlayPlayerNum.ToString());
        PlayerPrefs.Save();
    }

    #region 析构
    /// <summary>
    /// Drops the panel's references to its containers and widgets.
    /// </summary>
    public override void OnRemove()
    {
        mWindow = null;
        mParentAbout = null;
        mParentSetting = null;

        mOnlineGM = null;
        mBBS = null;
        mAssistant = null;
        mUserCentral = null;
        mAnnounce = null;

        mMail = null;
        mReturnLogin = null;
        mQuit = null;

        mAudio = null;
        mMusic = null;
        mButtonClose = null;
        mCurrentDateLabel = null;
        mAudio = null;
        mMusic = null;
        mHideFx = null;
        mHideName = null;
        mHidePet = null;
        mHideAnnouncement = null;
        mHidePushMsg = null;
        mMailCount = null;
        mMailRedIcon = null;
        mFrameQuality = null;
    }
    #endregion

    /// <summary>
    /// Opens the platform SDK's user center; this handler is bound only when ShowUserCenter is
    /// enabled.
    /// </summary>
    private void OnPlatformUser()
    {
        PlatformManger.instance.SDKUserCenter();
    }
}
