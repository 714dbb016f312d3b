/*
 * Handles two parts of the job change. ChangeJonManager is a singleton: after Init it listens for
 * the change-job game event and reacts by asking to return to the login screen. ChangeJob is the
 * selection panel. On show it reads the player's current sex and role, resets pictures and
 * buttons, chooses a default selection and turns off the button for the player's current class.
 * Each role/sex button updates the selection, the matching picture and the role tab. Confirm
 * refuses while equipment is worn; otherwise it opens the confirmation panel with role and sex as
 * integer strings and hides itself.
 */
using UnityEngine;

/// <summary>
///  转职管理类
/// </summary>
public class ChangeJonManager : FenteDex.Singleton<ChangeJonManager>
{
    public ChangeJonManager()
    {
        bInited = false;
    }

    /// <summary>
    ///  初始化转职管理器
    /// </summary>
    public void Init()
    {
        // The flag makes repeated Init calls register the handler only once, until Release clears
        // it.
        if (bInited)
        {
            return;
        }
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEChangeJob, OnChangeJob);
        bInited = true;
    }

    /// <summary>
    ///  释放转职管理器
    /// </summary>
    public void Release()
    {
        // Release does not check bInited; it clears the flag and asks the event manager to remove
        // the handler in every case.
        bInited = false;
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEChangeJob, OnChangeJob);

    }

    /// <summary>
    ///  回调函数，转职回到登录界面
    /// </summary>
    private void OnChangeJob(ClientEvent eve)
    {
        // The event's contents are not read; any change-job event triggers the request to return
        // to login.
        ReturnLoginManagerEx.GetInstance().RequestReturn2Login();
    }
    private bool bInited;
}

/// <summary>
/// 选择转职界面
/// </summary>
public class ChangeJob : GameUIPanelBase
{
    public ChangeJob()
    {

    }

    private void Awake()
    {
        // The selection is reset to NoSex/NB_ROLES before the widget lookup, so it is defined even
        // if the window child is missing and Awake returns early.
        InitVariables();
        mWindow = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        if (null == mWindow)
        {
            return;
        }
        mBtnMaleWS = ObjectCommon.GetChildExUIButton(mWindow, "lv1/b1");
        if (null != mBtnMaleWS)
        {
            mBtnMaleWS.OnButtonClick = OnMaleWSClicked;
        }
        mBtnFemaleWS = ObjectCommon.GetChildExUIButton(mWindow, "lv1/b2");
        if (null != mBtnFemaleWS)
        {
            mBtnFemaleWS.OnButtonClick = OnFemaleWSClicked;
        }
        mBtnMaleXY = ObjectCommon.GetChildExUIButton(mWindow, "lv2/b1");
        if (null != mBtnMaleXY)
        {
            mBtnMaleXY.OnButtonClick = OnMaleXYClicked;
        }
        mBtnFemaleXY = ObjectCommon.GetChildExUIButton(mWindow, "lv2/b2");
        if (null != mBtnFemaleXY)
        {
            mBtnFemaleXY.OnButtonClick = OnFemaleXYClicked;
        }
        mBtnMaleWL = ObjectCommon.GetChildExUIButton(mWindow, "lv3/b1");
        if (null != mBtnMaleWL)
        {
            mBtnMaleWL.OnButtonClick = OnMaleWLClicked;
        }
        mBtnFemaleWL = ObjectCommon.GetChildExUIButton(mWindow, "lv3/b2");
        if (null != mBtnFemaleWL)
        {
            mBtnFemaleWL.OnButtonClick = OnFemaleWLClicked;
        }
        mBtnMaleFY = ObjectCommon.GetChildExUIButton(mWindow, "lv4/b1");
        if (null != mBtnMaleFY)
        {
            // The male FeiYu button is hidden and gets no click handler, so FeiYu can only be
            // chosen as female.
            mBtnMaleFY.Active(false);
        }
        mBtnFemaleFY = ObjectCommon.GetChildExUIButton(mWindow, "lv4/b2");
        if (null != mBtnFemaleFY)
        {
            mBtnFemaleFY.OnButtonClick = OnFemaleFYClicked;
        }
        mBtnConfirm = ObjectCommon.GetChildExUIButton(mWindow, "lv0/b1");
        if (null != mBtnConfirm)
        {
            mBtnConfirm.OnButtonClick = OnBtnConfirmClicked;
        }
        mBtnClose = ObjectCommon.GetChildExUIButton(mWindow, "lv0/back1/b_close");
        if (null != mBtnClose)
        {
            mBtnClose.OnButtonClick = OnBtnCloseClicked;
        }

        // 获取Sprite
        mPicMaleWS      = ObjectCommon.GetChild(mWindow, "lv1/s1", false);
        mPicFemaleWS    = ObjectCommon.GetChild(mWindow, "lv1/s2", false);
        mPicMaleXY      = ObjectCommon.GetChild(mWindow, "lv2/s1", false);
        mPicFemaleXY    = ObjectCommon.GetChild(mWindow, "lv2/s2", false);
        mPicMaleWL      = ObjectCommon.GetChild(mWindow, "lv3/s1", false);
        mPicFemaleWL    = ObjectCommon.GetChild(mWindow, "lv3/s2", false);
        mPicFemaleFY    = ObjectCommon.GetChild(mWindow, "lv4/s1", false);
        
        // 获取Tab
        mWSTab      = ObjectCommon.GetChildExUITab(mWindow, "lv0/t_wusheng");
        mXYTab      = ObjectCommon.GetChildExUITab(mWindow, "lv0/t_yixian");
        mWLTab      = ObjectCommon.GetChildExUITab(mWindow, "lv0/t_wulin");
        mFYTab      = ObjectCommon.GetChildExUITab(mWindow, "lv0/t_feiyu");

    }

    public override void OnShow(object showParam = null)
    {
        // The reset is overwritten a few lines below by the default selection; the current sex and
        // role come from the user entity each time the panel opens.
        InitVariables();
        FenteDex.UserEntity userEntity = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
        mCurrentSex     = userEntity.mPlayerSex;
        mCurrentRole    = userEntity.mPlayerRole;
        // 初始化界面交互状态
        mPicMaleWS.SetActive(false);
        mPicMaleXY.SetActive(false);
        mPicMaleWL.SetActive(false);
        mPicFemaleWS.SetActive(true);
        mPicFemaleXY.SetActive(true);
        mPicFemaleWL.SetActive(true);
        mPicFemaleFY.SetActive(true);

        mBtnMaleWS.Active(true);
        mBtnFemaleWS.Active(true);
        mBtnMaleXY.Active(true);
        mBtnFemaleXY.Active(true);
        mBtnMaleWL.Active(true);
        mBtnFemaleWL.Active(true);
        mBtnMaleFY.Active(false);
        mBtnFemaleFY.Active(true);
        // 默认选择项
        mSelectRole = Common.ERole.WuSheng;
        mSelectSex = Common.ESex.Female;
        mWSTab.pressed = true;

        // For a male player only the button of the current role is turned off, which blocks
        // choosing the same class again. Pictures stay on female. FeiYu needs no case because male
        // FeiYu is already off.
        if (Common.ESex.Male == mCurrentSex)
        {
            switch (mCurrentRole)
            {
                case Common.ERole.WuSheng:
                    mBtnMaleWS.Active(false);
                    break;
                case Common.ERole.XianYi:
                    mBtnMaleXY.Active(false);
                    break;
                case Common.ERole.WuLing:
                    mBtnMaleWL.Active(false);
                    break;
            }
        }
        else
        {
            // Any sex other than Male follows this path. The current role's female button is
            // turned off and, for the first three roles, its picture switches to male. Only
            // WuSheng also changes mSelectSex, because the default female WuSheng would otherwise
            // equal the current class. For example, a female WuSheng player opens with male
            // WuSheng selected.
            switch (mCurrentRole)
            {
                case Common.ERole.WuSheng:
                    mPicFemaleWS.SetActive(false);
                    mPicMaleWS.SetActive(true);
                    mBtnFemaleWS.Active(false);
                    mSelectSex = Common.ESex.Male;
                    break;
                case Common.ERole.XianYi:
                    mPicFemaleXY.SetActive(false);
                    mPicMaleXY.SetActive(true);
                    mBtnFemaleXY.Active(false);
                    break;
                case Common.ERole.WuLing:
                    mPicFemaleWL.SetActive(false);
                    mPicMaleWL.SetActive(true);
                    mBtnFemaleWL.Active(false);
                    break;
                case Common.ERole.FeiYu:
                    mBtnFemaleFY.Active(false);
                    break;
            }
        }
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
    }
    private void InitVariables()
    {
        mSelectSex  = Common.ESex.NoSex;
        mSelectRole = Common.ERole.NB_ROLES;
    }
    /// <summary>
    /// Each handler sets both sex and role, shows that role's matching picture, hides its
    /// opposite-sex picture and presses the role's tab. Pictures of other roles are left as they
    /// are.
    /// </summary>
    private void OnMaleWSClicked()
    {
        mSelectSex = Common.ESex.Male;
        mSelectRole = Common.ERole.WuSheng;
        mPicMaleWS.SetActive(true);
        mPicFemaleWS.SetActive(false);
        mWSTab.pressed = true;
    }
    private void OnFemaleWSClicked()
    {
        mSelectSex = Common.ESex.Female;
        mSelectRole = Common.ERole.WuSheng;
        mPicMaleWS.SetActive(false);
        mPicFemaleWS.SetActive(true);
        mWSTab.pressed = true;
    }
    private void OnMaleXYClicked()
    {
        mSelectSex = Common.ESex.Male;
        mSelectRole = Common.ERole.XianYi;
        mPicMaleXY.SetActive(true);
        mPicFemaleXY.SetActive(false);
        mXYTab.pressed = true;
    }
    private void OnFemaleXYClicked()
    {
        mSelectSex = Common.ESex.Female;
        mSelectRole = Common.ERole.XianYi;
        mPicMaleXY.SetActive(false);
        mPicFemaleXY.SetActive(true);
        mXYTab.pressed = true;
    }
    private void OnMaleWLClicked()
    {
        mSelectSex = Common.ESex.Male;
        mSelectRole = Common.ERole.WuLing;
        mPicMaleWL.SetActive(true);
        mPicFemaleWL.SetActive(false);
        mWLTab.pressed = true;
    }
    private void OnFemaleWLClicked()
    {
        mSelectSex = Common.ESex.Female;
        mSelectRole = Common.ERole.WuLing;
        mPicMaleWL.SetActive(false);
        mPicFemaleWL.SetActive(true);
        mWLTab.pressed = true;
    }
    /// <summary>
    /// FeiYu has only the female picture, so nothing is hidden here.
    /// </summary>
    private void OnFemaleFYClicked()
    {
        mSelectSex = Common.ESex.Female;
        mSelectRole = Common.ERole.FeiYu;
        mPicFemaleFY.SetActive(true);
        mFYTab.pressed = true;
    }
    private void OnBtnCloseClicked()
    {
        GameUIManager.instance.ShowWindow("PCJ_ChangeJob", false);
    }
    private void OnBtnConfirmClicked()
    {
        // Equipment is checked only when confirming, not when selecting.
        bool ERes = ChangeJobCheck();
        if (ERes)
        {
            // The order matters: ChangeJobConfirmMsg.OnShow reads index 0 as the role and index 1
            // as the sex, each converted back with Convert.ToInt32.
            System.Collections.Generic.List<string> openArg = new System.Collections.Generic.List<string>();
            openArg.Add(((int)mSelectRole).ToString());
            openArg.Add(((int)mSelectSex).ToString());

            // The confirmation panel is opened with the arguments before this panel is hidden.
            GameUIManager.instance.ShowWindow("PCM_ChangeJobMessage", true, openArg);
            GameUIManager.instance.ShowWindow("PCJ_ChangeJob", false);
        }
    }

    bool ChangeJobCheck()
    {
        // Any worn equipment location blocks the change with a message; a null or empty list
        // passes.
        System.Collections.Generic.List<INVENTORY.TInvLocation> listLoc = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetAllEquip();
        if (listLoc != null && listLoc.Count > 0)
        {
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("CHANGE_JOB_UNEQUIP");
            return false;
        }
        return true;
    }
    private GameObject  mWindow;

    // 大的按钮
    private ExUIButton  mBtnMaleWS;
    private ExUIButton  mBtnFemaleWS;
    private ExUIButton  mBtnMaleXY;
    private ExUIButton  mBtnFemaleXY;
    private ExUIButton  mBtnMaleWL;
    private ExUIButton  mBtnFemaleWL;
    private ExUIButton  mBtnMaleFY;
    private ExUIButton  mBtnFemaleFY;
    private ExUIButton  mBtnConfirm;
    private ExUIButton  mBtnClose;

    // 选中GameObject
    private GameObject  mPicMaleWS;
    private GameObject  mPicFemaleWS;
    private GameObject  mPicMaleXY;
    private GameObject  mPicFemaleXY;
    private GameObject  mPicMaleWL;
    private GameObject  mPicFemaleWL;
    private GameObject  mPicFemaleFY;
    
    // Tab
    private ExUITab     mWSTab;
    private ExUITab     mXYTab;
    private ExUITab     mWLTab;
    private ExUITab     mFYTab;

    /// <summary>
    /// mSelect* hold the pending choice; mCurrent* hold the class read from the user entity in
    /// OnShow.
    /// </summary>
    private Common.ESex  mSelectSex;
    private Common.ERole mSelectRole;
    private Common.ESex mCurrentSex;
    private Common.ERole mCurrentRole;
}
