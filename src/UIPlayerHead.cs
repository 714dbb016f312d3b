/*
 * Drives the local player's head panel. Awake runs once: it finds the child widgets, subscribes to
 * client events, and builds a ring of floating experience labels. After that, the event handlers
 * redraw level, battle score, the HP, MP and AP bars, the experience bar, the VIP badge and the
 * team-leader mark whenever those events fire. Experience gains pass from OnExpChanged into a
 * queue, which Update drains at a fixed rate. Each drained gain replays one label and a particle
 * effect. OnShow and OnDisable clear that queue and the labels, and OnRemove drops the references
 * and undoes the Awake subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using FenteDex;
using T3StringManager;
/// <summary>
/// play head of person panel
/// </summary>
public class UIPlayerHead : GameUIPanelBase
{
 	/// <summary>
	/// 点击角色头像动作的间隔（为了避免连击认为是双击,2次点击时间为0.5秒）
	/// </summary>
	private const float mClickDelta = 0.5f;
    
	#region variables
	/// <summary>
	/// The four bars come from pb1 to pb4 in Awake: pb1 is experience, pb2 is HP, pb3 is MP, and
	/// pb4 is filled from the AP score.
	/// </summary>
	private ExUIProgressBar mHp;
	private ExUIProgressBar mMp;
	private ExUIProgressBar mEXP;
	private ExUIProgressBar mSp;
	private ExUIRichLabel mBaseZhanDouLi;
	private UILabel mPlayerLevel;
	private UILabel mDomainInfo;
	private UILabel mVipLevelLabel;
	UISlicedSprite mVipLevelSprite;
    UISlicedSprite mVipLevelSprite2; 
	private BuffIconList mBuffes;
	private UIAtlas Avatar;
	/// <summary>
	/// Mirrors the last values from GEMaxExpChanged and GEExpChanged, or the values read from the
	/// user entity in Awake. Flush divides them for the bar, and OnExpChanged compares the old and
	/// new current value to find the gain.
	/// </summary>
	private long	mMaxExp;
	private long	mCurExp;
	private ExUIRichLabel mPlayerHeadLabel;
	private GameObject mIsLeader;
	/// <summary>
	/// Scratch builder shared by SetPlayerLevel and Flush. Each resets Length to 0 before
	/// formatting, so text from the previous call never carries over.
	/// </summary>
	private StringBuilderEx mSB = new StringBuilderEx();
	private GameObject mWindow;
	/// <summary>
	/// Reassigned during Awake: it first holds the ib child, which is hidden, and then the b1
	/// child, which receives the click listener.
	/// </summary>
	private GameObject mBuffObjs;
	private GameObject mBuff;
	ExUIRichLabel mVipLabel;
	/// <summary>
	/// Time.time of the last accepted click in OnButtonClick. A click arriving less than
	/// mClickDelta after it is dropped.
	/// </summary>
	private float mLastClickHeadTime;
    ExUIButton mChargeBtn;
	/// <summary>
	/// Latch for the low-HP warning. It is set when the HP ratio reaches
	/// Setting.MedicationBeginFlashValue or below with HP above zero, and cleared when the ratio
	/// rises back above it. GEUserHpOrMpTooLow is raised only on these transitions, not on every HP
	/// update.
	/// </summary>
	bool mHpTooLow = false;
	/// <summary>
	/// Pulse on the VIP button. When ChangeVipScale disables it, the scale is also reset to one so
	/// the button is not left partly scaled.
	/// </summary>
	TweenScale mVipTweenScale;
	GameObject mObjTeamLeader;
    #endregion

    #region singleton
    /// <summary>
    /// Set in Awake and cleared in OnRemove, so instance returns null before the panel wakes and
    /// after it is removed.
    /// </summary>
    private static UIPlayerHead mInst = null;
    public static UIPlayerHead instance
    {
        get
        {
            return mInst;
        }
    }
    #endregion
    #region expoutput
    /// <summary>
    /// One floating experience label plus the two animations that move and fade it. Awake builds
    /// MAX_EXP_LABEL_COUNT of these.
    /// </summary>
    class ExpOutPutElement
    {
        public UILabel mLabel;
        public UILocalPositionAnima mPosAnima;
        public UIWidgetAlphaAnima mAlphaAnima;
    }
    /// <summary>
    /// Read in Awake to size mExpOutPutArray and decide how many label copies to make.
    /// BeginExpOutputEffect wraps mCurrentOutputIndex at this count.
    /// </summary>
    public int MAX_EXP_LABEL_COUNT = 5;
    public float EXP_OUTPUT_ANIMA_TIME = 1.0f;
    public float EXP_OUTPUT_ALPHA_TIME = 0.1f;
    public float EXP_OUTPUT_POS_TIME = 0.2f;
    /// <summary>
    /// Vertical distance between the two positions handed to each label's position animation. For
    /// example, a template label at y=20 gets a second point at y=10.
    /// </summary>
    public float EXP_OUTPUT_POS_OFFSET = 10;
    //经验显示间隔
    private const float EXP_OUTPUT_SHOW_RATE = 0.1f;
    ExpOutPutElement[] mExpOutPutArray = null;
    ParticleSystem mExpOutputEffect;
    /// <summary>
    /// Next ring slot to use. It wraps to 0 once it reaches MAX_EXP_LABEL_COUNT, so with 5 slots
    /// the sixth gain reuses slot 0.
    /// </summary>
    int mCurrentOutputIndex = 0;
    /// <summary>
    /// Starts at the interval, so the very first queued gain shows on the first Update that sees it
    /// instead of waiting a full interval.
    /// </summary>
    float mExpOutputTimer = EXP_OUTPUT_SHOW_RATE;
    /// <summary>
    /// First-in, first-out queue of pending gains: AddExpOutput appends, Update removes from the
    /// front, and HideExpOutput clears it.
    /// </summary>
    List<long> mExpOutPutList = new List<long>();
    #endregion
    #region overrided methods
	/// <summary>
	/// 角色信息面板只需要初始化一次
	/// </summary>
    void Awake()
    {
        mInst = this;
        // Slots stay null until the loop at the end of Awake fills them. The loop leaves a slot
        // null if its label object is missing.
        mExpOutPutArray = new ExpOutPutElement[MAX_EXP_LABEL_COUNT];
        // mWindow is the root that the scene handlers show and hide, and most widget lookups below
        // are relative to it.
        mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window");

        //add event handle
        Avatar = new GameObject().AddComponent<UIAtlas>();
        // The atlas lives on its own new GameObject marked DontDestroyOnLoad, so it survives scene
        // loads separately from this panel.
        DontDestroyOnLoad(Avatar);

        // Each AddProcessFunction here is matched by a RemoveProcessFunction in OnRemove, so any
        // new subscription belongs in both places.
        ClientEventManager.instance.AddProcessFunction(GameEventID.GELevelChanged, OnSetPlayerLevel);
        ClientEventManager.instance.AddProcessFunction(GameEventID.GEPlayerGetName, OnPlayerGetBaseZhanDouLi);
		// The name event and battle score changes share one handler, which rereads the score
		// string from the entity each time.
		ClientEventManager.instance.AddProcessFunction (GameEventID.GEBattleScoreChanged, OnPlayerGetBaseZhanDouLi);
        ClientEventManager.instance.AddProcessFunction(GameEventID.GEUIFreshUserHead, OnFreshUserHead);
	    ClientEventManager.instance.AddProcessFunction(GameEventID.GEUserCreated, OnUserReady); 
        ClientEventManager.instance.AddProcessFunction(GameEventID.GEUITeamIdentityChanged, OnMyTeamIdentityChanged);
        ClientEventManager.instance.AddProcessFunction(GameEventID.GEExpChanged, OnExpChanged);
        ClientEventManager.instance.AddProcessFunction(GameEventID.GEMaxExpChanged, OnMaxExpChanged);
        // Which scene-end event gets subscribed depends on HardWareQuality.mSplitSceneLoaded at
        // wake time. OnRemove tests the same flag, so the flag has to hold the same value then for
        // the right handler to be removed.
        if (HardWareQuality.mSplitSceneLoaded)
            ClientEventManager.instance.AddProcessFunction(GameEventID.GELoadSceneEnd2, OnLoadSceneEnd);
        else
            ClientEventManager.instance.AddProcessFunction(GameEventID.GELoadSceneEnd, OnLoadSceneEnd);
        ClientEventManager.instance.AddProcessFunction(GameEventID.GECHANGESHOWFPS, OnChangeShowFPS);
        ClientEventManager.instance.AddProcessFunction(GameEventID.GEVipLevelChanged, OnVipLevelChanged);
        ClientEventManager.instance.AddProcessFunction(GameEventID.GEVipMissionStateChange, OnVipStateChange);
        ClientEventManager.instance.AddProcessFunction(GameEventID.GEHidePlayerHead, OnHidePlayerHead);

		//	vip info
		mVipLabel = ObjectCommon.GetChildRichLabel(mWindow, "b_vip/rl");

		//	hp,mp,exp,sp
		mEXP = ObjectCommon.GetChildComponent<ExUIProgressBar>(mWindow, "pb1");
		mHp = ObjectCommon.GetChildComponent<ExUIProgressBar>(mWindow, "pb2");
		mMp = ObjectCommon.GetChildComponent<ExUIProgressBar>(mWindow, "pb3");
		mSp = ObjectCommon.GetChildComponent<ExUIProgressBar>(mWindow, "pb4");

		//	level
		mBaseZhanDouLi = ObjectCommon.GetChildRichLabel(gameObject, "Anchor/Window/l1");
        if (mBaseZhanDouLi != null)
		{
			mBaseZhanDouLi.text = string.Empty;
		}
		mPlayerLevel = ObjectCommon.GetChildUILabel(gameObject, "Anchor/Window/l3");

        //energy
        ExUIButton button = ObjectCommon.GetChildExUIButton(mWindow, "b_jiahao");
        // The plus button does not open anything directly; its handler raises GEShowWindow.
        if (button != null)
        {
            button.OnButtonClick = OnBuyEnergyClicked;
        }

		//player head
		mPlayerHeadLabel = ObjectCommon.GetChildRichLabel(mWindow, "head");
		if(null != mPlayerHeadLabel)
		{
			mPlayerHeadLabel.hasCollider = false;
		}

		//vip level bg
        mVipLevelSprite = ObjectCommon.GetChildUISlicedSprite(mWindow, "b_vip/bg2");
        if (mVipLevelSprite != null)
        {
            // The bg2 sprite starts visible with sprite name "0", while bg3 starts hidden.
            mVipLevelSprite.spriteName = "0";
            mVipLevelSprite.gameObject.SetActive(true);
        }
        mVipLevelSprite2 = ObjectCommon.GetChildUISlicedSprite(mWindow, "b_vip/bg3");
        if (mVipLevelSprite2 != null)
        {
            mVipLevelSprite2.gameObject.SetActive(false);
        }
		//vip level
		mVipLevelLabel = ObjectCommon.GetChildUILabel(mWindow, "b_vip/l1");
		if(null != mVipLevelLabel)
		{
			mVipLevelLabel.text = string.Empty;
		}
        //vip button
		ExUIButton vipBtn = ObjectCommon.GetChildExUIButton(mWindow, "b_vip");
		// The TweenScale on b_vip starts disabled at unit scale; ChangeVipScale turns it on later.
		mVipTweenScale = ObjectCommon.GetChildComponent<TweenScale>(mWindow, "b_vip");
		if(null != mVipTweenScale)
		{
			mVipTweenScale.enabled = false;
			mVipTweenScale.transform.localScale = Vector3.one;
		}
        if (vipBtn != null)
        {
            vipBtn.OnButtonClick = OnVipClicked;
        }

		//当前用户身份
        mIsLeader = ObjectCommon.GetChild(mWindow, "ss1");
		// buff显示临时隐藏
		mBuffObjs = ObjectCommon.GetChild(mWindow, "ib");
        if(mBuffObjs != null)
		{
			mBuffObjs.SetActive(false);
		}
        
		mBuff = ObjectCommon.GetChild(mWindow, "buff");
        // This overwrites mBuffObjs, so the hidden ib object is no longer referenced. The b1
        // object gets a click listener that routes to OnButtonClick.
        mBuffObjs = ObjectCommon.GetChild(mWindow, "b1");
        if( null != mBuffObjs)
        {
	        UIEventListener listen = UIEventListener.Get(mBuffObjs);
	        listen.onClick = OnButtonClick;
		}

        mChargeBtn = ObjectCommon.GetChildExUIButton(mWindow, "b_chongzhi");
		if (mChargeBtn != null)
		{
			mChargeBtn.OnButtonClick = OnShowChargePanel;
		}

        // 显示帧数
        SetDebugInfo(null);

        // If the user entity already exists, experience is seeded from it, so the bar is right
        // before the first GEExpChanged arrives.
        UserEntity mainPlayer = EntityManager.instance.GetUserEntity();
        if (mainPlayer != null)
        {
            mMaxExp = mainPlayer.GetMaxExpValue();
            mCurExp = mainPlayer.GetExpValue();
            Flush();
        }
		// Replays level, head icon, score bars, VIP, buffs and battle score for a panel created
		// after the user already exists.
		RefreshHeadText();
        //exp output init
        mExpOutputEffect = ObjectCommon.GetChildComponent<ParticleSystem>(mWindow, "exp/effect/u_exp");
        GameObject parentExpObj = ObjectCommon.GetChild(mWindow, "exp");
        GameObject expObj = ObjectCommon.GetChild(mWindow, "exp/l1");
        // originPos stays at zero when the template exp/l1 is missing.
        Vector3 originPos = Vector3.zero;
        if (expObj != null)
        {
            originPos = expObj.transform.localPosition;
        }
        Vector3 destPos = new Vector3(originPos.x, originPos.y - EXP_OUTPUT_POS_OFFSET, originPos.z);
        // Slot 0 reuses the template label, and later slots clone it under the exp parent, so
        // every label shares its look and starting position. Each slot gets its own position and
        // alpha animation, added when the object lacks one.
        for (int i = 0; i < MAX_EXP_LABEL_COUNT; i++)
        {

            GameObject oneExpObj = null;
            if (i == 0)
            {
                oneExpObj = expObj;
            }
            else
            {
                oneExpObj = NGUITools.AddChild(parentExpObj, expObj);
            }
            if (null != oneExpObj)
            {
                    
                    oneExpObj.transform.localPosition = originPos;
                    // Naming clones by index keeps them apart in the hierarchy.
                    oneExpObj.name = i.ToString();
                    ExpOutPutElement element = new ExpOutPutElement();
                    element.mLabel = oneExpObj.GetComponent<UILabel>();
                  
                    element.mPosAnima = oneExpObj.GetComponent<UILocalPositionAnima>();
                    if(element.mPosAnima == null)
                        element.mPosAnima = oneExpObj.AddComponent<UILocalPositionAnima>();
                    element.mPosAnima.Init();
                    // Every slot reports the end of its move to OnOutputPosEnd, which uses it to
                    // blank other finished labels.
                    element.mPosAnima.OnAnimaEnd = OnOutputPosEnd;
                    element.mPosAnima.SetAnima(EXP_OUTPUT_POS_TIME,destPos,originPos);
                    
                    element.mAlphaAnima = oneExpObj.GetComponent<UIWidgetAlphaAnima>();
                    
                    if (element.mAlphaAnima == null)
                        element.mAlphaAnima = oneExpObj.AddComponent<UIWidgetAlphaAnima>();
                    element.mAlphaAnima.Init();
                    element.mAlphaAnima.SetAnima(EXP_OUTPUT_ANIMA_TIME,EXP_OUTPUT_ALPHA_TIME);
                    mExpOutPutArray[i] = element;
                    
            }
        }
    }
    

    void OnShowChargePanel()
    {
        ChargeManager.Instance.Go2Charge();
    }

	void RefreshHeadText()
	{
		// Entity 0 is taken as the local user here. The method stops silently if that entity is
		// not a UserEntity, and logs a warning if no character is selected.
		UserEntity me = EntityManager.instance.GetEntity(0) as UserEntity;
		if(me == null)
			return ;
		CharSummary charSum = GameClient.instance.GetSelectChar();
		if( charSum == null )
		{
			Debug.LogWarning ("No User!!!");
			return;
		}
		// The level comes first from the selected character summary. OnUserReady then overwrites
		// it with the entity's own level whenever the entity exists.
		SetPlayerLevel(charSum.Level.ToString());
		OnUserReady (null);
		// a head made after the user was built has missed its GEPlayerGetName
		OnPlayerGetBaseZhanDouLi(null);
	}

    void OnMyTeamIdentityChanged(ClientEvent eve)
    {
        if (mIsLeader == null)
        {
            return;
        }
		bool bIsLeader = false;
		// The leader mark shows only when the player is both in a team and its leader; in every
		// other case it is hidden.
		if (TeamManager.instance.IsInTeam() & TeamManager.instance.IsLeader())
		{
			bIsLeader = true;
		}
		mIsLeader.SetActive(bIsLeader);
    }

    void OnUserReady(ClientEvent eve)
    {
        UserEntity userEntity = EntityManager.instance.GetUserEntity();
        if (userEntity != null)
        {
            // Registers OnUpdateScores with the entity so later changes redraw a single bar. It
            // then draws ScoresType values 0 to 2 once; any of them that is not HP, MP or AP falls
            // to the default case and draws nothing.
            userEntity.RegisterUserScoresChanged(OnUpdateScores);
            for (int i = 0; i < 3; ++i)
            {
                UpdateScoresLabel((ScoresType)i);
            }

            if (mPlayerHeadLabel != null)
            {
                mPlayerHeadLabel.text = string.Empty;
                mPlayerHeadLabel.text = userEntity.GetHeadIconImg();
            }

			SetPlayerLevel(userEntity.GetLevelValue().ToString());
        }

		// VIP and buff display are refreshed even without a user entity; in that case
		// OnVipLevelChanged returns without changing anything.
		OnVipLevelChanged (null);
        OnInitBuff(null);
    }

    public void OnClickPlayerHead(GameObject gameObject)
    {
        
    }

    /// <summary>
    /// Callback from the user entity; it redraws only the bar whose score type changed.
    /// </summary>
    public void OnUpdateScores(ScoresInfo scoresInfo)
    {
        UpdateScoresLabel(scoresInfo.type);
    }


    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        // Drops widget references, the experience values and the singleton, then removes every
        // event subscription made in Awake.
        mHp = null;
        mMp = null;
        mEXP = null;
        mSp = null;
        mBaseZhanDouLi = null;
        mPlayerLevel = null;
        mDomainInfo = null;
        mBuffes = null;
        Avatar = null;
        mMaxExp = 0;
        mCurExp = 0;
        mPlayerHeadLabel = null;
        mIsLeader = null;
        mWindow = null;
        mBuffObjs = null;
        mChargeBtn = null;
        mInst = null;
        ClientEventManager.instance.RemoveProcessFunction(GameEventID.GELevelChanged, OnSetPlayerLevel);
        ClientEventManager.instance.RemoveProcessFunction(GameEventID.GEPlayerGetName, OnPlayerGetBaseZhanDouLi);
        ClientEventManager.instance.RemoveProcessFunction(GameEventID.GEBattleScoreChanged, OnPlayerGetBaseZhanDouLi);
        ClientEventManager.instance.RemoveProcessFunction(GameEventID.GEUIFreshUserHead, OnFreshUserHead);
        ClientEventManager.instance.RemoveProcessFunction(GameEventID.GEUserCreated, OnUserReady);
        ClientEventManager.instance.RemoveProcessFunction(GameEventID.GEUITeamIdentityChanged, OnMyTeamIdentityChanged);
        ClientEventManager.instance.RemoveProcessFunction(GameEventID.GEExpChanged, OnExpChanged);
        ClientEventManager.instance.RemoveProcessFunction(GameEventID.GEMaxExpChanged, OnMaxExpChanged);
        if (HardWareQuality.mSplitSceneLoaded)
            ClientEventManager.instance.RemoveProcessFunction(GameEventID.GELoadSceneEnd2, OnLoadSceneEnd);
        else
            ClientEventManager.instance.RemoveProcessFunction(GameEventID.GELoadSceneEnd, OnLoadSceneEnd);
        ClientEventManager.instance.RemoveProcessFunction(GameEventID.GECHANGESHOWFPS, OnChangeShowFPS);
        ClientEventManager.instance.RemoveProcessFunction(GameEventID.GEVipLevelChanged, OnVipLevelChanged);
        ClientEventManager.instance.RemoveProcessFunction(GameEventID.GEVipMissionStateChange, OnVipStateChange);
        ClientEventManager.instance.RemoveProcessFunction(GameEventID.GEHidePlayerHead, OnHidePlayerHead);

    }

    private void OnLoadSceneEnd(ClientEvent eve)
    {
        // The window is hidden in the PetHouse dungeon type or on map 15 and shown everywhere
        // else, so leaving either place restores it at the next scene end.
        if (DungeonManager.Instance.GetDunType() == TDungeonType.PetHouse||GameClient.instance.MapID==15)
        {
            mWindow.SetActive(false);
        }
        else
        {
            mWindow.SetActive(true);
        }
    }

    private void OnHidePlayerHead(ClientEvent eve)
    {
        // Unlike OnLoadSceneEnd, this checks only the dungeon type, not the map ID.
        if (DungeonManager.Instance.GetDunType() == TDungeonType.PetHouse)
        {
            mWindow.SetActive(false);
        }
        else
        {
            mWindow.SetActive(true);
        }
    }

    public override void OnShow(object showParam = null)
    {
		// Each show re-evaluates the VIP pulse and the leader mark, pushes the current bonuses to
		// the buff list if it exists, and drops any pending or visible experience labels.
		OnVipLevelChanged(null);
		OnMyTeamIdentityChanged(null);
        if( mBuffes != null )
        {
		    mBuffes.UpdateBonusChanged(PlayerBuffManager.GetInstance().mBonus);
        }
        HideExpOutput();
    }
    #endregion
    #region event handles
    /// <summary>
    /// set player's level value
    /// </summary>
    void OnSetPlayerLevel(ClientEvent eve)
    {
        string level = string.Empty;
        // The new level arrives as event parameter 0, as a string.
        eve.GetParameterString(ref level, 0);
        SetPlayerLevel(level);
    }
    void OnPlayerGetBaseZhanDouLi(ClientEvent eve)
    {
		UserEntity me = EntityManager.instance.GetEntity(0) as UserEntity;
		if(me == null)
			return ;

		// Takes the entity's preformatted battle score string instead of an event parameter, so it
		// works for both events and for direct calls with null.
		SetBaseZhanDouLi(me.GetBatScoreStr());
    }
    #endregion
    public void SetBaseZhanDouLi(string value)
    {
        if (mBaseZhanDouLi != null)
        {
            mBaseZhanDouLi.text = value;
        }
    }

    public void SetPlayerLevel(string level)
    {
        mSB.Length = 0;
        // The level is followed directly by the localized Lvl string with no separator; for
        // example, level 25 with suffix S gives "25S".
        mSB.AppendFormat("{0}{1}", level,StringManagerParser.instance().GetStaticStringVal("Lvl"));
        if (mPlayerLevel != null)
        {
            mPlayerLevel.text = mSB.ToString();
        }
    }

    void OnFreshUserHead(ClientEvent eve)
    {
        
    }

    /// <summary>
    /// update the userBar's property by type given
    /// <param name="type">the property type</param>
    /// </summary>
    void UpdateScoresLabel(ScoresType type)
    {
        // Each case reads current and max from ScoresManager, clamps a negative current to 0, and
        // writes the text "current/max" and a fill between 0 and 1. Nothing is drawn when max is 0
        // or the bar is missing. For example, 350 of 1000 gives "350/1000" and a fill of 0.35.
        int current = 0;
        int max = 0;
        UserEntity user = EntityManager.instance.GetUserEntity();
        if(user == null)
        {
            return;
        }
        ScoresManager manager = ScoresManager.instance;
        if (manager == null)
        {
            return;
        }
        ScoresInfo info = null;
        switch (type)
        {
            case ScoresType.HP:
                {
                    info = manager.GetScoresInfo(ScoresType.HP);
                    current = info.Current;
                    max = info.Max;
                    if (mHp != null && max > 0)
                    {
                        if (current < 0)
                        {
                            current = 0;
                        }
                        if (mHp.centerLabel != null)
                        {
                            mHp.centerLabel.text = string.Format("{0}/{1}",current, max);
                        }
                        mHp.sliderValue = (float)current / (float)max;

                    }
                    // This check runs whether or not the bar was drawn. With a threshold of 0.3,
                    // HP 250/1000 raises the event once with true, and further drops raise
                    // nothing. Once HP climbs past 0.3 of max, the event is raised once with
                    // false. A current of exactly 0 never sets the latch.
                    if (!mHpTooLow && ((float)current / (float)max <= Setting.MedicationBeginFlashValue))
                    {
						{
							if (current != 0)
							{
								mHpTooLow = true;
								// AddEvent returns an event to fill in. Its parameters are the
								// on/off flag and then the score type.
								ClientEvent cev = ClientEventManager.instance.AddEvent(GameEventID.GEUserHpOrMpTooLow);
								if (cev != null)
								{
									cev.SetID(GameEventID.GEUserHpOrMpTooLow);
									cev.AddParameter(true);
									cev.AddParameter(ScoresType.HP);
								}
							}
						}

                    }
                    else if (mHpTooLow && ((float)current / (float)max > Setting.MedicationBeginFlashValue))
                    {
                        mHpTooLow = false;
                        ClientEvent cev = ClientEventManager.instance.AddEvent(GameEventID.GEUserHpOrMpTooLow);
                        if (cev != null)
                        {
                            cev.SetID(GameEventID.GEUserHpOrMpTooLow);
                            cev.AddParameter(false);
                            cev.AddParameter(ScoresType.HP);
                        }
                    }
                }
                break;
            case ScoresType.MP:
                {
                    info = manager.GetScoresInfo(ScoresType.MP);
                    current = info.Current;
                    max = info.Max;
                    if (mMp != null && max > 0)
                    {
                        if (current < 0)
                        {
                            current = 0;
                        }
                        if (mMp.centerLabel != null)
                        {
                            mMp.centerLabel.text = string.Format("{0}/{1}",current, max);
                        }
                        mMp.sliderValue = (float)current / (float)max;
                    }
                }
                break;
            // The AP score fills the pb4 bar held in mSp.
            case ScoresType.AP:
                {
                    info = manager.GetScoresInfo(ScoresType.AP);
                    current = info.Current;
                    max = info.Max;
                    if (mSp != null && max > 0)
                    {
                        if (current < 0)
                        {
                            current = 0;
                        }
                        if (mSp.centerLabel != null)
                        {
                            mSp.centerLabel.text = string.Format("{0}/{1}",current, max);
                        }
                        mSp.sliderValue = (float)current / (float)max;

                    }
                }
                break;
            default:
                break;
        }
    }

    void OnButtonClick(GameObject go)
    {
		// Clicks closer together than mClickDelta are dropped. For example, a second click 0.3 s
		// after an accepted one is ignored and does not move the timestamp, so a third click at
		// 0.6 s is accepted.
		if (Time.time - mLastClickHeadTime < mClickDelta)
		{
			return;
		}
		mLastClickHeadTime = Time.time;
		ClientEvent cev = ClientEventManager.instance.AddEvent(GameEventID.GEMainMenuAnimaStart);
		if (cev != null)
		{
			cev.SetID(GameEventID.GEMainMenuAnimaStart);
		}
    }
    #region exp process
    void OnExpChanged(ClientEvent eve)
    {
        // The old value is kept so that only increases are queued as floating labels. A drop, such
        // as 500 to 200, only redraws the bar.
        long lastExp = mCurExp;
        eve.GetParameterInt64(ref mCurExp, 0);
        if (mCurExp > lastExp)
            AddExpOutput(mCurExp - lastExp);
        Flush();
    }

    void OnMaxExpChanged(ClientEvent eve)
    {
        // Only stores the new maximum. The bar is not redrawn until the next Flush, which comes
        // with the next experience change.
        eve.GetParameterInt64(ref mMaxExp, 0);
    }

    #endregion
    void OnDungeonRunChanged(ClientEvent eve)
    {
        // Hides the window only while a dungeon is running on map 15, and shows it in every other
        // case.
        bool iInDungeon = DungeonManager.Instance.DungeonPlaying();
        if (iInDungeon)
        {
            if (GameClient.instance.MapID == 15)
            {
                if (mWindow != null)
                {
                    mWindow.SetActive(false);
                }
            }
            else
            {
                if (mWindow != null)
                {
                    mWindow.SetActive(true);
                }
            }
        }
        else
        {
            if (mWindow != null)
            {
                mWindow.SetActive(true);
            }
        }
    }

    void Flush()
    {
        // A zero maximum gives an empty bar and "0.00%". Otherwise the ratio drives both the bar
        // and the text; for example, 1234 of 5000 gives a fill of 0.2468 and the text "24.68%".
        if (mEXP == null || mEXP.centerLabel == null)
        {
            return;
        }
        float value = 0.0f;
        if (mMaxExp == 0)
        {
            mEXP.sliderValue = 0;
        }
        else
        {
            value = (float)mCurExp / (float)mMaxExp;
            mEXP.sliderValue = value;
        }
        mSB.Length = 0;
        mSB.AppendFormat("{0}%", (value * 100.0f).ToString("f2"));
        mEXP.centerLabel.text = mSB.ToString();
    }

    void OnChangeShowFPS(ClientEvent eve)
    {
        // Without an event the flag stays false.
        bool b = false;
        if (eve != null)
        {
            eve.GetParameterBool(ref b, 0);
        }
        // The first call only builds the label and hooks ShowFPS, and the flag is applied only on
        // later calls. The label copies font, overflow, rotation and scale from the level label
        // and sits 30 units below it.
        if (mDomainInfo == null)
        {
            mDomainInfo = NGUITools.AddChild<UILabel>(mWindow);
            if (mDomainInfo != null)
            {
                mDomainInfo.font = mPlayerLevel.font;
                mDomainInfo.overflowMethod = mPlayerLevel.overflowMethod;
                Vector3 pos = mPlayerLevel.transform.localPosition;
                pos.y -= 30.0f;
                mDomainInfo.transform.localPosition = pos;
                mDomainInfo.transform.localRotation = mPlayerLevel.transform.localRotation;
                mDomainInfo.transform.localScale = mPlayerLevel.transform.localScale;
            }
            // ShowFPS is added to the GUI object if absent, and each of its refreshes flows
            // through OnFPSRefresh into SetDebugInfo.
            GameObject go = GameObject.Find("GUI");
            if (go != null)
            { 
                ShowFPS fps = go.GetComponent<ShowFPS>();
                if (fps == null)
                {
                    fps = go.AddComponent<ShowFPS>();
                }
                if (fps != null)
                {
                    fps.onFPSRefresh += OnFPSRefresh;
                }
            }
        }
        else
        {
            mDomainInfo.gameObject.SetActive(b);
        }
    }

    void OnVipLevelChanged(ClientEvent eve)
    {
        UserEntity mainUser = EntityManager.instance.GetUserEntity();
        if (mainUser != null)
        {

			// A level above VipManager's maximum blanks the label. The scale pulse is updated in
			// either case.
			byte vip_level = mainUser.GetVipLevelValue();
			if (vip_level < 0 || vip_level > VipManager.Instance.GetVipMaxLevel())
			{
				if (mVipLabel != null)
				{
					mVipLabel.text = string.Empty;
				}
			}
			else
			{
				if (mVipLabel != null)
				{
					mVipLabel.text = string.Empty;
					// Any in-range level, including 0, is written into the rich-label icon markup.
					mVipLabel.text=string.Format("<I=1,62,60>#icon_ui_2:VIP{0}</I>", vip_level);
				}
			}

			ChangeVipScale(vip_level);
        }
    }

	void OnVipStateChange(ClientEvent eve)
	{
		UserEntity mainUser = EntityManager.instance.GetUserEntity();
		if (mainUser != null)
		{
			// Only the pulse is reconsidered here; the VIP label text is left as it is.
			ChangeVipScale(mainUser.GetVipLevelValue());
		}
	}

	void ChangeVipScale(byte level)
	{
		// The button pulses at VIP level 0 or when QuestMgrEx.Instance.GetCanAwardVIPQuestNB
		// returns more than zero. Otherwise the pulse stops and the button returns to unit scale.
		if (level == 0)
		{
			if (mVipTweenScale != null)
			{
				mVipTweenScale.enabled = true;
			}
		}
		else if(QuestMgrEx.Instance.GetCanAwardVIPQuestNB() > 0u)
		{
			if (mVipTweenScale != null)
			{
				mVipTweenScale.enabled = true;
			}
		}
		else
		{
			if (mVipTweenScale != null)
			{
				mVipTweenScale.enabled = false;
				mVipTweenScale.transform.localScale = Vector3.one;
			}
		}
	}

    void OnFPSRefresh(string fps)
    {
        SetDebugInfo(fps);
    }

    void SetDebugInfo(string info)
    {
        // Does nothing until OnChangeShowFPS has created mDomainInfo, so the call from Awake has
        // no visible effect.
        if (mDomainInfo != null)
        {
            mDomainInfo.text = info;
        }
    }

    void OnBuyEnergyClicked()
    {
        // Opens the window through an event with PTT_Title as its parameter, so this panel holds
        // no reference to that window.
        ClientEvent cev = ClientEventManager.instance.AddEvent(GameEventID.GEShowWindow);
        if (cev != null)
        {
            cev.SetID(GameEventID.GEShowWindow);
            cev.AddParameter("PTT_Title");
        }
    }

    void OnVipClicked()
    {
		// The SelectVipTab string is passed to PPA_PayAward as its show parameter.
		List<string> param = new List<string>();
		param.Add("SelectVipTab");
		GameUIManager.instance.ShowWindow("PPA_PayAward", true, param, null);
    }
    //////////////////////////////////////////////////////////////
    // funciton: 玩家的BUFF信息
    //////////////////////////////////////////////////////////////
    void OnInitBuff(ClientEvent eve)
    {
        if (null != mBuff)
        {
            // Attaches a new BuffIconList to the buff object and initializes it; OnShow later
            // feeds it bonus data.
            mBuffes = mBuff.AddComponent<BuffIconList>();
            if (null != mBuffes)
            {
                mBuffes.OnInit("MODIFIERS", true);
            }
        }
    }

    //////////////////////////////////////////////////////////////
    // funciton: 经验显示效果
    //////////////////////////////////////////////////////////////

    void Update()
    {
        // Returns at once while the queue is empty, so the timer advances only while gains are
        // waiting. Each time the timer passes EXP_OUTPUT_SHOW_RATE, the oldest gain is shown and
        // the timer restarts from 0, so three gains queued in one frame appear about 0.1 s apart.
        if (mExpOutPutList.Count <= 0)
            return;
        mExpOutputTimer += Time.deltaTime;
        if (mExpOutputTimer > EXP_OUTPUT_SHOW_RATE)
        {
            mExpOutputTimer = 0;
            BeginExpOutputEffect(mExpOutPutList[0]);
            mExpOutPutList.RemoveAt(0);
        }
    }

    public void AddExpOutput(long changeValue)
    {
        // Queues a floating gain without touching mCurExp or the experience bar.
        mExpOutPutList.Add(changeValue);
    }

    void BeginExpOutputEffect(long changeValue)
    {
        if (mExpOutputEffect != null)
        {
            // Stopping before playing restarts the particle effect, children included, from the
            // beginning for each gain.
            mExpOutputEffect.Stop(true);
            mExpOutputEffect.Play(true);
        }
        // Wrapping happens before the slot is used, so slots run from 0 to MAX_EXP_LABEL_COUNT
        // minus one, and the oldest label is overwritten when all are in use.
        if (mCurrentOutputIndex >= MAX_EXP_LABEL_COUNT)
        {
            mCurrentOutputIndex = 0;
        }
        
        // The text is the localized Exp string, a plus sign and the gain; for example, a gain of
        // 120 ends in "+120".
        mExpOutPutArray[mCurrentOutputIndex].mLabel.text = StringManagerParser.instance().GetStaticStringVal("Exp") + "+" + changeValue.ToString();
        mExpOutPutArray[mCurrentOutputIndex].mAlphaAnima.BeginAnima();
        mExpOutPutArray[mCurrentOutputIndex].mPosAnima.BeginAnima();
        mCurrentOutputIndex++;
    }

    void OnOutputPosEnd(UILocalPositionAnima lpa)
    {
        // When one label's move ends, every other label that has text and is no longer moving is
        // blanked. The label that just finished keeps its text until a later label ends its move.
        for (int i = 0; i < MAX_EXP_LABEL_COUNT; i++)
        {
            if (mExpOutPutArray[i] == null || mExpOutPutArray[i].mLabel == null || mExpOutPutArray[i].mPosAnima == null)
                continue;
            if (mExpOutPutArray[i].mLabel.text == string.Empty || mExpOutPutArray[i].mPosAnima == lpa)
                continue;
            if (!mExpOutPutArray[i].mPosAnima.GetIsDuringAnima())
            {
                mExpOutPutArray[i].mLabel.text = string.Empty;
            }
        }
    }

    void HideExpOutput()
    {
        // Clears pending gains, stops the effect and blanks every label. It runs on show and on
        // disable, so old gains do not appear when the panel returns.
        mExpOutPutList.Clear();
        if (mExpOutputEffect != null)
        {
            mExpOutputEffect.Stop(true);
        }
        int len = mExpOutPutArray == null ? 0 : mExpOutPutArray.Length;
        for (int i = 0; i < len; i++)
        {
            ExpOutPutElement item = mExpOutPutArray[i];
            if(item == null || item.mLabel == null || item.mLabel.gameObject == null)
                continue;
            item.mLabel.text = string.Empty;
        }
    }
    void OnDisable()
    {
        HideExpOutput();
    }
}
