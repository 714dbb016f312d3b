/*
 * Runs the main-screen skill bar panel: the shortcut buttons, the XP skill's cooldown mask, the
 * medicine slot and the tweens that slide the bar and the medicine strip between two positions.
 * Awake finds every child object, attaches a ShorttcutButton to the six dungeon button slots and
 * the medicine slot, and subscribes to client and gesture events. Those events then feed a few
 * shared pieces of state: the button array, the XP phrase and its animation state, and the two
 * tween position pairs. Update advances the XP mask each frame while the window is active, and
 * OnRemove drops the references and unsubscribes every handler that Awake added.
 */
using Common;
using System.Collections.Generic;
using FenteDex;
using UnityEngine;

/// <summary>
/// 主界面技能Bar
/// </summary>
public class UISkillBar : GameUIPanelBase
{
    #region 定义
    /// <summary>
    /// Mode of the XP mask animation: Increase fills the mask from the phrase's cooldown, Reduce
    /// drains it from CurCDTimeTime, and Stop leaves fillAmount untouched.
    /// </summary>
    public enum XPState
    { 
        Stop = 0,
        Increase,
        Reduce,
    }
    #endregion

    #region 属性
    /// <summary>
    /// Size of both mObjArray and shortcutButtons. The same six entries are matched to Window
    /// values 21 to 26 by subtracting 21.
    /// </summary>
    const int BUTTON_NUM = 6;           // 按钮数量
    /// <summary>
    /// Shortcut index that ShortcutManager is asked for when the medicine button is reset, apart
    /// from buttons 0 to 5.
    /// </summary>
    const int MEDICINE_SLOT = 8;        // 药品Slot
	/// <summary>
	/// Dungeon button slot objects. Index 0 is child "it-1", which is the XP button, and index 5 is
	/// "it4". Entries stay null where the child is missing.
	/// </summary>
	private GameObject[] mObjArray = null;
	/// <summary>
	/// Static, so the value is shared by every instance of the panel. Awake overwrites it and
	/// OnRemove clears it.
	/// </summary>
	public static GameObject mUpGuideObj = null;
	public static GameObject mDownGuideObj = null;
	private StringBuilderEx mSB = null;
	private GameObject mWindow = null;
    private GameObject mPkMedicinalObj = null;
    private GameObject mPvpMedicinalObj = null;

    private GameObject mDunMedicinalObj = null;
	/// <summary>
	/// The ShorttcutButton attached to each mObjArray slot, at the same index. Index 0 is the XP
	/// skill driven by gestures and by the effect refresh.
	/// </summary>
	public ShorttcutButton[] shortcutButtons = null;

    private UILabel mHpMpNumLbl = null;
    private GameObject mHpMpForbid = null;
    private TweenScale mHpMpTweenScale = null;
    private ShorttcutButton mMedicinalButton = null;
    private GameObject mHpMpPrice = null;
    private ExUIRichLabel mHpPriceLabel = null;
    private GameObject mQuickHpMpBuyObj = null;

	private GameObject mDungeonObj = null;
	private GameObject mLeaveDunButton = null;
	private GameObject mXPEffectObject = null;
    private UISlicedSprite mXpForbid = null;
    private ExUIButton mPVPMedicine;
    private ExUIButton mPKMedicine;

    /// <summary>
    /// Starts at Stop. InitXpAnimaTime, OnSpecialSkillEffectChange and OnXpReduceBegin change it,
    /// and UpdateXpAnima sets it back to Stop once the cooldown it tracks reaches zero.
    /// </summary>
    private XPState mXpState = XPState.Stop;
    private Phrase mXpPhrase = null;
    private UISlicedSprite mMaskSprite = null;
    /// <summary>
    /// Seconds gathered from Time.deltaTime since the mask was last redrawn. It is reset to 0 on
    /// each redraw and on each state change.
    /// </summary>
    private float mXpAnimaFrameTime = 0f;
    /// <summary>
    /// Redraw intervals in seconds, one sixtieth of the phrase's max cooldown values. For example,
    /// MaxCDTime 120 redraws the increasing mask about every 2 seconds.
    /// </summary>
    private float mXpAnimaIncreaseRate = 0f;
    private float mXpAnimaReduceRate = 0f;

    // 界面动画信息
    TweenPosition mWinTweenPosition = null;
    /// <summary>
    /// Taken from the bar tween's from and to values in Awake. MoveWindow reassigns them to the
    /// tween in either order, so the tween's own from and to no longer mean fixed ends.
    /// </summary>
    Vector3 mDownPosition = Vector3.zero;
    Vector3 mUpPosition = Vector3.zero;

    //药品tween
    TweenPosition mWinTweenPositionMedicinal = null;
    Vector3 mMedicinalDownPosition = Vector3.zero;
    Vector3 mMedicinalUpPosition = Vector3.zero;

    // 恢复的按钮条一个数组
    private Vector3[] mDefaultPos = new Vector3[BUTTON_NUM];
    #endregion

    #region 初始化
    /// <summary>
    /// The buttons are built before InitMaskAnim and before the default-position loop, because both
    /// read from mWindow and mObjArray. Event subscriptions come last, so handlers only run once
    /// the fields are filled.
    /// </summary>
    void Awake()
    {
        mObjArray = new GameObject[BUTTON_NUM];
		mSB = new StringBuilderEx();

        GameObject tmpObj = null;
        UIEventListener listen = null;

        /* 药品Tween */
        mPkMedicinalObj = ObjectCommon.GetChild(gameObject, "Anchor_medicinal/Window/it1", false);
        mPvpMedicinalObj = ObjectCommon.GetChild(gameObject, "Anchor_medicinal/Window/it1_pvp", false);
        // The PK and PVP medicine buttons share one handler, so they behave the same whichever
        // strip is shown.
        mPKMedicine = ObjectCommon.GetChildExUIButton(mPkMedicinalObj, "b1"); //pk
        mPVPMedicine = ObjectCommon.GetChildExUIButton(mPvpMedicinalObj, "b1"); //pvp
        if (mPKMedicine != null)
        {
            mPKMedicine.OnButtonClick = OnSelectBuff;
        }
        if (mPVPMedicine != null)
        {
            mPVPMedicine.OnButtonClick = OnSelectBuff;
        }
        /* 按钮条 */
        mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        // The XP glow effect. InitXpAnimaTime turns it on or off from the cooldown, and
        // RefreshXpEffect hands it to button 0.
        mXPEffectObject = ObjectCommon.GetChild(mWindow, "dungeon/it-1/ss5", false);
        mUpGuideObj = ObjectCommon.GetChild(mWindow, "dungeon/it-1/up", false);
        if (mUpGuideObj != null)
        {
            mUpGuideObj.SetActive(false);
        }
        mDownGuideObj = ObjectCommon.GetChild(mWindow, "dungeon/it-1/down", false);
        if (mDownGuideObj != null)
        {
            mDownGuideObj.SetActive(false);
        }
        #region city
        // 队员
        tmpObj = ObjectCommon.GetChild(mWindow, "city/it2/b1", false);
        if (tmpObj != null)
        {
            listen = UIEventListener.Get(tmpObj);
            listen.onClick = OnCharacterTabClick;
        }
        // 对话
        tmpObj = ObjectCommon.GetChild(mWindow, "city/it0/b1", false);
        if (tmpObj != null)
        {
            listen = UIEventListener.Get(tmpObj);
            listen.onClick = OnCharacterTalkClick;
        }
        #endregion
        mLeaveDunButton = ObjectCommon.GetChild(mWindow, "dungeon/b1", false);
        if (mLeaveDunButton != null)
        {
            listen = UIEventListener.Get(mLeaveDunButton);
            listen.onClick = OnLeaveDungeonButtonClick;
            mLeaveDunButton.SetActive(false);
        }
        mDungeonObj = ObjectCommon.GetChild(mWindow, "dungeon", false);
        // The array is created even when the dungeon object is missing, so later loops see null
        // entries instead of a null array.
        shortcutButtons = new ShorttcutButton[BUTTON_NUM];
        if (null != mDungeonObj)
        {
            for (int i = 0; i < BUTTON_NUM; i++)
            {
                mSB.Length = 0;
                // The child name is offset by one, so i = 0 looks up "it-1" and i = 5 looks up
                // "it4".
                mSB.AppendFormat("it{0}", i - 1);
                tmpObj = ObjectCommon.GetChild(mDungeonObj, mSB.ToString(), false);
                mObjArray[i] = tmpObj;
                if (tmpObj != null)
                {
                    ShorttcutButton comp = tmpObj.AddComponent<ShorttcutButton>();
                    comp.SetDragLock(true);
                    shortcutButtons[i] = comp;

                    ////默认设为第二个按钮为弹起
                    if (i == 1)
                        comp.SetRunSpring(true);
                }
            }
        }

        // The medicine slot gets its own ShorttcutButton, outside shortcutButtons.
        // OnShortcutDBInitFinish binds it to MEDICINE_SLOT.
        mDunMedicinalObj = ObjectCommon.GetChild(gameObject, "Anchor_medicinal/Window/it7", false);
        if (null != mDunMedicinalObj)
        {
            ShorttcutButton comp = mDunMedicinalObj.AddComponent<ShorttcutButton>();
            comp.SetDragLock(true);

            mMedicinalButton = comp;
            //数量
            mHpMpNumLbl = ObjectCommon.GetChildUILabel(mDunMedicinalObj, "l1");

            //药品闪烁
            mHpMpTweenScale = ObjectCommon.GetChildComponent<TweenScale>(mDunMedicinalObj, "ss3");
            if (null != mHpMpTweenScale)
                mHpMpTweenScale.enabled = false;

            mHpPriceLabel = ObjectCommon.GetChildRichLabel(mDunMedicinalObj, "l2");
            mHpMpPrice = ObjectCommon.GetChild(mDunMedicinalObj, "l2", false);

            mQuickHpMpBuyObj = ObjectCommon.GetChild(mDunMedicinalObj, "ss5", false);

            mHpMpForbid = ObjectCommon.GetChild(mDunMedicinalObj, "jinzhi", false);
            // The forbid overlay starts hidden.
            ObjectCommon.SetObjActive(mHpMpForbid, false);
        }

        /* 初始化 Mask 的动画时间 */
        InitMaskAnim();

        // Window values 21 to 26 map onto mObjArray[0] to [5]. Each slot is hidden until its
        // window is open, and its starting local position is saved for the fly-in in
        // OnWindowStateChanged.
        for (int i = 21; i <= 26; i++)
        {
            if (mObjArray[i - 21] != null)
            {
                mObjArray[i - 21].SetActive(false);
                mDefaultPos[i - 21] = mObjArray[i - 21].transform.localPosition;
            }
        }

        /**
          * 界面动画
          * */
        {
            if (null != mWindow)
            {
                mWinTweenPosition = mWindow.GetComponent<TweenPosition>();
                if (mWinTweenPosition != null)
                {
                    // A receiver is only filled in when none is set, so one set in the scene is
                    // kept.
                    if (mWinTweenPosition.eventReceiver == null)
                    {
                        mWinTweenPosition.eventReceiver = this.gameObject;
                    }
                    mWinTweenPosition.enabled = false;

                    // From counts as the down position and to as the up position. In a dungeon the
                    // bar starts at from, elsewhere it starts at to, without running the tween.
                    mDownPosition = mWinTweenPosition.from;
                    mUpPosition = mWinTweenPosition.to;
                    if (DungeonManager.GetInstance().DungeonPlaying())
                    {
                        mWindow.transform.localPosition = mWinTweenPosition.from;
                    }
                    else
                    {
                        mWindow.transform.localPosition = mWinTweenPosition.to;
                    }
                }

                #region 药品
                {
                    mWinTweenPositionMedicinal = ObjectCommon.GetChildComponent<TweenPosition>(gameObject, "Anchor_medicinal/Window");
                    if (null != mWinTweenPositionMedicinal)
                    {
                        mWinTweenPositionMedicinal.enabled = false;
                        mMedicinalDownPosition = mWinTweenPositionMedicinal.from;
                        mMedicinalUpPosition = mWinTweenPositionMedicinal.to;

                        // The medicine strip follows the same rule as the bar, so both start on
                        // the same side.
                        if (DungeonManager.GetInstance().DungeonPlaying())
                            mWinTweenPositionMedicinal.gameObject.transform.localPosition = mWinTweenPositionMedicinal.
                                from;
                        else
                            mWinTweenPositionMedicinal.gameObject.transform.localPosition = mWinTweenPositionMedicinal.
                                to;
                    }
                }
                #endregion
            }
        }

        // Every registration here is matched by a RemoveProcessFunction in OnRemove. Add or remove
        // entries in pairs.
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEUseHotKeyBoard, OnUseKeyBoard);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GESpecialSkillEffect, OnSpecialSkillEffectChange);   // 技能效果值
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEXpBeginReduce, OnXpReduceBegin);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEUIDungeonRunChanged, OnDungeonRunChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEUserCreated, OnUserReady);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEReturnLogin, OnExitGame);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEWindowStateChange, OnWindowStateChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.enGEItemAdd, OnNumChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.enGEItemRemove, OnNumChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GERecoverMedicinePriceChanged, OnRecoverMedicinePriceChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEShortcutDBInitFinish, OnShortcutDBInitFinish);

        // Gesture delegates are static events, so they stay subscribed until OnRemove takes them
        // off.
        EasyTouch.On_SlippageSpring_Up += On_SlippageSpring_Up;
        EasyTouch.On_SlippageSpring_Down += On_SlippageSpring_Down;
    }
    #endregion

    #region 客户端事件

    /// <summary>
    /// Also called from OnShow with a null event. The event argument is never read.
    /// </summary>
    void OnRecoverMedicinePriceChanged(ClientEvent eve)
    {
        if (mHpPriceLabel == null)
        {
            return;
        }

        UserEntity user = EntityManager.GetInstance().GetUserEntity();
        if (user == null)
        {
            mHpPriceLabel.text = string.Empty;
            return;
        }

        int price = user.GetRecoverMedicinePrice();
        if (price <= 0)
        {
            mHpPriceLabel.text = string.Empty;
            return;
        }
        else
        {
            TConsumeType type = TConsumeType.BoundYuanBao;
            // Bound currency is shown unless the balance is below the price. For example, a price
            // of 20 with 15 bound shows the unbound type.
            if (MoneyManger.GetInstance().GetMoneyValue(T3MoneyType.BOUND_YUANBAO) < price)
            {
                type = TConsumeType.UnBoundYuanBao;
            }
            mHpPriceLabel.text = ClientRTextSupport.GetPriceRichTextEx(type, price);
        }

        
    }

	/// <summary>
	/// Keys Eight and Nine act on the first button whose shortcut has Slot 0, and stop searching
	/// there even if its type is Invalid. Any other key from above Undefine up to 5 springs the
	/// button at the key's own index.
	/// </summary>
	void OnUseKeyBoard(ClientEvent eve)
    {
		ECustomEvent keyboard = ECustomEvent.Undefine;
		eve.GetParameter<ECustomEvent>(ref keyboard, 0);
		// Eight springs with argument 0, and Nine does the same search but springs with 1.
		if ( keyboard == ECustomEvent.Eight )
		{
            //药品
			for (int i = 0; i < (int)shortcutButtons.Length; ++i)
            {
				if ( null != shortcutButtons[i] && shortcutButtons[i].mShortcut != null && shortcutButtons[i].mShortcut.Slot == 0)
                {
					if ( shortcutButtons[i].mShortcut.ShortcutType != T3Sheets.EntitySheet.SheetType.Invalid )
					{
						shortcutButtons[i].mShortcut.OnSpring(0,true);
					}
					break;
				}
			}
		}
		else if ( keyboard == ECustomEvent.Nine )
		{
            //药品
            for (int i = 0; i < (int)shortcutButtons.Length; ++i)
            {
                if (null != shortcutButtons[i] && shortcutButtons[i].mShortcut != null && shortcutButtons[i].mShortcut.Slot == 0)
                {
                    if (shortcutButtons[i].mShortcut.ShortcutType != T3Sheets.EntitySheet.SheetType.Invalid)
                    {
                        shortcutButtons[i].mShortcut.OnSpring(1, true);
                    }
                    break;
                }
            }
		}
		else if (keyboard > ECustomEvent.Undefine && (int)keyboard < 6)
		{
			// The key's integer value is used directly as the button index.
			shortcutButtons[(int)keyboard].OnSpring();
        }
    }

    void OnDungeonRunChanged(ClientEvent eve)
    {
        RefreshSkillbar();
    }

    /// <summary>
    /// Only acts while a dungeon is playing. Outside a dungeon the slots keep whatever visibility
    /// they already had.
    /// </summary>
    void RefreshSkillbar()
    {
        bool bDungeon = DungeonManager.GetInstance().DungeonPlaying();
        if (bDungeon)
        {
            RefreshXpEffect();
            // 显示/隐藏按钮条上的部分元素
            for (int i = 21; i <= 26; i++)
            {
                // Each slot's visibility follows whether Window (i) is open, with the same 21
                // offset used in Awake.
                if (mObjArray[i - 21] != null)
                {
                    // 这个按钮条部分上面的面板是否已经打开，
                    bool bOpen = UIController.GetInstance().IsWindowOpened((Window)i);
                    mObjArray[i - 21].SetActive(bOpen);
                }
            }

            //判断xp技能按钮是否显示
            Phrase phr1 = PhraseManager.GetInstance().GetLearnedPhraseBySlot(0);
            // The guide check needs a learned slot-0 phrase that is off cooldown and an XP button
            // that is actually visible.
            if (phr1 != null &&
                phr1.CDTime == 0 &&
                null != mObjArray[0] &&
                mObjArray[0].activeInHierarchy)
            {
                TryBeginGuide();
            }
        }
    }
    #endregion

    #region XP冷却Mask
    /// <summary>
    /// Needs mWindow, so it runs after Awake has found it.
    /// </summary>
    void InitMaskAnim()
    {
        mMaskSprite = ObjectCommon.GetChildUISlicedSprite(mWindow, "dungeon/it-1/mask");
        mXpForbid = ObjectCommon.GetChildUISlicedSprite(mWindow, "dungeon/it-1/jinzhi");
        if (null != mXpForbid)
        {
            mXpForbid.gameObject.SetActive(false);
        }
        InitXpAnimaTime();

    }
    /// <summary>
    /// Runs only while mXpPhrase is null. The first successful lookup locks in the phrase until
    /// OnExitGame clears it, and OnUserReady retries after the user exists.
    /// </summary>
    void InitXpAnimaTime()
    {
        if (mXpPhrase != null)
        {
            return;
        }
        mXpPhrase = PhraseManager.GetInstance().GetLearnedPhraseBySlot(0);
        if (mXpPhrase != null && mMaskSprite != null)
        {
            if (mXpPhrase.CDTime > 0)
            {
                mXpState = XPState.Increase;
                if (mXPEffectObject != null)
                {
                    mXPEffectObject.SetActive(false);
                }
            }
            else
            {
                mXpState = XPState.Stop;
                if (mXPEffectObject != null)
                {
                    mXPEffectObject.SetActive(true);
                }
            }
            // Two separate rates, because the Increase and Reduce phases read different max values
            // from the phrase.
            mXpAnimaIncreaseRate = mXpPhrase.MaxCDTime / 60f;
            mXpAnimaReduceRate = mXpPhrase.MaxCDTimeTime / 60f;
        }
    }
    /// <summary>
    /// Redraws at most once per interval instead of every frame. Nothing happens until both the
    /// mask and the phrase are set.
    /// </summary>
    void UpdateXpAnima()
    {
        if (mMaskSprite == null || mXpPhrase == null)
        {
            return;
        }
        if (mXpState == XPState.Increase)
        {
            // When the cooldown is over, the mask is cleared and the state returns to Stop. The
            // timer step below still runs in the same call.
            if (mXpPhrase.CDTime <= 0)
            {
                mMaskSprite.fillAmount = 0;
                mXpState = XPState.Stop;
            }
            mXpAnimaFrameTime += Time.deltaTime;
            // fillAmount shows the elapsed part of the cooldown. For example, Max 120 and CD 30
            // give (120 - 30) / 120 = 0.75.
            if (mXpAnimaFrameTime > mXpAnimaIncreaseRate)
            {
                mXpAnimaFrameTime = 0;
                mMaskSprite.fillAmount = (float)(mXpPhrase.MaxCDTime - mXpPhrase.CDTime) / (float)mXpPhrase.MaxCDTime;
            }
        }
        else if (mXpState == XPState.Reduce)
        {
            // When the drain time runs out, the mask is left full and the state returns to Stop.
            if (mXpPhrase.CurCDTimeTime <= 0)
            {
                mXpState = XPState.Stop;
                mMaskSprite.fillAmount = 1;
            }
            mXpAnimaFrameTime += Time.deltaTime;
            if (mXpAnimaFrameTime > mXpAnimaReduceRate)
            {
                mXpAnimaFrameTime = 0;
                // The remaining part of the drain, for example 50 / 100 = 0.5.
                mMaskSprite.fillAmount = (float)mXpPhrase.CurCDTimeTime / (float)mXpPhrase.MaxCDTimeTime;
            }
        }
    }
    /// <summary>
    /// A repeated event during Reduce is ignored, so the drain does not restart part way.
    /// </summary>
    void OnXpReduceBegin(ClientEvent eve)
    {
        if (mXpState == XPState.Reduce || mXpPhrase == null)
        {
            return;
        }
        mXpState = XPState.Reduce;
        mXpAnimaFrameTime = 0;
        // The drain starts from the full max value and is counted down elsewhere, while
        // UpdateXpAnima only reads it.
        mXpPhrase.CurCDTimeTime = mXpPhrase.MaxCDTimeTime;
    }

    #endregion
    private void TryBeginGuide()
    {
        //新手指引
        UserEntity user = EntityManager.GetInstance().GetUserEntity();

        if (user == null || user.GetLevelValue() > 4)
            return;
    }

    private void TryEndGuide()
    {
        if (GameUIManager.instance != null)
        {
   
        }
    }
    /// <summary>
    /// Only slot 0, the XP skill, is handled. The second parameter is read but not used.
    /// </summary>
    void OnSpecialSkillEffectChange(ClientEvent eve)
    {
        int slot = int.MaxValue;
        int value = int.MaxValue;
        eve.GetParameterInt32(ref slot, 0);
        eve.GetParameterInt32(ref value, 1);
        // int.MaxValue is the default if the parameter is missing, so a missing slot also returns
        // here.
        if (slot != 0)
        {
            return;
        }
        RefreshXpEffect();
        if (mXpPhrase == null)
        {
            return;
        }

        // A cooldown still running sends the mask back to Increase with a fresh timer.
        if (mXpPhrase.CDTime > 0)
        {
            mXpState = XPState.Increase;            
            mXpAnimaFrameTime = 0;
            TryEndGuide();
        }
        else
        {
            if (null != mMaskSprite)
            {
                // Off cooldown, the mask snaps to its end value for the phase that was running, so
                // Increase ends at 1 and Reduce ends at 0. After that the state returns to Stop.
                if (mXpState == XPState.Increase)
                {
                    mMaskSprite.fillAmount = 1;
                }
                else if (mXpState == XPState.Reduce)
                {
                    mMaskSprite.fillAmount = 0;
                }

                mXpState = XPState.Stop;
                mXpAnimaFrameTime = 0;

                //判断xp技能按钮是否显示
                if (null != mObjArray[0] && mObjArray[0].activeInHierarchy)
                {
                    TryBeginGuide();
                }
            }
        }
    }

    void OnDungeonFailed(ClientEvent eve)
    {
        GameUIManager.instance.ShowWindow("PCF_CalculateFail", true, null);
    }
    /// <summary>
    /// Passes the XP effect object to button 0, if that button exists.
    /// </summary>
    void RefreshXpEffect()
    {
        if (shortcutButtons[0] != null)
        {
            shortcutButtons[0].ChangeFlushMagicEffect(mXPEffectObject);
        }
    }

    /// <summary>
    /// Fires on user creation so the XP phrase lookup can succeed once skills are loaded.
    /// </summary>
    void OnUserReady(ClientEvent eve)
    {
        InitXpAnimaTime();        
    }

    void SetAttackSkillIcon()
    {
    }

    void ShowLeave(ClientEvent eve)
    {
        if (null == mLeaveDunButton)
        {
            return;
        }
        bool bShow = false;
        eve.GetParameterBool(ref bShow, 0);
        if (bShow)
        {
            mLeaveDunButton.gameObject.SetActive(true);
        }
        else
        {
            mLeaveDunButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing the phrase lets InitXpAnimaTime look it up again for the next user.
    /// </summary>
    void OnExitGame(ClientEvent eve)
    {
        mXpPhrase = null;
    }

    /// <summary>
    /// Only Window values 21 to 26 are handled. The second parameter turns off the fly-in
    /// animation.
    /// </summary>
    void OnWindowStateChanged(ClientEvent eve)
    {
        Window window = Window.WindowCount;
        eve.GetParameter<Window>(ref window, 0);
        bool isNotShowFly = false; 
        eve.GetParameterBool(ref isNotShowFly, 1);
        // Anything outside 21 to 26 has no slot in mObjArray and is ignored.
        if ((int)window > 26 || (int)window < 21)
        {
            return;
        }
        if (mObjArray[(int)window - 21] != null)
        {
            bool bShow = UIController.GetInstance().IsWindowOpened(window);
            mObjArray[(int)window - 21].SetActive(bShow);
            if (!isNotShowFly && bShow)
            {
               
                // A newly shown slot gets a FlyCompent started from its saved default position.
                mObjArray[(int)window - 21].AddComponent<FlyCompent>().Init(mDefaultPos[(int)window - 21]);
            }
            
        }
  

        //判断xp技能按钮是否显示
        Phrase phr1 = PhraseManager.GetInstance().GetLearnedPhraseBySlot(0);

        if (phr1 != null && 
            phr1.CDTime == 0 && 
            null != mObjArray[0] && 
            mObjArray[0].activeInHierarchy)
        {
            TryBeginGuide();
        }
    }

	/// <summary>
	/// 按钮条与药品栏的上下移动动画
	/// </summary>
	/// <param name="isUp">向上拉,否则是向下拉</param>
	public void MoveWindow(bool isUp)
    {
        // Up plays down to up and down plays up to down. Both tweens restart from the beginning,
        // so a tween that is halfway through jumps to its new start.
        if (isUp)
        {
            mWinTweenPosition.from = mDownPosition;
            mWinTweenPosition.to = mUpPosition;
            mWinTweenPosition.ResetToBeginning();
            mWinTweenPosition.enabled = true;

            mWinTweenPositionMedicinal.from = mMedicinalDownPosition;
            mWinTweenPositionMedicinal.to = mMedicinalUpPosition;
            mWinTweenPositionMedicinal.ResetToBeginning();
            mWinTweenPositionMedicinal.enabled = true;
        }
        else
        {
            mWinTweenPosition.from = mUpPosition;
            mWinTweenPosition.to = mDownPosition;
            mWinTweenPosition.ResetToBeginning();
            mWinTweenPosition.enabled = true;

            mWinTweenPositionMedicinal.from = mMedicinalUpPosition;
            mWinTweenPositionMedicinal.to = mMedicinalDownPosition;
            mWinTweenPositionMedicinal.ResetToBeginning();
            mWinTweenPositionMedicinal.enabled = true;
        }
    }

    /// <summary>
    /// The XP mask only advances while the bar window itself is active.
    /// </summary>
    void Update()
    {
        if (mWindow == null || !mWindow.activeSelf)
        {
            return;
        }
        UpdateXpAnima();
    }

    public override void OnClose()
    {

    }
    /// <summary>
    /// Replays the handlers with a null event to resync the shortcuts, price, medicine count and
    /// button visibility whenever the panel is shown.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        OnShortcutDBInitFinish(null);
        OnRecoverMedicinePriceChanged(null);
        OnNumChanged(null);
        RefreshSkillbar();
    }

    void OnDisable()
    {
        TryEndGuide();
    }
    /// <summary>
    /// Clears references and then removes each event handler and gesture delegate added in Awake.
    /// </summary>
    public override void OnRemove()
    {
        mObjArray = null;
        mUpGuideObj = null;
        mDownGuideObj = null;
        mSB.Length = 0;
        mSB = null;
        mWindow = null;
        shortcutButtons = null;
        mDungeonObj = null;
        mLeaveDunButton = null;
        mXPEffectObject = null;
        mXpForbid = null;
        mXpPhrase = null;

        // Must use the same method groups that Awake registered, or the handlers stay attached.
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEUseHotKeyBoard, OnUseKeyBoard);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GESpecialSkillEffect, OnSpecialSkillEffectChange);   // 技能效果值
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEXpBeginReduce, OnXpReduceBegin);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEUIDungeonRunChanged, OnDungeonRunChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEUserCreated, OnUserReady);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEReturnLogin, OnExitGame);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEWindowStateChange, OnWindowStateChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.enGEItemAdd, OnNumChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.enGEItemRemove, OnNumChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GERecoverMedicinePriceChanged, OnRecoverMedicinePriceChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEShortcutDBInitFinish, OnShortcutDBInitFinish);

        EasyTouch.On_SlippageSpring_Up -= On_SlippageSpring_Up;
        EasyTouch.On_SlippageSpring_Down -= On_SlippageSpring_Down;
    }

    #region 定制左右手及环指操作

    private void OnCharacterTabClick(GameObject go)
    {
        UserController.GetInstance().SelectionNearFriendlyEntity();
    }

    /// <summary>
    /// Only talks when a nearby friendly entity is found. That entity's slot is set as the user's
    /// selection first, because TalkToCharacterEntity acts on the selection.
    /// </summary>
    private void OnCharacterTalkClick(GameObject go)
    {
        UserEntity user = EntityManager.GetInstance().GetUserEntity();
        if (user == null)
        {
            return;
        }
        CharacterEntity tmpEntity = UserController.GetInstance().GetNearFriendlyEntity();
        if (tmpEntity != null)
        {
            user.Selection = tmpEntity.GetSlot();
            UserController.GetInstance().TalkToCharacterEntity();
        }
    }

    /// <summary>
    /// Clears the story flag before leaving the dungeon.
    /// </summary>
    private void OnLeaveDungeonButtonClick(GameObject go)
    {
        StoryManager.GetInstance().mIsPlayingStory = false;
        DungeonManager.GetInstance().LeaveDungeon();
    }

    /// <summary>
    /// A downward swipe springs the XP shortcut with argument 1, the reverse of the upward swipe.
    /// </summary>
    private void On_SlippageSpring_Down(Gesture gesture)
    {
        // Swipes that start in the left 60% of the screen are ignored. For example, on a
        // 1000-pixel-wide screen a swipe must start at x 600 or more.
        if (gesture.startPosition.x < Screen.width * 0.6)
            return;

        if (!gameObject.activeSelf || mDungeonObj == null || !mDungeonObj.activeSelf)
            return;

        // Requires the XP phrase to be off cooldown and button 0 to have a shortcut bound.
        if (mXpPhrase == null || mXpPhrase.CDTime > 0 || shortcutButtons[0] == null || shortcutButtons[0].mShortcut == null)
            return;

        bool isPvp = DungeonManager.GetInstance().GetPvP();
        bool isPkDun = DungeonManager.GetInstance().GetDunType() == TDungeonType.CangQiongPK;
        // In PvP the XP skill is refused with a message, except in the CangQiongPK dungeon type.
        if (isPvp && !isPkDun)
        {
            MessageCodeMgr.GetInstance().ShowMessage("PVP_XPSKILL_FORBID");
            return;
        }

        // Springs the XP shortcut directly, bypassing the on-screen button.
        shortcutButtons[0].mShortcut.OnSpring(1, true);
    }

    private void On_SlippageSpring_Up(Gesture gesture)
    {
        if (gesture.startPosition.x < Screen.width * 0.6)
            return;

        if (!gameObject.activeSelf || mDungeonObj == null || !mDungeonObj.activeSelf)
            return;

        if (mXpPhrase == null || mXpPhrase.CDTime > 0 || shortcutButtons[0] == null || shortcutButtons[0].mShortcut == null)
            return;

        bool isPvp = DungeonManager.GetInstance().GetPvP();
        bool isPkDun = DungeonManager.GetInstance().GetDunType() == TDungeonType.CangQiongPK;
        if (isPvp && !isPkDun)
        {
            MessageCodeMgr.GetInstance().ShowMessage("PVP_XPSKILL_FORBID");
            return;
        }

        shortcutButtons[0].mShortcut.OnSpring(0, true);
    }
    #endregion

    /// <summary>
    /// Called on every item add or remove and from OnShow. It recounts the medicine instead of
    /// applying a delta.
    /// </summary>
    void OnNumChanged(ClientEvent eve)
    {
        if (null == mHpMpNumLbl)
            return;

        // Counts the configured medicine sheet across the bag-and-equip collection.
        int iItemCount = PlayerInvManager.GetInstance().GetItemCount(xyjClient.Setting.MedicineSheetName, TItemAssemble.enBagEquip);
        mHpMpNumLbl.text = iItemCount.ToString();
    }

    /// <summary>
    /// 快捷栏初始化完成
    /// </summary>
    void OnShortcutDBInitFinish(ClientEvent eve)
    {
        // Buttons 0 to 5 take shortcuts 0 to 5. Visuals are only refreshed for buttons that are
        // active in the hierarchy.
        for( int i=0; i< BUTTON_NUM; i++ )
        {
            if (i < shortcutButtons.Length && shortcutButtons[i] != null)
            {
                shortcutButtons[i].Reset(ShortcutManager.GetInstance().GetShotcut(i));
                if( shortcutButtons[i].gameObject.activeInHierarchy )
                    shortcutButtons[i].OnShortcutChanged();
            }
        }

        if (null != mMedicinalButton)
        {
            // The medicine button reads its own slot index, separate from the six bar slots.
            mMedicinalButton.Reset(ShortcutManager.GetInstance().GetShotcut(MEDICINE_SLOT));
            if( mMedicinalButton.gameObject.activeInHierarchy )
                mMedicinalButton.OnShortcutChanged();
        }
    }

    /// <summary>
    /// Handler for both the PK and PVP medicine buttons.
    /// </summary>
    void OnSelectBuff()
    {
        UserEntity user = UserController.GetInstance().mUser;
        if (null != user)
        {
            // Does nothing while the user is dead. A null user goes on to the item check.
            if (user.IsPlayDeath())
            {
                return;
            }
        }
        int itemCount = PlayerInvManager.GetInstance() .GetItemCount ( TItemType.HonorWater , TItemAssemble.enBag); 
        // With no HonorWater in the bag the mall opens on the VIP shop; otherwise the picker offers
        // the bag's PK potions and the one chosen is used.
        if (itemCount <= 0)
        {
            GameUIManager.instance.ShowWindow("PMl_Mall", true,null);
            SuperTradeManager.GetInstance().SetShopType(TShopType.Vip);
            return;
        }

        // The picker lists the bag's PK potions in sorted order, and the chosen location is passed
        // to UseItem.
        PlayerInvManager.CItemFilterParam filterParam = PlayerInvManager.GetInstance().GetFormulaFilterParam(TItemSelectType.PkPotion);
        ItemSelectManager.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, PlayerInvManager.GetInstance().GetSortedList(filterParam, TItemAssemble.enBag),
            loc => PlayerInvManager.GetInstance().UseItem(loc));

    }
}
