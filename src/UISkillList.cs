/*
 * Runs the skill panel. Awake binds the UI nodes, builds three pools of UISkillItem slots and four
 * shortcut bar slots, and registers for level, zhenqi, money and learned-skill notifications. When
 * the panel is shown, a tab is chosen. Its handler copies that tab's pool into mSkillItemList,
 * binds the PhraseManager phrases to it and selects an item. The selected item's current and
 * next-level data fill the upgrade area, and RefreshLevelUpState enables the level-up button only
 * when every requirement is met. Shortcut bar edits stay local until OnClose commits them through
 * ShortcutManager. Change handlers update the cached player values and set flags that Update uses
 * to recount the tab red dots. OnRemove undoes the Awake registrations.
 */
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using FenteDex;
using T3Sheets;
using UnityEngine;

/************************************************************************************
 *	
 *  描述        : 	技能界面模块
 *	
 ************************************************************************************/
public class UISkillList : GameUIPanelBase
{

    #region 变量

    /// <summary>
    /// Slot number compared against PhraseManager.GetPhraseBySlot. The phrase in this slot can
    /// never be placed on the shortcut bar, whether by a click in OnSkillbarClick or by the
    /// automatic placement in OnLearnedSkillReceive.
    /// </summary>
    private const int COMMON_ATTACK_SLOT = 1;	        // 平a槽号

    /// <summary>
    /// Each pool is filled from nodes it1 up to this maximum under its tab's branch. Nodes that do
    /// not exist are skipped, so a pool can end up shorter than its maximum.
    /// </summary>
    private const int ZDMaxItemNB = 20;		            // 主动技能最大显示数量
    private const int BDMaxItemNB = 20;		            // 被动技能最大显示数量		
    private const int QTMaxItemNB = 20;		            // 其他技能

    private const int cloneItemCount = 30;              // 技能个数

    private GameObject mWindow = null;                  // 界面节点
    /// <summary>
    /// Reused builder for child paths. Every use resets Length to 0 before AppendFormat, so one
    /// path never runs on into the next.
    /// </summary>
    private StringBuilderEx mSB = null;
    /// <summary>
    /// Scratch references used while binding nodes in Awake. No other method reads them afterwards;
    /// OnRemove only nulls them.
    /// </summary>
    private GameObject mCacheGo = null;
    private UIEventListener mCacheLis = null;
    private Vector3 mCacheVec3;

    /// <summary>
    /// Holds the same UISkillItem objects as the pool of the current tab. The tab handlers refill
    /// it, and the indexes used by ShowSkillInfo, RefurbishSelect and FillSkillInfo are positions
    /// in this list.
    /// </summary>
    private QuickList<UISkillItem> mSkillItemList = null;           // 显示的技能列表
    private QuickList<UISkillItem> mInitiativeItemList = null;      // 主动技能
    private QuickList<UISkillItem> mPassiveItemList = null;         // 被动技能
    private QuickList<UISkillItem> mRestsItemList = null;           // 其他技能

    // 升级相关节点
    private GameObject mLevelUpButton = null;
    private ExUIButton mLevelUpUIButton = null;
    private GameObject mCanLvlUpEffect = null;
    /// <summary>
    /// Item currently shown in the upgrade area. Only ShowSkillInfo sets it; the level-up button,
    /// the shortcut bar click and the learned-skill callback read it.
    /// </summary>
    private UISkillItem mSelectItem = null;
    private GameObject mSkillObj = null;

    private ExUIRichLabel mSkillName = null;                // 技能名称
    private UILabel mSkillLevel = null;                     // 技能等级
    private UILabel mLevelupLabel = null;                   // 升级上限文本
    private ExUIRichLabel mCurrentSkillDescriptionLabel = null;
    private UILabel mNextLvlSkillDescriptionLabel = null;
    private UILabel mNextLvlSkillMPLabel = null;
    private UILabel mNextLvlSkillCDLabel = null;
    private UILabel mRequireUserLvlLabel = null;
    private ExUIRichLabel mRequireYinLiangLabel = null;
    private ExUIRichLabel mRequirezhenQiLabel = null;

    // 分页节点
    private UILabel mInitiativeMentionLabel = null;         // 主动提示标签
    private UILabel mPassiveMentionLabel = null;            // 被动提示标签
    private UILabel mXPMentionLabel = null;                 // 绝技提示标签
    private UISprite mInitiativeMentionSprite = null;       // 主动提示图标
    private UISprite mPassiveMentionSprite = null;          // 被动提示图标
    private UISprite mXPMentionSprite = null;               // 绝技提示图标

    // 当前人物属性相关
    private int mUserLevel;                             // 人物等级 
    private int mUserMoney;                             // 人物银两
    private long mUserZhenQi;                           // 人物真气

    // 是否技能升级节点
    public UISkillItem mMentionItem = null;    // 要显示提示红色节点 由规则决定显示 
    /// <summary>
    /// Static, so every instance shares the value. SetSkillIcon resets it and sets it again when it
    /// marks an item; ShowSkillInfo clears it before calling SetSkillIcon(true) on the selected
    /// item.
    /// </summary>
    public static bool mIsSetSkilMentionIcon = false;

    // 判断状态
    private bool IsMoneyCosted = false;
    private bool IsZhenqiCosted = false;
    private bool IsLevelUp = false;

    // 技能槽
    private QuickList<SkillBar> mSkillBarList = null;
    /// <summary>
    /// Becomes true once the local shortcut bar has been changed since OnShow. ReplaceAllSkill
    /// sends anything to ShortcutManager only while it is set.
    /// </summary>
    private bool mCanReplaceShortcut = false;

    // 主动/被动/绝技
    private ExUITab[] mTabs = new ExUITab[3];
    private Vector3[] mPos = new Vector3[3];
    private Window[] mWindowName = new Window[3];

    /// <summary>
    /// While true, RefurbishSelect leaves the current selection alone. FillSkillInfo sets it; the
    /// money, zhenqi and level handlers clear it so automatic selection resumes.
    /// </summary>
    private bool mIsClick = false;

    #endregion

    #region 界面操作

    /// <summary>
    /// 创建界面
    /// 建议只在这里获得节点，不要在任何其他函数获得节点，而且任何时候都不可以使用transform.findchild()和GameObject.Find! 
    /// </summary>
    private void Awake()
    {
        // All lists are created before any handler is registered, because FillSkillInfo and the
        // other handlers read them.
        mSB = new StringBuilderEx();
        mSkillItemList = new QuickList<UISkillItem>();
        mInitiativeItemList = new QuickList<UISkillItem>();
        mPassiveItemList = new QuickList<UISkillItem>();
        mRestsItemList = new QuickList<UISkillItem>();
        mSkillBarList = new QuickList<SkillBar>();

        /// 添加替换技能列表事件
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GELevelChanged, OnUserLevelChange);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEZhenQiChanged, OnZhenQiChange);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GESkillItemRefurbish, FillSkillInfo);
        Singleton<MoneyManger>.GetInstance().AddMoneyDelegate(OnUpdateMoney);
        Singleton<PhraseManager>.GetInstance().OnLearnedSkillReceive = OnLearnedSkillReceive;

        // 获取节点 
		mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window");

        // 获取玩家属性值备用
        UserEntity user = Singleton<EntityManager>.GetInstance().GetEntity(0) as UserEntity;
        if (user != null)
        {
            mUserLevel = user.GetLevelValue();
            mUserMoney = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY);
            mUserZhenQi = user.GetZhenQiValue();
        }

        // 返回按钮
        mCacheGo = ObjectCommon.GetChild(mWindow, "lv0/back1/b1");
        if (null != mCacheGo)
        {
            UIEventListener mCacheLis = UIEventListener.Get(mCacheGo);
            mCacheLis.onClick = OnClickCloseButton;
        }


		mInitiativeMentionLabel = ObjectCommon.GetChildUILabel(mWindow, "lv1/t1/l1");
		mPassiveMentionLabel = ObjectCommon.GetChildUILabel(mWindow, "lv1/t2/l2");
		mXPMentionLabel = ObjectCommon.GetChildUILabel(mWindow, "lv1/t3/l3");


		// 获取分页节点
		mInitiativeMentionSprite = ObjectCommon.GetChildUISprite(mWindow, "lv1/t1/s1");
		if (null != mInitiativeMentionSprite)
		{
			mInitiativeMentionSprite.gameObject.SetActive(false);
		}
		mPassiveMentionSprite = ObjectCommon.GetChildUISprite(mWindow, "lv1/t2/s1");
		if (null != mPassiveMentionSprite)
		{
			mPassiveMentionSprite.gameObject.SetActive(false);
		}
		mXPMentionSprite = ObjectCommon.GetChildUISprite(mWindow, "lv1/t3/s1");
		if (null != mXPMentionSprite)
		{
			mXPMentionSprite.gameObject.SetActive(false);
		}


        #region item列表填充
        // 获取技能显示列表
        for (int i = 1; i <= ZDMaxItemNB; i++)
        {
            mSB.Length = 0;
            mSB.AppendFormat("lv1/zhudong/it{0}", i);
            UISkillItem item = ObjectCommon.AddChildComponent<UISkillItem>(mWindow, mSB.ToString());
            if (null != item)
            {
                item.Init();
                mInitiativeItemList.Add(item);
            }
        }

        for (int i = 1; i <= BDMaxItemNB; i++)
        {
            mSB.Length = 0;
            mSB.AppendFormat("lv1/beidong/it{0}", i);
            UISkillItem item = ObjectCommon.AddChildComponent<UISkillItem>(mWindow, mSB.ToString());
            if (null != item)
            {
                item.Init();
                mPassiveItemList.Add(item);
            }
        }

        GameObject tempGo = null;
        for (int i = 1; i <= QTMaxItemNB; i++)
        {
            mSB.Length = 0;
            mSB.AppendFormat("lv1/qita/it{0}", i);
            UISkillItem item = ObjectCommon.AddChildComponent<UISkillItem>(mWindow, mSB.ToString());
            if (null != item)
            {
                item.Init();
                mRestsItemList.Add(item);
            }
        }
        tempGo = ObjectCommon.GetChild(mWindow, "lv1/qita/it3");
        if (null != tempGo)
        {
            tempGo.SetActive(false);
        }
        tempGo = ObjectCommon.GetChild(mWindow, "lv1/qita/l2");
        if (null != tempGo)
        {
            tempGo.SetActive(false);
        }
        tempGo = ObjectCommon.GetChild(mWindow, "lv1/qita/ss2");
        if (null != tempGo)
        {
            tempGo.SetActive(false);
        }
        #endregion


        #region 创建选项卡脚本

        // 创建选项卡脚本
        mTabs[0] = ObjectCommon.GetChildExUITab(mWindow, "lv1/t1");
        if (null != mTabs[0])
        {
            mWindowName[0] = Window.InitiactiveSkill;
            mPos[0] = mTabs[0].gameObject.transform.localPosition;
            mTabs[0].OnClickHandler = OnInitiativeBtnClick;
        }
        mTabs[1] = ObjectCommon.GetChildExUITab(mWindow, "lv1/t2");
        if (null != mTabs[1])
        {
            mWindowName[1] = Window.PassiveSkill;
            mPos[1] = mTabs[1].gameObject.transform.localPosition;
            mTabs[1].OnClickHandler = OnPassiveBtnClick;
        }
        mTabs[2] = ObjectCommon.GetChildExUITab(mWindow, "lv1/t3");
        if (null != mTabs[2])
        {
            mWindowName[2] = Window.JueJi;
            mPos[2] = mTabs[2].gameObject.transform.localPosition;
            mTabs[2].OnClickHandler = OnXPBtnClick;
        }
        #endregion


        #region 升级区域

        // mLevelUpButton and mLevelUpUIButton come from the same node. The first gets the click
        // listener; the second is the ExUIButton whose disable flag OnLevelUpButtonClick checks
        // before doing anything.
        mCanLvlUpEffect = ObjectCommon.GetChild(mWindow, "lv2/lv2/effect");
        mLevelUpButton = ObjectCommon.GetChild(mWindow, "lv2/lv2/b1");
        mLevelUpUIButton = ObjectCommon.GetChildExUIButton(mWindow, "lv2/lv2/b1");
        if (null != mLevelUpButton)
        {
            mCacheLis = UIEventListener.Get(mLevelUpButton);
            mCacheLis.onClick = OnLevelUpButtonClick;
        }

        // The upgrade labels start empty and are filled by RefreshNextLevelInfo once an item is
        // selected.
        mLevelupLabel = ObjectCommon.GetChildUILabel(mWindow, "lv2/lv1/l7");
        if (null != mLevelupLabel)
        {
            mLevelupLabel.text = string.Empty;
        }
        mCurrentSkillDescriptionLabel = ObjectCommon.GetChildRichLabel(mWindow, "lv2/lv1/l8");

        mNextLvlSkillDescriptionLabel = ObjectCommon.GetChildUILabel(mWindow, "lv2/lv1/l2");
        if (null != mNextLvlSkillDescriptionLabel)
        {
            mNextLvlSkillDescriptionLabel.text = string.Empty;
        }
        mNextLvlSkillMPLabel = ObjectCommon.GetChildUILabel(mWindow, "lv2/lv1/l4");
        if (null != mNextLvlSkillMPLabel)
        {
            mNextLvlSkillMPLabel.text = string.Empty;
        }
        mNextLvlSkillCDLabel = ObjectCommon.GetChildUILabel(mWindow, "lv2/lv1/l6");
        if (null != mNextLvlSkillCDLabel)
        {
            mNextLvlSkillCDLabel.text = string.Empty;
        }
        mRequireUserLvlLabel = ObjectCommon.GetChildUILabel(mWindow, "lv2/lv2/l2");
        if (null != mRequireUserLvlLabel)
        {
            mRequireUserLvlLabel.text = string.Empty;
        }
        mRequireYinLiangLabel = ObjectCommon.GetChildRichLabel(mWindow, "lv2/lv2/rl1");
        if (null != mRequireYinLiangLabel)
        {
            mRequireYinLiangLabel.text = string.Empty;
        }
        mRequirezhenQiLabel = ObjectCommon.GetChildRichLabel(mWindow, "lv2/lv2/rl2");
        if (null != mRequirezhenQiLabel)
        {
            mRequirezhenQiLabel.text = string.Empty;
        }

        mSkillName = ObjectCommon.GetChildRichLabel(mWindow, "lv2/l1");
        if (null != mSkillName)
        {
            mSkillName.text = string.Empty;
        }
        mSkillLevel = ObjectCommon.GetChildUILabel(mWindow, "lv2/l2");
        if (null != mSkillLevel)
        {
            mSkillLevel.text = string.Empty;
        }

        #endregion


        #region 技能快捷栏

        // Each shortcut slot is built from two nodes. The b1 child becomes the button that calls
        // OnSkillbarClick, and the parent node gets a UIIconBase whose sprite is its ss3 child.
        for (int i = 5; i <= 8; i++)
        {
			mSB.Length = 0;
			mSB.AppendFormat("lv1/zd/it{0}/b1", i);
            SkillBar skillbar = new SkillBar();
            skillbar.Button = ObjectCommon.GetChild(mWindow, mSB.ToString());
            if (null != skillbar.Button)
            {
                mCacheLis = UIEventListener.Get(skillbar.Button);
                mCacheLis.onClick = OnSkillbarClick;
            }

			mSB.Length = 0;
			mSB.AppendFormat("lv1/zd/it{0}", i);
			mCacheGo = ObjectCommon.GetChild(mWindow, mSB.ToString());
            if (null != mCacheGo)
            {
                skillbar.skillIcon = mCacheGo.AddComponent<UIIconBase>();
                skillbar.skillIcon.spirteIcon = ObjectCommon.GetChildUISlicedSprite(mCacheGo, "ss3");
            }

            // With i running from 5 to 8, i - 3 gives shortcut indexes 2 to 5. OnShow reaches the
            // same shortcuts with i + 2 for list positions 0 to 3.
            skillbar.shortcut = Singleton<ShortcutManager>.GetInstance().GetShotcut(i - 3);

            skillbar.skillIcon.iconTextObj = ObjectCommon.GetChild(mCacheGo, "l1");

            mSkillBarList.Add(skillbar);

        }

        // Parent node of the shortcut bar. Only the initiative tab keeps it active.
        mSkillObj = ObjectCommon.GetChild(mWindow, "lv1/zd");

        OpenSkillbar();
        #endregion

    }
    // 根据模块是否开放，界面动态调整（屏蔽开启模块的分页）
    void UpdatePos()
    {
        // Packs the visible tabs into the saved positions in order, leaving no gap. Example: with
        // tab 0 hidden, tab 1 moves to mPos[0] and tab 2 to mPos[1]. Hidden tabs keep whatever
        // position they had.
        int pos = 0;
        for (int i = 0; i < 3; i++)
        {
            if (null == mTabs[i])
            {
                continue;
            }

            if (mTabs[i].gameObject.activeSelf)
            {
                mTabs[i].gameObject.transform.localPosition = mPos[pos];
                pos++;
            }
        }
    }

    // 根据模块是否打开，隐藏不显示(避免两边传数据，一方传了另一方没收到导致界面显示不统一)
    void UpdateVisual()
    {
        // Each tab follows UIController.IsWindowOpened for its window. UpdatePos has to run after
        // this so its packing sees the new active states.
        for (int i = 0; i < 3; i++)
        {
            if (null == mTabs[i])
            {
                continue;
            }

            mTabs[i].gameObject.SetActive(UIController.GetInstance().IsWindowOpened(mWindowName[i]));
        }
    }

    // 窗口状态改变时更新技能界面
    void OnWindowStateChanged(ClientEvent eve)
    {
        // Runs for GEWindowStateChange only between OnShow and OnClose. Visibility is set before
        // positions, in the order UpdatePos needs.
        UpdateVisual();
        UpdatePos();
    }

    public override void OnShow(object showParam = null)
    {
        // Shortcut edits start clean on each show, so closing without any change sends nothing.
        mCanReplaceShortcut = false;

        SkillBar skillBar = null;
        for (int i = 0, icount = mSkillBarList.Count; i < icount; i++)
        {
            skillBar = mSkillBarList[i];
            // The shortcuts are looked up again on every show. Each slot's phrase is reset to the
            // learned phrase in its shortcut's slot, which discards any local edits that were
            // never sent.
            skillBar.shortcut = Singleton<ShortcutManager>.GetInstance().GetShotcut(i + 2);
            if (null == skillBar || null == skillBar.skillIcon || null == skillBar.shortcut)
            {
                continue;
            }

            skillBar.phrase = Singleton<PhraseManager>.GetInstance().GetLearnedPhraseBySlot(skillBar.shortcut.Slot);
        }

        if (null != mLevelUpUIButton)
        {
            mLevelUpUIButton.EnableEmphasize();
        }

        // Registered here and removed in OnClose, so tab visibility tracks window changes only
        // while the panel is open.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEWindowStateChange, OnWindowStateChanged);

        // The rest of the show work is deferred to a coroutine that spreads it over the following
        // frames.
        StartCoroutine(CoroutineShow());
    }

    /// <summary>
    /// Order of the work: tab visibility and the starting tab come first, then the red dots a frame
    /// later, then one shortcut icon per frame.
    /// </summary>
    private IEnumerator CoroutineShow()
    {
        /// 延时1帧刷新界面，避免图标加载失败
        yield return 1;

		/// 更新界面分页状态
		UpdateVisual();
		UpdatePos();

		// A show argument can pick the starting tab. Its first element is parsed as a tab index,
		// and only 1 or 2 pass the range check, so an argument of 0 or an out-of-range value
		// presses no tab here.
		List<string> args = GameUIManager.instance.GetShowArgs("PSi_Skill") as List<string>;
		if (null != args && args.Count > 0)
		{
			// A non-numeric argument makes Convert.ToInt32 throw. The exception is logged, and the
			// argument is still removed below so it is not reused on the next show.
			try
			{
				int tabIndex = Convert.ToInt32(args[0]);
				if (tabIndex > 0 && tabIndex < mTabs.Length)
				{
					if (null == mTabs[tabIndex])
					{
						Debug.LogError("tab is null");
						// A null tab ends the coroutine here, which also skips the red dots and
						// the shortcut icon refresh that follow.
						yield break;
					}
					if (!mTabs[tabIndex].gameObject.activeSelf)
					{
						// A requested tab that UpdateVisual hid is not pressed; the TAB_NOT_OPEN
						// message is shown instead.
						RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("TAB_NOT_OPEN");
					}
					else
					{
						mTabs[tabIndex].pressed = true;
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.LogException(ex.Message);
			}
			GameUIManager.instance.RemoveShowArgs("PSi_Skill");
		}
		else
		{
			/// 默认为主动技能
			if (null != mTabs[0])
			{
				mTabs[0].pressed = true;
			}
		}

		yield return 1;

        /// 显示红点
        ShowRedIcon();

        // 刷新主动技能栏
        int i = 0, maxCount = mSkillBarList.Count;
        for ( ; i < maxCount; i++)
        {
            SkillBar skillBar = mSkillBarList[i];
            if (null == skillBar || null == skillBar.skillIcon || null == skillBar.shortcut)
            {
                continue;
            }

            skillBar.skillIcon.FlushItemIcon(skillBar.shortcut.Atlas, skillBar.shortcut.Icon);
            yield return 1;
        }
    }

    void Update()
    {
        // Any of the three flags means a money, zhenqi or learned-skill change has happened. The
        // red dots are recomputed once and GESKILLITEMCHANGE is raised. ShowRedIcon clears the
        // flags, so this does not repeat on the next frame.
        if (IsMoneyCosted || IsZhenqiCosted || IsLevelUp)
        {
            ShowRedIcon();
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GESKILLITEMCHANGE);
        }
    }

    private void ShowRedIcon()
    {
        // Each tab's counter is computed from its own PhraseManager list, whichever tab is open.
        SetRedIcon(Singleton<PhraseManager>.GetInstance().GetInitiativePhraseList(), ref mInitiativeMentionSprite, ref mInitiativeMentionLabel);
        SetRedIcon(Singleton<PhraseManager>.GetInstance().GetPassivePhraseList(), ref mPassiveMentionSprite, ref mPassiveMentionLabel);
        SetRedIcon(Singleton<PhraseManager>.GetInstance().GetXpPhraseList(), ref mXPMentionSprite, ref mXPMentionLabel);

        IsMoneyCosted = false;
        IsZhenqiCosted = false;
        IsLevelUp = false;
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public override void OnClose()
    {
        // Pending shortcut bar edits are sent to ShortcutManager first, while every slot still
        // holds its phrase.
        ReplaceAllSkill();

        // Dropping the show argument makes the next opening start on the default tab unless a new
        // argument is given.
        GameUIManager.instance.RemoveShowArgs("PSi_Skill");

        if (null != mRequireYinLiangLabel)
        {
            mRequireYinLiangLabel.Clear();
        }
        if (null != mRequirezhenQiLabel)
        {
            mRequirezhenQiLabel.Clear();
        }

        for (int i = 0, icount = mSkillBarList.Count; i < icount; i++)
        {
            SkillBar skillBar = mSkillBarList[i];
            if (null == skillBar || null == skillBar.skillIcon)
            {
                continue;
            }
            skillBar.skillIcon.ClearItem();
        }

        // Only the initiative pool is cleared here. The other pools are cleared the next time
        // RefreshPhraseList runs.
        for (int i = 0; i < mInitiativeItemList.Count; ++i)
        {
            if (null == mInitiativeItemList[i])
            {
                continue;
            }
            mInitiativeItemList[i].ClearItem();
        }

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEWindowStateChange, OnWindowStateChanged);
    }

    /// <summary>
    /// 在这侧清除脚本使用的数据模型的相关数据。
    /// </summary>
    public override void OnRemove()
    {
        // Must be the last call on the panel: the lists are set to null below, and the handlers
        // and tab methods read them without checking.
        mWindow = null;
        mSB = null;
        mCacheGo = null;
        mCacheLis = null;

        for (int i = 0; i < mTabs.Length; i++)
        {
            mTabs[i] = null;
        }

        mSkillItemList.Clear();
        mSkillItemList = null;
        mInitiativeItemList.Clear();
        mInitiativeItemList = null;
        mPassiveItemList.Clear();
        mPassiveItemList = null;
        mRestsItemList.Clear();
        mRestsItemList = null;

        mLevelUpButton = null;
        mLevelUpUIButton = null;
        mSelectItem = null;

        mLevelupLabel = null;
        mCurrentSkillDescriptionLabel = null;
        mNextLvlSkillDescriptionLabel = null;
        mNextLvlSkillMPLabel = null;
        mNextLvlSkillCDLabel = null;
        mRequireUserLvlLabel = null;
        mRequireYinLiangLabel = null;
        mRequirezhenQiLabel = null;

        mSkillBarList.Clear();
        mSkillBarList = null;

        mInitiativeMentionLabel = null;
        mInitiativeMentionSprite = null;
        mPassiveMentionLabel = null;
        mPassiveMentionSprite = null;
        mXPMentionLabel = null;
        mXPMentionSprite = null;

        mSkillName = null;
        mSkillLevel = null;
        mSkillObj = null;

        // Each removal matches a registration made in Awake. The learned-skill callback is cleared
        // by assigning null rather than by removing a delegate.
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GELevelChanged, OnUserLevelChange);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEZhenQiChanged, OnZhenQiChange);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GESkillItemRefurbish, FillSkillInfo);
        Singleton<MoneyManger>.GetInstance().RemoveMoneyDelegate(OnUpdateMoney);
        Singleton<PhraseManager>.GetInstance().OnLearnedSkillReceive = null;
    }

    #endregion

    #region 响应事件

    // 技能升级按钮
    void OnLevelUpButtonClick(GameObject go)
    {
        // The button is disabled by RefreshLevelUpState whenever the level, zhenqi, money or
        // learned check fails; clicks on it are ignored then.
        if (null != mLevelUpUIButton && mLevelUpUIButton.disable)
        {
            return;
        }

        if (null != mSelectItem && mSelectItem.mPhrase != null && mSelectItem.mPhrase.GetSkillInfo() != null)
        {
            // Only the request is sent, with the skill ID cast to ushort. This method changes no
            // UI itself.
            T3MsgHandle.MsgPhrase.SendLearnSkillToServer((ushort)mSelectItem.mPhrase.GetSkillInfo().ID);
        }
    }

    // 界面开启并选中获得的第一个技能项
    void FillSkillInfo(ClientEvent eve)
    {
        if (null == eve)
        {
            return;
        }
        if (null == mSkillItemList || mSkillItemList.Count <= 0)
        {
            return;
        }

        // Marks the selection as chosen from the event. Later RefurbishSelect calls then leave it
        // alone until a money, zhenqi or level change clears the mark.
        mIsClick = true;

        int index = 0;
        // index is preset to 0 before the event's first int parameter is read. It is used as a
        // position in mSkillItemList.
        eve.GetParameter<int>(ref index, 0);
        ShowSkillInfo(index);
    }

    // 选中技能项并显示
    void ShowSkillInfo(int index)
    {
        // The previous item's effect is stopped before the bounds check. An index past the end
        // therefore leaves the old item selected but without its effect.
        if (null != mSelectItem)
        {
            mSelectItem.StopEffect();
        }

        if (index >= mSkillItemList.Count)
        {
            return;
        }

        UISkillItem item = mSkillItemList[index];
        if (null == item)
        {
            return;
        }
        else
        {
            mSelectItem = item;
            // 填充并刷新技能升级界面
            RefreshNextLevelInfo(item);
            // 播放选中特效
            mSelectItem.PlayEffect();

            mSelectItem.SetSkillIcon(false);

            mIsSetSkilMentionIcon = false;
            mSelectItem.SetSkillIcon(true);
        }
    }

    // 允许设置快捷栏
    void OnSkillbarClick(GameObject go)
    {
        // A slot is assigned only when the selection is a draggable, non-passive skill that is
        // learned at level 1 or above and is not the common-attack slot's phrase. Any failed check
        // ignores the click.
        if (null == mSelectItem)
        {
            return;
        }

        Phrase phrase = mSelectItem.mPhrase;
        if (phrase == null || phrase.GetSkillInfo() == null)
        {
            return;
        }
        if (!phrase.GetSkillInfo().IsDrag)
        {
            return;
        }

        // 被动技能不允许设置快捷栏
        if (phrase.GetSkillInfo().IsPassive)
        {
            return;
        }

        // The selection is swapped for the learned Phrase instance. The common-attack check and
        // the duplicate check below both compare Phrase objects by reference.
        phrase = Singleton<PhraseManager>.GetInstance().GetLearnedPhraseBySkillID(phrase.GetSkillInfo().ID);
        if (null == phrase)
        {
            return;
        }
        if (phrase.GetSkillLevel() <= 0)
        {
            return;
        }
        if (phrase == Singleton<PhraseManager>.GetInstance().GetPhraseBySlot(COMMON_ATTACK_SLOT))
        {
            return;
        }


        SkillBar skillbar = null;
        // The clicked button identifies the slot. The change stays local until ReplaceAllSkill
        // runs on close.
        for (int i = 0, icount = mSkillBarList.Count; i < icount; i++)
        {
            skillbar = mSkillBarList[i];
            if (null != skillbar && skillbar.Button == go && null != skillbar.shortcut && null != skillbar.skillIcon)
            {
                mCanReplaceShortcut = true;
                skillbar.skillIcon.FlushItemIcon(phrase.GetSkillInfo().Atlas, phrase.GetSkillInfo().Icon);
                skillbar.phrase = phrase;

                // 点击技能栏，清除界面上面相同技能的图标
                for (int j = 0; j < icount; j++)
                {
                    SkillBar otherBar = mSkillBarList[j];
                    if (j == i || null == otherBar || null == otherBar.skillIcon)
                    {
                        continue;
                    }
                    if (phrase == otherBar.phrase)
                    {
                        otherBar.skillIcon.ClearItem();
                        otherBar.phrase = null;
                    }
                }

                break;
            }
        }
    }

    // 关掉技能界面传消息给服务器替换技能快捷栏
    void ReplaceAllSkill()
    {
        if (!mCanReplaceShortcut)
        {
            return;
        }

        SkillBar skillbar = null;
        // Every slot with a shortcut is written back, not only the edited ones. A slot holding a
        // phrase replaces its shortcut with that phrase's SkillList slot; an empty slot discards
        // its shortcut.
        for (int i = 0, icount = mSkillBarList.Count; i < icount; i++)
        {
            skillbar = mSkillBarList[i];
            if (null == skillbar || null == skillbar.shortcut)
            {
                continue;
            }

            if (null != skillbar.phrase)
            {
                Singleton<ShortcutManager>.GetInstance().OnReplace(TInventory.SkillList, skillbar.phrase.Slot, TInventory.ShortcutList, skillbar.shortcut.ShortcutIndex);
            }
            else
            {
                Singleton<ShortcutManager>.GetInstance().OnDiscard(TInventory.ShortcutList, skillbar.shortcut.ShortcutIndex);
            }
        }
    }

    // 分页逻辑处理：角色属性
    void OnCharacterTabClick()
    {
        GameUIManager.instance.ShowWindow("PEQ_Equip", true);
    }

    // 刷新主动技能分布列表
    public void RefreshNextLevelInfo(UISkillItem item)
    {
        if (null == item || item.mPhrase == null || item.mPhrase.GetSkillInfo() == null)
        {
            return;
        }

        // The current description always comes from the item's own sheet. The other labels depend
        // on which of the three cases below applies.
        if (null != mCurrentSkillDescriptionLabel)
        {
            mCurrentSkillDescriptionLabel.text = item.mPhrase.GetSkillInfo().SkillExplain;
        }

        // ph is the next-level phrase. It is null when no next level exists, which the second case
        // treats as maximum level.
        Phrase ph = Singleton<PhraseManager>.GetInstance().GetNextLevelSkill(item.mPhrase);

        T3StringManager.StringManagerParser parser = T3StringManager.StringManagerParser.instance();

        // The not-learned test comes first, so an unlearned skill is shown this way even when ph
        // is null.
        if (null == Singleton<PhraseManager>.GetInstance().GetLearnedPhraseBySkillID(item.mPhrase.GetSkillInfo().ID)) // 未学习
        {
            BrickSheet brick = item.mPhrase.GetSkillInfo();
            if (null == brick)
            {
                return;
            }

            if (null != mLevelupLabel)
            {
                mLevelupLabel.text = parser.GetStaticStringVal("LearnInfo") + " : ";
            }
            if (null != mNextLvlSkillDescriptionLabel)
            {
                mNextLvlSkillDescriptionLabel.text = brick.SkillExplain;
            }

            // MP cost is element 1 of CostType and is written only when the array has at least two
            // entries. Otherwise the label keeps its previous text.
            if (null != mNextLvlSkillMPLabel && brick.CostType.Length >= 2)
            {
                mNextLvlSkillMPLabel.text = brick.CostType[1].ToString();
            }

            if (null != mNextLvlSkillCDLabel)
            {
                mNextLvlSkillCDLabel.text = brick.CDTime.ToString() + parser.GetStaticStringVal("Second");
            }
            if (null != mRequireUserLvlLabel)
            {
                mRequireUserLvlLabel.text = brick.LevelLimit.ToString() + parser.GetStaticStringVal("Lvl");
            }

            // An unlearned skill shows zero money and zero zhenqi, in the same rich-label format
            // the third case uses for real costs.
            if (null != mRequireYinLiangLabel)
            {
                mRequireYinLiangLabel.text = "0<I=1,30,30>#item_1:tongqian</I>";
            }

            if (null != mRequirezhenQiLabel)
            {
                mRequirezhenQiLabel.text = "0<I=1,30,30>#item_1:zhenqi_s</I>";
            }

            if (null != mSkillName)
            {
                mSkillName.text = parser.GetStaticStringVal("LeftMB") + brick.SkillName + parser.GetStaticStringVal("RightMB");
            }

            if (null != mSkillLevel)
            {
                mSkillLevel.text = parser.GetStaticStringVal("NotLearn");
            }
        }
        else if (ph == null)    // 已学满级
        {
            BrickSheet brick = item.mPhrase.GetSkillInfo();
            if (null == brick)
            {
                return;
            }

            if (null != mLevelupLabel)
            {
                mLevelupLabel.text = parser.GetStaticStringVal("LevelMax") + " : ";
            }
            if (null != mNextLvlSkillDescriptionLabel)
            {
                mNextLvlSkillDescriptionLabel.text = brick.SkillExplain;
            }

            if (null != mNextLvlSkillMPLabel && brick.CostType.Length >= 2)
            {
                mNextLvlSkillMPLabel.text = brick.CostType[1].ToString();
            }

            if (null != mNextLvlSkillCDLabel)
            {
                mNextLvlSkillCDLabel.text = brick.CDTime.ToString() + parser.GetStaticStringVal("Second");
            }
            if (null != mRequireUserLvlLabel)
            {
                // At maximum level the required player level is shown as 0.
                mRequireUserLvlLabel.text = ("0");
            }

            if (null != mRequireYinLiangLabel)
            {
                mRequireYinLiangLabel.text = "0<I=1,30,30>#item_1:tongqian</I>";
            }

            if (null != mRequirezhenQiLabel)
            {
                mRequirezhenQiLabel.text = "0<I=1,30,30>#item_1:zhenqi_s</I>";
            }

            if (null != mSkillName)
            {
                mSkillName.text = parser.GetStaticStringVal("LeftMB") + brick.SkillName + parser.GetStaticStringVal("RightMB");
            }

            if (null != mSkillLevel)
            {
                mSkillLevel.text = parser.GetStaticStringVal("LevelMax");
            }

        }
        else    // 在等级中
        {
            // Costs and requirements come from the next level's sheet, while the level label still
            // reads the item's own sheet. Example: a level 3 skill shows level 3 together with the
            // level 4 money, zhenqi and player-level requirements.
            BrickSheet brick = ph.GetSkillInfo();
            if (null == brick)
            {
                return;
            }

            if (null != mLevelupLabel)
            {
                mLevelupLabel.text = parser.GetStaticStringVal("LevelupInfo") + " : ";
            }
            if (null != mNextLvlSkillDescriptionLabel)
            {
                mNextLvlSkillDescriptionLabel.text = brick.SkillExplain;
            }

            if (null != mNextLvlSkillMPLabel && brick.CostType.Length >= 2)
            {
                mNextLvlSkillMPLabel.text = brick.CostType[1].ToString();
            }

            if (null != mNextLvlSkillCDLabel)
            {
                mNextLvlSkillCDLabel.text = brick.CDTime.ToString() + parser.GetStaticStringVal("Second");
            }
            if (null != mRequireUserLvlLabel)
            {
                mRequireUserLvlLabel.text = (brick.LevelLimit.ToString() + parser.GetStaticStringVal("Lvl"));
            }

            if (null != mRequireYinLiangLabel)
            {
                mRequireYinLiangLabel.text = (brick.ReqMoney.ToString() + "<I=1,30,30>#item_1:tongqian</I>");
            }

            if (null != mRequirezhenQiLabel)
            {
                mRequirezhenQiLabel.text = (brick.ReqZhenQi.ToString() + "<I=1,30,30>#item_1:zhenqi_s</I>");
            }

            if (null != mSkillName)
            {
                mSkillName.text = parser.GetStaticStringVal("LeftMB") + brick.SkillName + parser.GetStaticStringVal("RightMB");
            }

            if (null != mSkillLevel)
            {
                mSkillLevel.text = (item.mPhrase.GetSkillInfo().Level + parser.GetStaticStringVal("Lvl"));
            }
        }

        // Every case that fills the labels continues here, so the requirement colours and the
        // level-up button always match what was just shown.
        RefreshLevelUpState();
    }

    // 升级技能刷新界面
    void RefreshLevelUpState()
    {
        if (null == mSelectItem)
        {
            return;
        }

        // Without a usable selection there is nothing to upgrade, so automatic selection gets a
        // chance to pick another item.
        Phrase selectPhrase = mSelectItem.mPhrase;
        if (selectPhrase == null || selectPhrase.GetSkillInfo() == null)
        {
            RefurbishSelect();
            return;
        }

        Phrase nextPhrase = Singleton<PhraseManager>.GetInstance().GetNextLevelSkill(selectPhrase);
        // No next level means maximum level. The button is disabled and its effect hidden before
        // another item is looked for.
        if (nextPhrase == null || nextPhrase.GetSkillInfo() == null)
        {
            // 满级
            if (null != mLevelUpUIButton)
            {
                mLevelUpUIButton.disable = true;
                mLevelUpUIButton.CancelEmphasize();
            }

            if (null != mCanLvlUpEffect)
            {
                mCanLvlUpEffect.SetActive(false);
            }

            RefurbishSelect();
            return;
        }

        // 计算真气消耗是否足够
        bool IsZhenqiEnough = mUserZhenQi >= nextPhrase.GetSkillInfo().ReqZhenQi;
        if (IsZhenqiEnough)
        {
            if (null != mRequirezhenQiLabel)
            {
                mRequirezhenQiLabel.color = Color.white; 
            }
        }
        else
        {
            if (null != mRequirezhenQiLabel)
            {
                mRequirezhenQiLabel.color = Color.red; 
            }
        }

        // 计算银两消耗是否足够
        bool IsMoneyEnough = mUserMoney >= nextPhrase.GetSkillInfo().ReqMoney;
        if (IsMoneyEnough)
        {
            if (null != mRequireYinLiangLabel)
            {
                mRequireYinLiangLabel.color = Color.white; 
            }
        }
        else
        {
            if (null != mRequireYinLiangLabel)
            {
                mRequireYinLiangLabel.color = Color.red; 
            }
        }

        // 判断等级是否够
        bool IsGradeEnough = mUserLevel >= nextPhrase.GetSkillInfo().LevelLimit;
        if (IsGradeEnough)
        {
            if (null != mRequireUserLvlLabel)
            {
                mRequireUserLvlLabel.color = Color.white; ; 
            }
        }
        else
        {
            if (null != mRequireUserLvlLabel)
            {
                mRequireUserLvlLabel.color = Color.red; ; 
            }

            // 等级不够刷新选取
            UISkillItem lastSelect = mSelectItem;
            RefurbishSelect();
            if (lastSelect != mSelectItem)
            {
                return;
            }
        }

        // 判断技能否已前置条件
        bool IsLearn = Singleton<PhraseManager>.GetInstance().GetLearnedPhraseBySkillID(selectPhrase.GetSkillInfo().ID) != null;

        if (IsGradeEnough && IsZhenqiEnough && IsMoneyEnough && IsLearn)
        {
            if (null != mLevelUpUIButton)
            {
                mLevelUpUIButton.disable = false;
                mLevelUpUIButton.EnableEmphasize();
            }

            if (null != mCanLvlUpEffect)
            {
                mCanLvlUpEffect.SetActive(true);
            }
        }

        else
        {
            if (null != mLevelUpUIButton)
            {
                mLevelUpUIButton.disable = true;
                mLevelUpUIButton.CancelEmphasize();
            }

            if (null != mCanLvlUpEffect)
            {
                mCanLvlUpEffect.SetActive(false);
            }
        }
    }

    // 刷新选取第一个可通过技能 当选择技能满级情况下自动进下一个未学习技能
    void RefurbishSelect()
    {
        // 如果点击出现的不刷新选取
        if (mIsClick)
        {
            return;
        }

        if (null == mSkillItemList)
        {
            return;
        }

        // Picks the first non-null item in the current list whose GetSkillStudyCount is above
        // zero. Example: counts 0, 0, 2 select position 2, and nothing changes if that item is
        // already selected.
        bool IsFind = false;
        int studyCount = 0;
        int index = 0;
        for (int i = 0; i < mSkillItemList.Count; ++i)
        {
            if (null == mSkillItemList[i])
            {
                continue;
            }

            if (!IsFind)
            {
                studyCount = mSkillItemList[i].GetSkillStudyCount();
                if (studyCount > 0)
                {
                    IsFind = true;
                    index = i;
                    break;
                }                
            }
        }

        // A final count of 0 means no item qualified, and the selection is left as it is.
        if (studyCount == 0)
        {
            return;
        }
        else if (mSkillItemList[index] != mSelectItem)
        {
            ShowSkillInfo(index);
        }
    }

    // 判定技能等级是否符合刷新条件
    bool IsQualifyLevelUp(Phrase ph)
    {
        // Uses the same level, money and zhenqi tests as RefreshLevelUpState, against the cached
        // values, but without the learned check. A phrase with no next level never qualifies.
        Phrase nph = Singleton<PhraseManager>.GetInstance().GetNextLevelSkill(ph);
        if (nph == null)
        {
            return false;
        }
        bool ret1 = mUserMoney >= nph.GetSkillInfo().ReqMoney;
        bool ret2 = mUserZhenQi >= nph.GetSkillInfo().ReqZhenQi;
        bool ret3 = mUserLevel >= nph.GetSkillInfo().LevelLimit;
        return ret1 && ret2 && ret3;
    }

    // 分页主动技能
    void OnInitiativeBtnClick()
    {
        // Only the initiative tab shows the shortcut bar; the passive and XP tabs hide it.
        if (null != mSkillObj)
        {
            mSkillObj.SetActive(true);
        }

        // mSkillItemList is refilled with this tab's pool in pool order, skipping nulls, before
        // the phrases are bound to it.
        if (null == mSkillItemList)
        {
            mSkillItemList = new QuickList<UISkillItem>();
        }
        else
        {
            mSkillItemList.Clear();
        }
        for (int i = 0; i < mInitiativeItemList.Count; ++i)
        {
            if (null == mInitiativeItemList[i])
            {
                continue;
            }
            mSkillItemList.Add(mInitiativeItemList[i]);
        }
        RefreshPhraseList(Singleton<PhraseManager>.GetInstance().GetInitiativePhraseList());
    }

    // 分页被动技能
    void OnPassiveBtnClick()
    {
        if (null != mSkillObj)
        {
            mSkillObj.SetActive(false);
        }

        // Same rebuild as the initiative tab, using the passive pool and PhraseManager's passive
        // list.
        if (null == mSkillItemList)
        {
            mSkillItemList = new QuickList<UISkillItem>();
        }
        else
        {
            mSkillItemList.Clear();
        }
        for (int i = 0; i < mPassiveItemList.Count; ++i)
        {
            if (null == mPassiveItemList[i])
            {
                continue;
            }
            mSkillItemList.Add(mPassiveItemList[i]);
        }
        RefreshPhraseList(Singleton<PhraseManager>.GetInstance().GetPassivePhraseList());
    }

    // 分页绝技技能
    void OnXPBtnClick()
    {
        if (null != mSkillObj)
        {
            mSkillObj.SetActive(false);
        }

        // Same rebuild again, using the third pool and PhraseManager's XP list.
        if (null == mSkillItemList)
        {
            mSkillItemList = new QuickList<UISkillItem>();
        }
        else
        {
            mSkillItemList.Clear();
        }
        for (int i = 0; i < mRestsItemList.Count; ++i)
        {
            if (null == mRestsItemList[i])
            {
                continue;
            }
            mSkillItemList.Add(mRestsItemList[i]);
        }
        RefreshPhraseList(Singleton<PhraseManager>.GetInstance().GetXpPhraseList());
    }

    // 退出按钮响应
    void OnClickCloseButton(GameObject go)
    {
        GameUIManager.instance.ShowWindow("PSi_Skill", false);
    }

    // 通用分页技能刷新方法
    void RefreshPhraseList(List<Phrase> phraseList)
    {
        // All three pools are cleared first, so items beyond the new list's length do not keep old
        // data.
        ClearItemList();

        if (null == phraseList || null == mInitiativeItemList)
        {
            return;
        }

        int len = phraseList.Count;
        bool IsFind = false;
        int studyCount = 0;
        int index = 0;

        // 设置新的数据
        for (int i = 0; i < len && i < mInitiativeItemList.Count && i < mSkillItemList.Count; ++i)
        {
            if (null == mInitiativeItemList[i])
            {
                continue;
            }

            mSkillItemList[i].SetSkillInfo(phraseList[i], i);

            if (!IsFind)
            {
                studyCount = mSkillItemList[i].GetSkillStudyCount();
                if (studyCount > 0)
                {
                    IsFind = true;
                    index = i;
                }
            }
        }

        // Selection and the mention icon are set only after every item has its data, because
        // SetSkillIcon scans the whole list.
        ShowSkillInfo(index);
        SetSkillIcon(mSkillItemList);
    }

    // 显示分页红点
    void SetRedIcon(List<Phrase> phraseList, ref UISprite sprite, ref UILabel label)
    {
        // Both the sprite and the label are needed; if either is missing, the tab is left
        // untouched.
        if(null == sprite || null == label)
        {
            return;
        }
        uint count = 0;
        
        // Counts the phrases in the list that are learned and can level up now. Example: if 3 of 7
        // qualify, the sprite is shown with the label 3; with 0, the sprite is hidden and the
        // label emptied.
        for (int i = 0; i < phraseList.Count; i++)
        {
            Phrase phrase = Singleton<PhraseManager>.GetInstance().GetLearnedPhraseBySkillID(phraseList[i].GetSkillID());
            if (null != phrase && IsQualifyLevelUp(phrase))
            {
                count++;
            }
        }
        if (count == 0)
        {
            sprite.gameObject.SetActive(false);
            label.text = string.Empty;
        }
        else
        {
            sprite.gameObject.SetActive(true);
            label.text = count.ToString();
        }
    }

    // 设置headicon是可以升级图标
    void SetSkillIcon(QuickList<UISkillItem> mSkillItemList)
    {
        // The parameter shares its name with the field, so this works on whatever list is passed
        // in.
        mIsSetSkilMentionIcon = false;

        List<UISkillItem> upgradeItems = new List<UISkillItem>();
        List<UISkillItem> studyItems = new List<UISkillItem>();

        SkillsType skilltype = SkillsType.Unknow;
        for (int i = 0; i < mSkillItemList.Count; i++)
        {
            if (null == mSkillItemList[i])
            {
                continue;
            }

            // Every item's mention icon is cleared before classification, so at most one item ends
            // up marked.
            mSkillItemList[i].SetSkillMentionIcon(false);
            skilltype = mSkillItemList[i].GetSkillsType(mSkillItemList[i].mPhrase, mSkillItemList[i]);

            // 添加非满级的满足升级条件的技能
            bool IsUpgradeSkill = skilltype == SkillsType.Upgrade;
            bool IsStudy = skilltype == SkillsType.EnabelStudy;
            if (IsUpgradeSkill)
            {
                upgradeItems.Add(mSkillItemList[i]);
            }
            else if (IsStudy)
            {
                studyItems.Add(mSkillItemList[i]);
            }
        }

        // 设置可升级技能闪烁
        bool IsSetIcon = false;
        // Learnable items take priority. The first one in list order gets the mention icon, has
        // its ExUITab pressed and becomes mMentionItem. An upgradable item is marked only when no
        // learnable item exists.
        foreach (var item in studyItems)
        {
            if (!IsSetIcon && null != item )
            {
                item.SetSkillMentionIcon(true);
                IsSetIcon = true;
                mIsSetSkilMentionIcon = true;

                ExUITab temTab = item.GetComponent<ExUITab>();
                if (null != temTab)
                {
                    temTab.pressed = true;
                }
                mMentionItem = item;
                break;
            }
        }
        if (!IsSetIcon)
        {
            foreach (var item in upgradeItems)
            {
                if (!IsSetIcon && null != item )
                {
                    item.SetSkillMentionIcon(true);
                    IsSetIcon = true;
                    mIsSetSkilMentionIcon = true;

                    ExUITab temTab = item.GetComponent<ExUITab>();
                    if (null != temTab)
                    {
                        temTab.pressed = true;
                    }
                    mMentionItem = item;
                    break;
                }
            }
        }
    }

    // 清空item列表
    void ClearItemList()
    {
        // Clears the items of all three pools, not only those of the current tab.
        UISkillItem item = null;

        for (int i = 0, icount = mInitiativeItemList.Count; i < icount; i++)
        {
            item = mInitiativeItemList[i];
            if (null == item)
            {
                continue;
            }
            item.ClearItem();
        }

        for (int i = 0, icount = mPassiveItemList.Count; i < icount; i++)
        {
            item = mPassiveItemList[i];
            if (null == item)
            {
                continue;
            }
            item.ClearItem();
        }

        for (int i = 0, icount = mRestsItemList.Count; i < icount; i++)
        {
            item = mRestsItemList[i];
            if (null == item)
            {
                continue;
            }
            item.ClearItem();
        }
    }

    // 银两改变的事件
    void OnUpdateMoney(T3MoneyType moneyType, int curCount, int nDelta)
    {
        // The delegate's arguments are not used; unbound money is read again from MoneyManger.
        // Clearing mIsClick lets RefreshLevelUpState move the selection if needed.
        mIsClick = false;

        mUserMoney = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY);
        RefreshLevelUpState();

        // Lets Update refresh the red dots on the next frame.
        IsMoneyCosted = true;

    }

    // 真气改变的事件
    void OnZhenQiChange(ClientEvent eve)
    {
        mIsClick = false;

        long sum = 0L;
        // The new total arrives as the event's first long parameter and replaces the cached value.
        eve.GetParameter<long>(ref sum, 0);
        mUserZhenQi = sum;
        RefreshLevelUpState();

        IsZhenqiCosted = true;
    }

    // 人物等级改变的事件
    void OnUserLevelChange(ClientEvent eve)
    {
        mIsClick = false;

        string level = string.Empty;
        // The level arrives as a string. If Convert.ToInt32 fails, the exception is logged and the
        // old cached level is kept for the refresh below.
        eve.GetParameterString(ref level, 0);
        try
        {
            mUserLevel = Convert.ToInt32(level);
        }
        catch (System.Exception ex)
        {
            DebugLog.LogException(ex.Message.ToString());
        }

        RefreshLevelUpState();
        OpenSkillbar();
    }

    void OnLearnedSkillReceive(Phrase phrase)
    {
        // Nothing happens while the panel's object is inactive.
        if (null == phrase || !gameObject.activeSelf)
        {
            return;
        }

        // A learned skill above level 0 that is draggable, not passive and not the common-attack
        // phrase is placed on the shortcut bar automatically.
        if (phrase != null && phrase.GetSkillInfo() != null && phrase.GetSkillInfo().Level > 0 && !phrase.GetSkillInfo().IsPassive && phrase.GetSkillInfo().IsDrag
            && phrase != Singleton<PhraseManager>.GetInstance().GetPhraseBySlot(COMMON_ATTACK_SLOT))
        {
            bool isFind = false;
            int emptyIndex = -1;
            // The scan stops as soon as a slot holds a skill with the same ID, and it remembers
            // the first empty slot seen before that point. Example: slots holding A, empty, B,
            // empty get a new skill C in slot 1.
            for (int i = 0, icount = mSkillBarList.Count; i < icount; i++)
            {
                if (null != mSkillBarList[i])
                {
                    isFind = mSkillBarList[i].FindSamePhrase(phrase);
                    if (isFind)
                    {
                        break;
                    }
                    else if (emptyIndex == -1 && null == mSkillBarList[i].phrase)
                    {
                        emptyIndex = i;
                    }
                }
            }

            if (!isFind && -1 != emptyIndex)
            {
                // The automatic placement counts as an edit, so ReplaceAllSkill sends it on close.
                mCanReplaceShortcut = true;
                mSkillBarList[emptyIndex].skillIcon.FlushItemIcon(phrase.GetSkillInfo().Atlas, phrase.GetSkillInfo().Icon);
                mSkillBarList[emptyIndex].phrase = phrase;
            }
        }

        // The list item with the same skill ID is rebound to the received phrase, keeping its
        // position.
        for (int i = 0, icount = mSkillItemList.Count; i < icount; i++)
        {
            UISkillItem item = mSkillItemList[i];
            if (null == item || null == item.mPhrase)
            {
                continue;
            }
            if (item.mPhrase.GetSkillID() == phrase.GetSkillID())
            {
                item.SetSkillInfo(phrase, i);
                break;
            }
        }

        // If the changed skill is the selection, the upgrade area is refreshed. The mention icon
        // is recomputed when this skill can no longer level up.
        if (null != mSelectItem && null != mSelectItem.mPhrase && mSelectItem.mPhrase.GetSkillID() == phrase.GetSkillID())
        {
            RefreshNextLevelInfo(mSelectItem);
            if (!IsQualifyLevelUp(mSelectItem.mPhrase))
            {
                SetSkillIcon(mSkillItemList);
            }
        }

        IsLevelUp = true;
    }

    private void OpenSkillbar()
    {
    }

    /// <summary>
    /// One shortcut bar slot: its button, its icon, the Shortcut it mirrors, and the phrase shown
    /// locally, which can differ from the Shortcut until ReplaceAllSkill runs.
    /// </summary>
    private class SkillBar
    {
        public UIIconBase skillIcon = null;
        public GameObject Button = null;
        public Shortcut shortcut = null;
        public Phrase phrase = null;

        /// <summary>
        /// Matches by skill ID, so two different Phrase objects for the same skill count as the
        /// same. A null on either side returns false.
        /// </summary>
        public bool FindSamePhrase(Phrase learnPhrase)
        {
            if (null == phrase || null == learnPhrase)
            {
                return false;
            }

            if (phrase.GetSkillID() == learnPhrase.GetSkillID())
            {
                return true;
            }
            return false;
        }
    };

    /// <summary>
    /// ESkillTypeCount has the value 3, one more than the last kind.
    /// </summary>
    private enum ESkillType
    {
        EInitiactive,              // 主动技能
        EPassive,                   // 被动技能	
        EXp,                        // 绝技技能 
        ESkillTypeCount
    }
    #endregion


    #region 强引导

    /** @brief 获取技能引导的对象
	  */
    public GameObject GetSkillGuideObject(string param)
    {
        // A numeric parameter is used directly as the skill ID. Anything else is treated as a
        // phrase sheet key, and a temporary Phrase is built from that sheet only to read its skill
        // ID.
        int skillID = -1;
        if (!int.TryParse(param, out skillID))
        {
            PhraseSheet sheet = Singleton<SheetManager>.GetInstance().GetPhraseSheet(param);
            if (null == sheet)
            {
                return null;
            }
            Phrase phrase = new Phrase();
            phrase.BuildPhrase(sheet);
            if (phrase.GetSkillInfo() == null)
            {
                return null;
            }
            skillID = phrase.GetSkillInfo().ID;
        }
        // Only the current tab's items are searched, so a skill on another tab returns null.
        for (int i = 0, icount = mSkillItemList.Count; i < icount; i++)
        {
            if (null != mSkillItemList[i])
            {
                Phrase phrase = mSkillItemList[i].mPhrase;
                if (null != phrase && phrase.GetSkillInfo() != null && phrase.GetSkillInfo().ID == skillID)
                {
                    return mSkillItemList[i].gameObject;
                }
            }
        }
        return null;
    }
    #endregion
}
