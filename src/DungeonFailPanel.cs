/*
 * Shows the dungeon-failure settlement window: on show it copies the dungeon statistics into
 * labels, then plays a timed two-page animation and, under auto battle, leaves the dungeon by
 * itself. Update drives the opening from accumulated frame time (arrows first, then the first
 * result page). Tween and fade callbacks chain the rest: time panel, extra-exp panel, total-exp
 * panel, a hold of INTERFACE_1_STOP_TIME, fade-out of page one, then page two with its money and
 * item panels. The bool flags and the two timers are the state shared between Update and these
 * callbacks, and SetUI resets them so each show replays the sequence from the start.
 */
using System.Text;
using UnityEngine;
using FenteDex;
using ZentaRix;
using Common;

///<summary>
/// 副本失败界面
///</summary>
class DungeonFailPanel : GameUIPanelBase
{
    /// <summary>
    /// Number of reward item slots; Awake looks up children it0 through it5 for them, and OnClose
    /// clears the same array.
    /// </summary>
    private const int MAX_ITEM_COUNT = 6;  
    
    /// <summary>
    /// Scratch reference that Awake reuses for each child lookup; after Awake it holds whichever
    /// node was looked up last.
    /// </summary>
    private GameObject mCachedGo;

    // 副本统计
    private DungeonStatistics mStatistics;

    // 总经验
    private ExUIRichLabel mTotalExpLabel;

    // 金币
    private ExUIRichLabel mMoneyLabel;

    // 灵气
    private ExUIRichLabel mLingQiLabel;

    // 真气
    private ExUIRichLabel mZhenQiLabel;

    // 荣誉
    private ExUIRichLabel mPvPHonorLabel;

    // 友情点
    private ExUIRichLabel mFriendPointLabel;

    // 绑定元宝
    private ExUIRichLabel mBoundYuanbaoLabel;

    // VIP加成
    private ExUIRichLabel mVipBonusLabel;

    // 组队加成
    private ExUIRichLabel mTeamBonusLabel;

    // 全局加成
    private ExUIRichLabel mGlobalBonusLabel;

    // 经验加成
    private ExUIRichLabel mExpBonusLabel;

    /// <summary>
    /// Reused by Awake to build each slot path instead of allocating a new builder per slot.
    /// </summary>
    private StringBuilder mStringBuilder = new StringBuilder();

    // 获得的物品数组
    private UIGameItemEx2[] mObtainItemArray = new UIGameItemEx2[MAX_ITEM_COUNT];
    
    // 动画开始时间
    public float BEGIN_ARROW_TIME;

    // 开始背景时间
    public float BEGIN_BG_TIME = 0.24f;

    // 开始界面1时间
    public float BEGIN_INTERFACE_1_TIME = 1.4f;

    // 界面1停止总时间
    public float INTERFACE_1_STOP_TIME = 1.5f;

    // 是否开始动画
    private bool mIsBeginAnima = false;

    // 开始箭头
    private bool mBeginArrow = false;

    // 开始界面1
    private bool mBeginInterfaceOne = false;

    // 界面1是否停止计时
    private bool mInterfaceOneStopBegin = false;
    
    // 离开副本标志
    private bool mLeaveDungeonFlag = false;

    // 开始时间
    private float mBeginTime = 0f;

    // 刚弹出窗口时，倒计时终止合计时间
    private float mTotalTime = 0;

    //左箭头动画
    private UITween mLeftArrow;

    //右箭头动画
    private UITween mRightArrow;

    //界面1动画
    private UITween mInterfaceOne;

    //界面2动画
    private UITween mInterfaceTwo;

    // 界面1Panel渐变
    private UIPanelAlphaAnima mPanelInterfaceOne;

    // 剩余时间Panel渐变
    private UIPanelAlphaAnima mPanelTime;

    // 额外经验Panel渐变
    private UIPanelAlphaAnima mPanelExtraExp;

    // 总经验Panel渐变
    private UIPanelAlphaAnima mPanelTotalExp;

    // 界面2Panel渐变
    private UIPanelAlphaAnima mPanelInterfaceTwo;

    // 金币获得Panel渐变
    private UIPanelAlphaAnima mPanelMoney;

    // 获得的物品列表Panel渐变
    private UIPanelAlphaAnima mPanelObtain;

    // 失败音效
    private AudioSource mFailAudio;

    // 显示标题音效
    private AudioSource mTitleAudio;

    // 离开按钮
    private ExUIButton mLeaveButton;

    /// <summary>
    /// Awake函数
    /// </summary>
    private void Awake()
    {
        // Window root; most label lookups below are relative to it, while some use full paths from
        // gameObject that pass through the same node.
        GameObject objWin = ObjectCommon.GetChild(gameObject,"Anchor/Window");

        #region 全局组件初始化
        // The leave button is hidden during page one: SetUI hides it and
        // OnInterfaceOneHideFinished shows it again.
        mLeaveButton = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/jiesuan2/lv1/b1");
        if (mLeaveButton != null)
        {
            mLeaveButton.OnButtonClick = OnLeaveButtonClick;
        }

        #endregion

        #region Interface I
        // 总经验
        mTotalExpLabel = ObjectCommon.GetChildRichLabel(objWin, "jiesuan1/lv3/p3/rl3");
        // 金币
        mMoneyLabel = ObjectCommon.GetChildRichLabel(objWin, "jiesuan2/lv1/p3/p1/rl1");
        // 灵气
        mLingQiLabel = ObjectCommon.GetChildRichLabel(objWin, "jiesuan2/lv1/p3/p2/rl1");
        // 真气
        mZhenQiLabel = ObjectCommon.GetChildRichLabel(objWin, "jiesuan2/lv1/p3/p3/rl1");
        // 荣誉
        mPvPHonorLabel = ObjectCommon.GetChildRichLabel(objWin, "jiesuan2/lv1/p3/p4/rl1");
        // 友情点
        mFriendPointLabel = ObjectCommon.GetChildRichLabel(objWin, "jiesuan2/lv1/p3/p5/rl1");
        // 元宝
        mBoundYuanbaoLabel = ObjectCommon.GetChildRichLabel(objWin, "jiesuan2/lv1/p3/p6/rl1");

        // VIP加成
        mVipBonusLabel = ObjectCommon.GetChildRichLabel(objWin, "jiesuan1/lv3/p2/p1/rl1");
        // Team加成
        mTeamBonusLabel = ObjectCommon.GetChildRichLabel(objWin, "jiesuan1/lv3/p2/p2/rl1");
        // Global加成
        mGlobalBonusLabel = ObjectCommon.GetChildRichLabel(objWin, "jiesuan1/lv3/p2/p3/rl1");
        // Exp加成
        mExpBonusLabel = ObjectCommon.GetChildRichLabel(objWin, "jiesuan1/lv3/p2/p4/rl1");

        // 左箭头动画
        mLeftArrow = new UITween(ObjectCommon.GetChild(gameObject,"Anchor/Window/ss8"),null, "");
        // 右箭头动画
        mRightArrow = new UITween(ObjectCommon.GetChild(gameObject,"Anchor/Window/ss7"),null, "");

        // 界面1动画
        mInterfaceOne = new UITween(ObjectCommon.GetChild(gameObject,"Anchor/Window/jiesuan1/lv3/ani"), gameObject,"InterfaceOneMoveFinished");
        // 界面2动画
        mInterfaceTwo = new UITween(ObjectCommon.GetChild(gameObject,"Anchor/Window/jiesuan2/lv1/ani"), gameObject,"InterfaceTwoMoveFinished");

        // Each fade helper is added here with AddComponent and given a 0.12 duration. The first
        // Init callback continues the fade-in chain. A second callback is set only for this
        // page-one panel, so its fade-out (OnInterfaceOneHideFinished) is the step that brings in
        // page two.
        mCachedGo = ObjectCommon.GetChild(gameObject, "Anchor/Window/jiesuan1");
        if (mCachedGo != null)
        {
            mPanelInterfaceOne = mCachedGo.AddComponent<UIPanelAlphaAnima>();
            if (mPanelInterfaceOne != null)
            {
                mPanelInterfaceOne.Init(null, OnInterfaceOneHideFinished, 0.12f);
            }
        }

        // Time panel; its callback, OnPanelTimeFinished, fades in the extra-exp panel next.
        mCachedGo = ObjectCommon.GetChild(gameObject, "Anchor/Window/jiesuan1/lv3/p1");
        if (mCachedGo != null)
        {
            mPanelTime = mCachedGo.AddComponent<UIPanelAlphaAnima>();
            if (mPanelTime != null)
            {
                mPanelTime.Init(OnPanelTimeFinished, null, 0.12f);
            }
        }

        // Extra-exp panel; its callback fades in the total-exp panel.
        mCachedGo = ObjectCommon.GetChild(gameObject, "Anchor/Window/jiesuan1/lv3/p2");
        if (mCachedGo != null)
        {
            mPanelExtraExp = mCachedGo.AddComponent<UIPanelAlphaAnima>();
            if (mPanelExtraExp != null)
            {
                mPanelExtraExp.Init(OnPanelExtraExpFinished, null, 0.12f);
            }
        }

        // Total-exp panel; its callback arms the hold timer that Update uses before page one fades
        // out.
        mCachedGo = ObjectCommon.GetChild(gameObject, "Anchor/Window/jiesuan1/lv3/p3"); 
        if (mCachedGo != null)
        {
            mPanelTotalExp = mCachedGo.AddComponent<UIPanelAlphaAnima>();
            if (mPanelTotalExp != null)
            {
                mPanelTotalExp.Init(OnPanelTotalExpFinished, null, 0.12f);
            }
        }

        // Page two gets no callbacks; its contents come in through the mInterfaceTwo tween and the
        // money and item panels.
        mCachedGo = ObjectCommon.GetChild(gameObject, "Anchor/Window/jiesuan2");
        if (mCachedGo != null)
        {
            mPanelInterfaceTwo = mCachedGo.AddComponent<UIPanelAlphaAnima>();
            if (mPanelInterfaceTwo != null)
            {
                mPanelInterfaceTwo.Init(null, null, 0.12f);
            }
        }

        // Money panel; its callback fades in the reward item list.
        mCachedGo = ObjectCommon.GetChild(gameObject, "Anchor/Window/jiesuan2/lv1/p3");
        if (mCachedGo != null)
        {
            mPanelMoney = mCachedGo.AddComponent<UIPanelAlphaAnima>();
            if (mPanelMoney != null)
            {
                mPanelMoney.Init(OnPanelMoneyFinished, null, 0.12f);
            }
        }

        // Reward item list panel, the last link in the page-two chain.
        mCachedGo = ObjectCommon.GetChild(gameObject, "Anchor/Window/jiesuan2/lv1/jiangli");
        if (mCachedGo != null)
        {
            mPanelObtain = mCachedGo.AddComponent<UIPanelAlphaAnima>();
            if (mPanelObtain != null)
            {
                mPanelObtain.Init(OnPanelObtainFinished, null, 0.12f);
            }
        }

        // The title clip is only looked up when the fail clip is found, so a missing fail node
        // leaves mTitleAudio null and PlayAudio then does nothing for it.
        mFailAudio = ObjectCommon.GetChildComponent<AudioSource>(objWin, "music/js_title01");
        if (mFailAudio)
        {
            mTitleAudio = ObjectCommon.GetChildComponent<AudioSource>(objWin, "music/js_title02");
        }
        if (mTitleAudio != null)
        {
            // 由于铃声音量开关的原因不能统一声音设置
            mTitleAudio.enabled = true;
        }

        // 物品列表
        for (int i = 0; i < MAX_ITEM_COUNT; ++i)
        {
            // Setting Length to 0 empties the builder, so each pass formats exactly one path, from
            // jiesuan2/lv1/jiangli/it0 to it5.
            mStringBuilder.Length = 0;
            mStringBuilder.AppendFormat("jiesuan2/lv1/jiangli/it{0}", i);
            mCachedGo = ObjectCommon.GetChild(objWin, mStringBuilder.ToString());
            // A missing slot node leaves its array entry null, which OnClose skips.
            if (mCachedGo != null)
            {
                mObtainItemArray[i] = mCachedGo.AddComponent<UIGameItemEx2>();
            }
        }
        #endregion
    }

    /// <summary>
    /// Runs three stages each frame: the opening timeline, the page-one hold and the auto-battle
    /// leave countdown. Each stage is guarded by its own flag, so it does nothing until SetUI or a
    /// callback arms it.
    /// </summary>
    private void Update()
    {
        if (mIsBeginAnima)
        {
            // mBeginTime only grows while the opening stage is armed. With BEGIN_ARROW_TIME at its
            // default of 0 and BEGIN_INTERFACE_1_TIME at 1.4, the arrows start on the first frame
            // and page one starts around the 85th frame at 60 frames per second.
            mBeginTime += Time.deltaTime;

            // Clearing mBeginArrow after firing makes the arrow tweens play once per show, even
            // though the time stays above the threshold on later frames.
            if (mBeginTime > BEGIN_ARROW_TIME && mBeginArrow)
            {
                if(mRightArrow != null)
                {
                    mRightArrow.DoTween();
                }
                if(mLeftArrow != null)
                {
                    mLeftArrow.DoTween();
                }
                mBeginArrow = false;                
            }

            if (mBeginTime > BEGIN_INTERFACE_1_TIME && mBeginInterfaceOne)
            {
                // Both flags drop here, so page one's tween fires once and the opening timer
                // stops. The rest of page one follows from the tween's InterfaceOneMoveFinished
                // callback.
                mBeginInterfaceOne = false;
                if (mInterfaceOne != null)
                {
                    mInterfaceOne.DoTween();
                }
                // 一旦播放该界面后的动画应该停止计时器
                mIsBeginAnima = false;

                // The title sound plays as page one moves in; OnInterfaceOneHideFinished plays it
                // again for page two.
                PlayAudio(mTitleAudio);
            }
        }

        // Armed by OnPanelTotalExpFinished once the last page-one panel has faded in.
        if (mInterfaceOneStopBegin)
        {
            mTotalTime += Time.deltaTime;

            // With the default 1.5, page one stays fully shown for just over 1.5 seconds before
            // the fade-outs below start.
            if (mTotalTime > INTERFACE_1_STOP_TIME)
            {
                mInterfaceOneStopBegin      = false;
                // Arms the auto-leave countdown. mTotalTime goes back to 0 because the countdown
                // reuses the same timer.
                mLeaveDungeonFlag           = true;
                mTotalTime                  = 0;
                
                if (mPanelInterfaceOne != null)
                {
                    // Fading out the page-one root also triggers OnInterfaceOneHideFinished, which
                    // brings in page two.
                    mPanelInterfaceOne.BeginAnima(false);
                }

                if (mPanelTime != null)
                {
                    mPanelTime.BeginAnima(false);
                }

                if (mPanelExtraExp != null)
                {
                    mPanelExtraExp.BeginAnima(false);
                }

                if (mPanelTotalExp != null)
                {
                    mPanelTotalExp.BeginAnima(false);
                }                
            }
        }

        // The countdown only advances while auto battle is on. When it is off, no time accumulates
        // and the flag stays set, so counting resumes once auto battle is on again.
        if (mLeaveDungeonFlag && AutoBattleManager.IsAutoBattle)
        {
            mTotalTime += Time.deltaTime;
            if (mTotalTime >= xyjClient.Setting.FailLeaveDungeonTime)
            {
                // A null result means no item entity remains in the scene, so the panel leaves
                // immediately.
                EntityCL firstEntity = Singleton<EntityManager>.GetInstance().GetFirstEntityByType(EntityType.Item);
                //如果自动战斗没有东西拾取
                if (firstEntity == null)
                {
                    // Clearing the flag first keeps later frames from calling LeaveDungeon again.
                    mLeaveDungeonFlag = false;
                    Singleton<DungeonManager>.GetInstance().LeaveDungeon();
                    GameUIManager.instance.ShowWindow("PCF_CalculateFail", false);
                }
                else
                {
                    // With a full bag the countdown ends here: ShowWindow is called with only the
                    // window name, and LeaveDungeon is not called.
                    if(Singleton<PlayerInvManager>.GetInstance().IsBagFull())
                    {
                        mLeaveDungeonFlag = false;
                        GameUIManager.instance.ShowWindow("PCF_CalculateFail");
                    }
                    else
                    {
                        // Otherwise the timer restarts, so items still on the ground postpone the
                        // check by another full FailLeaveDungeonTime.
                        mTotalTime = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 关闭回调
    /// </summary>
    public override void OnClose()
    {
        // The null check matters because OnRemove sets the array to null.
        if (mObtainItemArray == null)
        {
            return;
        }

        // The slots were handed to DungeonManager through SetUIObtainItem in OnShow. Slots whose
        // node was missing are null and are skipped.
        for (int i = 0, count = mObtainItemArray.Length; i < count; ++i)
        {
            if (mObtainItemArray[i] != null)
            {
                mObtainItemArray[i].Clear();
            }
        }
    }

    /// <summary>
    /// 移除窗口时处理
    /// </summary>
    public override void OnRemove()
    {
        // Drops every cached reference. After this, OnClose returns early and the null-guarded
        // callbacks skip their work.
        mCachedGo = null;
        mStatistics = null;
        mObtainItemArray = null;
        mTotalExpLabel = null;
        mMoneyLabel = null;
        mLingQiLabel = null;
        mZhenQiLabel = null;
        mPvPHonorLabel = null;
        mFriendPointLabel = null;
        mBoundYuanbaoLabel = null;
        mVipBonusLabel = null;
        mTeamBonusLabel = null;
        mGlobalBonusLabel = null;
        mExpBonusLabel = null;
        mLeftArrow = null;
        mRightArrow = null;
        mInterfaceOne = null;
        mInterfaceTwo = null;
        mPanelInterfaceOne = null;
        mPanelTime = null;
        mPanelExtraExp = null;
        mPanelTotalExp = null;
        mPanelInterfaceTwo = null;
        mPanelMoney = null;
        mPanelObtain = null;
        mFailAudio = null;
        mTitleAudio = null;
        mLeaveButton = null;
    }

    /// <summary>
    /// 显示窗口时处理
    /// </summary>
    /// <param name="showParam"></param>
    public override void OnShow(object showParam = null)
    {
        //在副本外的结算面板不显示，防止刷血时的未知bug
        if (!Singleton<DungeonManager>.GetInstance().DungeonPlaying())
        {
            // Outside a running dungeon the panel fills nothing: it adds a GEShowWindow event
            // carrying this window's name and returns, leaving labels and flags as they were.
            ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEShowWindow);
            if (e != null)
            {
                e.SetID(GameEventID.GEShowWindow);
                e.AddParameter("PCF_CalculateFail");
            }
            return;
        }

        // Other panels are hidden first, so only the settlement UI is showing while the animation
        // runs.
        GameUIManager.instance.HideAllActivePanel();
        GameUIManager.instance.ActiveUIWindow("PES_EquipSuggestion", false);
        GameUIManager.instance.ActiveUIWindow("PGS_GuajiSetting",false);

        // The item slot array goes to DungeonManager before SetUI, so the reward list is populated
        // by the manager rather than by this class.
        Singleton<DungeonManager>.GetInstance().SetUIObtainItem(mObtainItemArray);
        SetUI();
    }

    /// <summary>
    /// 设置UI显示
    /// </summary>
    private void SetUI()
    {
        // With no statistics, SetUI returns before arming any flag, so neither the animation nor
        // the auto-leave runs for this show.
        mStatistics = Singleton<DungeonManager>.GetInstance().GetStatistics();
        if (mStatistics == null)
        {
            return;
        }
        
        if (mLeaveButton != null)
        {
            // Kept hidden until page one has faded out.
            mLeaveButton.gameObject.SetActive(false);
        }

        // VIP加成
        if (mVipBonusLabel != null)
        {
            mVipBonusLabel.text = mStatistics.VipBonus.ToString();
        }
       
        // Team加成
        if (mTeamBonusLabel != null)
        {
            mTeamBonusLabel.text = mStatistics.TeamBonus.ToString();
        }
       
        // Global加成
        if (mGlobalBonusLabel != null)
        {
            mGlobalBonusLabel.text = mStatistics.GlobalBonus.ToString();
        }
       
        // Exp加成
        if (mExpBonusLabel != null)
        {
            mExpBonusLabel.text = mStatistics.ExpBonus.ToString();
        }
        
        // 总经验
        if (mTotalExpLabel != null)
        {
            mTotalExpLabel.text = mStatistics.GetObtainExp().ToString();
        }
        
        // 金币
        if (mMoneyLabel != null)
        {
            mMoneyLabel.text = mStatistics.GetObtainMoney().ToString();
        }
       
        // 灵气
        if (mLingQiLabel != null)
        {
            mLingQiLabel.text = mStatistics.GetObtainLingQi().ToString();
        }
       
        // 真气
        if (mZhenQiLabel != null)
        {
            mZhenQiLabel.text = mStatistics.GetObtainZhenQi().ToString();
        }
        
        // 荣誉
        if (mPvPHonorLabel != null)
        {
            mPvPHonorLabel.text = mStatistics.PvPHonor.ToString();
        }
        
        // 友情点
        if (mFriendPointLabel != null)
        {
            mFriendPointLabel.text = mStatistics.FriendPoint.ToString();
        }
       
        // 绑定元宝
        if (mBoundYuanbaoLabel != null)
        {
            mBoundYuanbaoLabel.text = mStatistics.BoundYuanbao.ToString();
        }

        // Every tween gets DoTween(false) here and a forward DoTween later in the timeline, so
        // repeated shows run the same sequence of calls.
        if (mRightArrow != null)
        {
            mRightArrow.DoTween(false);
        }
        if (mLeftArrow != null)
        {
            mLeftArrow.DoTween(false);
        }
        if (mInterfaceOne != null)
        {
            mInterfaceOne.DoTween(false);
        }
        if (mInterfaceTwo != null)
        {
            mInterfaceTwo.DoTween(false);
        }

        // Both page roots become visible at full alpha, while the inner panels start inactive so
        // the fade-in chain reveals them one at a time.
        if (mPanelInterfaceOne != null)
        {
            mPanelInterfaceOne.gameObject.SetActive(true);
            mPanelInterfaceOne.SetPanelAlpha(1f);
        }

        if (mPanelInterfaceTwo != null)
        {
            mPanelInterfaceTwo.gameObject.SetActive(true);
            mPanelInterfaceTwo.SetPanelAlpha(1f);
        }

        if (mPanelTime != null)
        {
            mPanelTime.gameObject.SetActive(false);
        }
        if (mPanelExtraExp != null)
        {
            mPanelExtraExp.gameObject.SetActive(false);
        }
        if (mPanelTotalExp != null)
        {
            mPanelTotalExp.gameObject.SetActive(false);
        }
        if (mPanelMoney != null)
        {
            mPanelMoney.gameObject.SetActive(false);
        }

        if (mPanelObtain != null)
        {
            mPanelObtain.gameObject.SetActive(false);
        }

        // 开启动画开关
        mIsBeginAnima = true;
        // 让箭头开始动画
        mBeginArrow = true;
        // 让界面1开始动画
        mBeginInterfaceOne = true;
        // Clearing the hold and leave flags and both timers makes a re-show restart from time
        // zero, even if the previous run was cut off partway.
        mInterfaceOneStopBegin = false;
        mLeaveDungeonFlag = false;
        mTotalTime = 0;
        mBeginTime = 0;
    }

    void OnLeaveButtonClick()
    {
        // A manual leave does the same as the auto-leave with no items left: leave the dungeon,
        // then hide this window.
        Singleton<DungeonManager>.GetInstance().LeaveDungeon();
        GameUIManager.instance.ShowWindow("PCF_CalculateFail", false);
    }

    /// <summary>
    /// Called through the name string given to the mInterfaceOne tween in Awake, so the two must
    /// match for the chain to start; it fades in the time panel.
    /// </summary>
    void InterfaceOneMoveFinished()
    {
        if (mPanelTime != null)
        {
            mPanelTime.BeginAnima(true);
        }
    }

    #region UI动画回调
    /// <summary>
    /// Second link of page one: the time panel has faded in, so the extra-exp panel follows.
    /// </summary>
    void OnPanelTimeFinished()
    {
        if (mPanelExtraExp != null)
        {
            mPanelExtraExp.BeginAnima(true);
        }
    }

    /// <summary>
    /// Third link: the total-exp panel follows the extra-exp panel.
    /// </summary>
    void OnPanelExtraExpFinished()
    {
        if (mPanelTotalExp != null)
        {
            mPanelTotalExp.BeginAnima(true);
        }
    }

    /// <summary>
    /// Resets the shared timer and arms Update's hold stage.
    /// </summary>
    void OnPanelTotalExpFinished()
    {
        mTotalTime = 0;
        mInterfaceOneStopBegin = true;
    }

    /// <summary>
    /// Runs after page one fades out: page two slides in, the leave button appears and the title
    /// sound restarts.
    /// </summary>
    void OnInterfaceOneHideFinished()
    {
        if (mInterfaceTwo != null)
        {
            mInterfaceTwo.DoTween(true);
        }
        if (mLeaveButton != null)
        {
            mLeaveButton.gameObject.SetActive(true);
        }
        PlayAudio(mTitleAudio);
    }

    /// <summary>
    /// Called through the name string given to the mInterfaceTwo tween; it starts the page-two fade
    /// chain with the money panel.
    /// </summary>
    void InterfaceTwoMoveFinished()
    {
        if (mPanelMoney != null)
        {
            mPanelMoney.BeginAnima(true);
        }
    }

    void OnPanelMoneyFinished()
    {
        if (mPanelObtain != null)
        {
            mPanelObtain.BeginAnima(true);
        }
    }

    /// <summary>
    /// Last link of the page-two chain; nothing further is started.
    /// </summary>
    void OnPanelObtainFinished()
    {

    }

    #endregion

    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="audio">音乐源</param>
    private void PlayAudio(AudioSource audio)
    {
        if (audio == null)
        {
            return;
        }

        // A clip that is already playing is stopped first, so the same source starts the clip
        // again from Play.
        if (audio.isPlaying)
        {
            audio.Stop();
        }
        audio.Play();
    }
}
