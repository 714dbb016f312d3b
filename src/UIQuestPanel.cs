/*
 * Drives a quest window in which a row of category tabs picks which quests fill a list, and
 * choosing a quest fills a detail pane (goal, progress, title, description and up to five reward
 * items) that two buttons then act on. Awake looks up every widget once and wires the click
 * handlers. OnShow refreshes the red-dot counts on the tabs, packs the visible tabs together,
 * presses the starting tab and subscribes to quest and window events, and OnClose removes those
 * subscriptions. Each tab click stores its category in mListType and calls FlushQuestList, which
 * rebuilds the list and gives SetQuest to every entry as its callback. SetQuest stores the chosen
 * quest in mQuest for the track and give-up handlers to read, and ClearQuest sets it back to null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZentaRix;
using T3Sheets;
using FenteDex;
using Common;
using T3StringManager;

// 任务界面
internal class UIQuestPanel : GameUIPanelBase
{
    /// <summary>
    /// Number of reward slots. Awake looks up the children named it1 through it5 under the reward
    /// node, and SetQuest shows at most this many rewards, so any further entries in a quest's
    /// reward list are not displayed.
    /// </summary>
    private const int mItemGridCount = 5;
    private const int mActiveTabCount = 4;

    private ExUIButton mButtonTrack = null;        // 追踪按钮
    private ExUIButton mButtonGiveup = null;    // 放弃按钮

    private ExUITab mTabZhuxian = null;             // 主线tab
    private ExUITab mTabDaily = null;                 // 日常tab
    private ExUITab mTabZhixian = null;             // 支线tab
    private ExUITab mTabXianmeng = null;             // 线盟tab
    private ExUITab mTabOther = null;                // 其它tab

    private ExUIListViewTest mListview = null;

    private ExUIRichLabel mRLabelGoal = null;               // 任务目标
    private ExUIRichLabel mRLabelDesc = null;               // 任务描述
    private ExUIRichLabel mRLabelTitle = null;            // 任务标题

    private UILabel mLabelProcess = null;                       // 任务进度
    private UILabel mLabelOtherRed = null;                     // 其它任务红点数量
    private GameObject mObjOtherRed = null;                     // 其它任务红点背景
    private UILabel mLabelDailyRed = null;                        // 日常任务红点数量
    private GameObject mObjDailyRed = null;                        // 日常任务红点背景
    private UILabel mLabelXianmengRed = null;                    // 线盟任务红点数量
    private GameObject mObjXianmengRed = null;                    // 线盟任务红点背景
    private UILabel mLabelZhixianRed = null;                     // 支线任务红点数量
    private GameObject mObjZhixianRed = null;                     // 支线任务红点背景
    private UILabel mLabelZhuxianRed = null;                      // 主线任务红点数量
    private GameObject mObjZhuxianRed = null;                      // 主线任务红点背景
    /// <summary>
    /// A slot stays null if the reward node or its child is missing, and every loop over the slots
    /// skips null entries.
    /// </summary>
    private UIGameItemEx2[] mItemGrids = new UIGameItemEx2[mItemGridCount];           // 物品格子

    /// <summary>
    /// Shared scratch buffer that is reset with Length = 0 before each use. It builds the reward
    /// child names in Awake and the navigation text in OnBtnTrackClicked.
    /// </summary>
    private StringBuilderEx mStrBuilder = new StringBuilderEx();            // 字符串缓存

    /// <summary>
    /// Quest shown in the detail pane. It is null before any selection and after ClearQuest, and
    /// while it is null the track and give-up handlers return at once.
    /// </summary>
    private PBQuest mQuest = null;
    /// <summary>
    /// Category that FlushQuestList asks the quest manager for. It keeps the unknown value until a
    /// tab handler sets it.
    /// </summary>
    private Common.enQuestType mListType = enQuestType.MISSION_TYPE_UNKNOWN;

    /// <summary>
    /// Layout slots taken in Awake from the starting positions of the daily (0), branch (1),
    /// alliance (2) and other (3) tabs. UpdateTabPos moves each open tab into the next free slot,
    /// while the main tab has no slot and is never moved.
    /// </summary>
    private Vector3[] mDefaultPos = new Vector3[4];

    private void Awake()
    {
        // Every later lookup is made relative to this node. If it is missing, the method returns
        // before any handler is wired and all widget fields stay null.
        var objWin = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (objWin == null)
        {
            Debug.LogError("objWin == null");
            return;
        }

        ExUIButton button = ObjectCommon.GetChildComponent<ExUIButton>(objWin, "lv0/b_close");
        if (null != button)
            button.OnButtonClick = OnButtonCloseClicked;

        GameObject objTab = ObjectCommon.GetChild(objWin, "lv1", false);
        if (objTab != null)
        {
            mTabOther = ObjectCommon.GetChildComponent<ExUITab>(objTab, "t_qita");
            if (mTabOther != null)
            {
                mTabOther.OnClickHandler = OnTabOtherClicked;
                // Each tab's slot index is fixed by the tab itself, not by the order of these
                // lookups, which is why the other tab is looked up first but stores index 3.
                mDefaultPos[3] = mTabOther.gameObject.transform.localPosition;
            }
            // The l1 label holds the red-dot count and s1 is its background, and FlushQuestState
            // toggles both of them for each tab.
            mLabelOtherRed = ObjectCommon.GetChildComponent<UILabel>(objTab, "t_qita/l1");
            mObjOtherRed = ObjectCommon.GetChild(objTab, "t_qita/s1", false);

            mTabDaily = ObjectCommon.GetChildComponent<ExUITab>(objTab, "t_richang");
            if (mTabDaily != null)
            {
                mTabDaily.OnClickHandler = OnTabDailyClicked;
                mDefaultPos[0] = mTabDaily.gameObject.transform.localPosition;
            }
            mLabelDailyRed = ObjectCommon.GetChildComponent<UILabel>(objTab, "t_richang/l1");
            mObjDailyRed = ObjectCommon.GetChild(objTab, "t_richang/s1", false);

            mTabXianmeng = ObjectCommon.GetChildComponent<ExUITab>(objTab, "t_xianmeng");
            if (mTabXianmeng != null)
            {
                mTabXianmeng.OnClickHandler = OnTabXianmengClicked;
                mDefaultPos[2] = mTabXianmeng.gameObject.transform.localPosition;
            }
            mLabelXianmengRed = ObjectCommon.GetChildComponent<UILabel>(objTab, "t_xianmeng/l1");
            mObjXianmengRed = ObjectCommon.GetChild(objTab, "t_xianmeng/s1", false);

            mTabZhixian = ObjectCommon.GetChildComponent<ExUITab>(objTab, "t_zhixian");
            if (mTabZhixian != null)
            {
                mTabZhixian.OnClickHandler = OnTabZhixianClicked;
                mDefaultPos[1] = mTabZhixian.gameObject.transform.localPosition;
            }
            mLabelZhixianRed = ObjectCommon.GetChildComponent<UILabel>(objTab, "t_zhixian/l1");
            mObjZhixianRed = ObjectCommon.GetChild(objTab, "t_zhixian/s1", false);

            mTabZhuxian = ObjectCommon.GetChildComponent<ExUITab>(objTab, "t_zhuxian");
            if (mTabZhuxian != null)
                mTabZhuxian.OnClickHandler = OnTabZhuxianClicked;
            mLabelZhuxianRed = ObjectCommon.GetChildComponent<UILabel>(objTab, "t_zhuxian/l1");
            mObjZhuxianRed = ObjectCommon.GetChild(objTab, "t_zhuxian/s1", false);
        }         

        // If this node is missing, the list, detail buttons, labels and reward grids stay null.
        // The tabs and close button wired above still work, and every later method checks for null
        // before using a widget.
        GameObject objQuest = ObjectCommon.GetChild(objWin, "quest", false);
        if (null == objQuest)
        {
            Debug.LogError("null == objQuest");
            return;
        }        
                
        GameObject objList = ObjectCommon.GetChild(objQuest, "lv1", false);
        if (null != objList)
        {
            button = ObjectCommon.GetChildComponent<ExUIButton>(objList, "b_left");
            if (button != null)
                button.OnButtonClick = OnButtonLeftClicked;

            button = ObjectCommon.GetChildComponent<ExUIButton>(objList, "b_right");
            if (button != null)
                button.OnButtonClick = OnBtnRightClicked;

            mListview = ObjectCommon.GetChildComponent<ExUIListViewTest>(objList, "sv/ExUIGrid/ExUIDragPanelContents/lv1");
        }
        
        GameObject objDetail = ObjectCommon.GetChild(objQuest, "lv2", false);
        if (objDetail != null)
        {
            mButtonTrack = ObjectCommon.GetChildComponent<ExUIButton>(objDetail, "b1");
            if (mButtonTrack != null)
                mButtonTrack.OnButtonClick = OnBtnTrackClicked;

            mButtonGiveup = ObjectCommon.GetChildComponent<ExUIButton>(objDetail, "b2");
            if (mButtonGiveup != null)
                mButtonGiveup.OnButtonClick = OnBtnGiveupClicked;

            mRLabelGoal = ObjectCommon.GetChildComponent<ExUIRichLabel>(objDetail, "rl1");
            mRLabelDesc = ObjectCommon.GetChildComponent<ExUIRichLabel>(objDetail, "rl2");
            mRLabelTitle = ObjectCommon.GetChildComponent<ExUIRichLabel>(objDetail, "title");
            mLabelProcess = ObjectCommon.GetChildComponent<UILabel>(objDetail, "l4");

            GameObject objReward = ObjectCommon.GetChild(objDetail, "reward", false);
            if (objReward != null)
            {
                for (int i = 0; i < mItemGridCount; ++i)
                {
                    // Builds the names it1 to it5 from the zero-based loop index, so i = 0 gives
                    // "it1".
                    mStrBuilder.Length = 0;
                    mStrBuilder.AppendFormat("it{0}", (i + 1).ToString());
                    mItemGrids[i] = ObjectCommon.AddChildComponent<UIGameItemEx2>(objReward, mStrBuilder.ToString());
                    // Each grid reports its clicks to OnItemClick, which opens the tooltip for the
                    // item that grid shows.
                    if (mItemGrids[i] != null)
                        mItemGrids[i].SetOnClicked(OnItemClick);
                }
            }
        }        
    }

    public override void OnRemove()
    {
        
    }

    public override void OnShow(object showParam = null)
    {
        // The red-dot counts and tab layout are refreshed on every show, so the panel is current
        // straight away and does not wait for the next event.
        FlushQuestState();  // 刷新状态
        UpdateTabPos();

        uint tabType = 0;
        // A caller can ask for a starting tab by storing a one-element string list under the panel
        // key, for example ["3"] for the daily tab. A list of any other length gives no tab number
        // and the default below applies. The argument is removed after reading, so a later show
        // without arguments falls back to the tracked quest.
        var objParam = GameUIManager.instance.GetShowArgs("PTa_Task") as List<string>;
        if (objParam != null)
        {
            if (objParam.Count == 1)
                tabType = Convert.ToUInt32(objParam[0]);
            GameUIManager.instance.RemoveShowArgs("PTa_Task");
        }

        #region pressed tab
        // Numbers 1 to 5 pick the main, branch, daily, alliance and other tabs, and 0 or any other
        // number goes to the default branch.
        switch (tabType)
        {
            case 1:
                if (mTabZhuxian != null)
                    mTabZhuxian.pressed = true;
                break;
            case 2:
                if (mTabZhixian != null)
                    mTabZhixian.pressed = true;
                break;
            case 3:
                if (mTabDaily != null)
                    mTabDaily.pressed = true;
                break;
            case 4:
                if (mTabXianmeng != null)
                    mTabXianmeng.pressed = true;
                break;
            case 5:
                if (mTabOther != null)
                    mTabOther.pressed = true;
                break;
            default:
                {
                    // With no explicit tab, the panel opens on the category of the quest currently
                    // tracked, or on the main tab when nothing is tracked.
                    var pbQuest = UIZhuxianTracking.mPbQuest;
                    if (pbQuest == null)
                    {
                        if (mTabZhuxian != null)
                            mTabZhuxian.pressed = true;
                    }
                    else
                    {
                        switch (pbQuest.quest_type)
                        {
                            case 0: // 主线
                                {
                                    if (mTabZhuxian != null)
                                        mTabZhuxian.pressed = true;
                                }
                                break;
                            case 1: // 支线
                                {
                                    if (mTabZhixian != null)
                                        mTabZhixian.pressed = true;
                                }
                                break;
                            // Types 4 and 5 share the daily tab, just as OnBtnTrackClicked and
                            // SetQuest treat both types the same way.
                            case 4: // [日环、周环、日常]
                                {
                                    if (mTabDaily != null)
                                        mTabDaily.pressed = true;
                                }
                                break;
                            case 5: // [日环、周环、日常]
                                {
                                    if (mTabDaily != null)
                                        mTabDaily.pressed = true;
                                }
                                break;
                            case 3: // 军团
                                {
                                    if (mTabXianmeng != null)
                                        mTabXianmeng.pressed = true;
                                }
                                break;
                            // Any other type, type 2 included, opens the other tab.
                            default:    // 其它
                                {
                                    if (mTabOther != null)
                                        mTabOther.pressed = true;
                                }
                                break;
                        }
                    }                    
                }
                break;
        }
        #endregion
        
        // Both quest events go to the same handler. Each of these three subscriptions has a
        // matching removal in OnClose, so the two methods must be kept in step.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEDailyChanged, OnQuestChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFlushQuestState, OnQuestChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEWindowStateChange, OnTabStateChanged);
    }

    public override void OnClose()
    {
        // Removes the three subscriptions added in OnShow, so the panel stops reacting to quest
        // and window events once it is closed.
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFlushQuestState, OnQuestChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEDailyChanged, OnQuestChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEWindowStateChange, OnTabStateChanged);
    }

    private void OnItemClick(UIGameItemEx2 obj)
    {
        if (null == obj)
            return;
        // An empty grid has no sheet, so clicking it opens no tooltip.
        var itemSheet = obj.GetSheet();
        if (itemSheet != null)
        {
            var tipString = itemSheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(tipString, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    private void OnQuestChanged(ClientEvent eve)
    {
        // Refreshes the counts and rebuilds the list for the current mListType. The rebuild
        // presses the tracked or first entry again, so the detail pane follows the new data.
        FlushQuestState();  // 刷新状态
        FlushQuestList();
    }

    private void OnTabStateChanged(ClientEvent eve)
    {
        UpdateTabPos();
    }

    private void UpdateTabPos()
    {
        if (mDefaultPos == null)
        {
            Debug.LogError("mDefaultPos == null");
            return;
        }

        // Index of the next free slot in mDefaultPos. It advances only for open tabs, so hidden
        // tabs leave no gap: if the daily window is closed and the other three are open, branch
        // takes slot 0, alliance slot 1 and other slot 2.
        int continum = 0;

        if (mTabDaily != null)
        {
            // Each tab is shown only while UIController reports its window as open. The main tab
            // is not checked and keeps its place.
            bool isOpen = Singleton<UIController>.GetInstance().IsWindowOpened(Common.Window.QuestDaily);
            mTabDaily.gameObject.SetActive(isOpen);
            if (isOpen)
            {
                mTabDaily.gameObject.transform.localPosition = mDefaultPos[continum];
                continum++;
            }
        }

        if (mTabZhixian != null)
        {
            bool isOpen = Singleton<UIController>.GetInstance().IsWindowOpened(Common.Window.QuestZhixian);
            mTabZhixian.gameObject.SetActive(isOpen);
            if (isOpen)
            {
                mTabZhixian.gameObject.transform.localPosition = mDefaultPos[continum];
                continum++;
            }
        }

        if (mTabXianmeng != null)
        {
            bool isOpen = Singleton<UIController>.GetInstance().IsWindowOpened(Common.Window.QuestXianmeng);
            mTabXianmeng.gameObject.SetActive(isOpen);
            if (isOpen)
            {
                mTabXianmeng.gameObject.transform.localPosition = mDefaultPos[continum];
                continum++;
            }
        }

        if (mTabOther != null)
        {
            bool isOpen = Singleton<UIController>.GetInstance().IsWindowOpened(Common.Window.QuestOther);
            mTabOther.gameObject.SetActive(isOpen);
            if (isOpen)
            {
                mTabOther.gameObject.transform.localPosition = mDefaultPos[continum];
                continum++;
            }
        }
    }

    private void OnButtonCloseClicked()
    {
        // Passes false for "PTa_Task", the same key that OnShow reads its arguments from and that
        // the track handler uses after navigating.
        GameUIManager.instance.ShowWindow("PTa_Task", false, null);
    }

    private void OnButtonLeftClicked()
    {

    }

    private void OnBtnRightClicked()
    {

    }

    private void OnBtnTrackClicked()
    {
        // The action depends on quest_state: 1 heads to the accepting NPC, 3 commits or heads to
        // the committing NPC, and any other state follows the quest's own description or goal
        // text.
        if (mQuest == null)
            return;

        if (mQuest.quest_state == 1)     // 接任务
        {
            mStrBuilder.Length = 0;
            var pbNpc = Singleton<NPCManager>.GetInstance().GetNPCInfoByAlias(mQuest.npc_accept);
            if (pbNpc != null)
            {
                // The tag packs the map id, x, y, quest id, a constant 2 and the NPC alias, with
                // localized link text, after a leading "useless" line. Without NPC data only the
                // localized text is built, with no tag.
                mStrBuilder.AppendFormat("{0}\n<E=28,{1},{2},{3},{4},{5},{6}>{7}</E>", "useless", pbNpc.map_id, pbNpc.pos_x, pbNpc.pos_y, mQuest.quest_id, 2, mQuest.npc_accept,
                    StringManagerParser.instance().GetStaticStringVal("quest_goto_accept"));
            }
            else
                mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("quest_goto_accept"));
        }
        else if (mQuest.quest_state == 3)        // 交任务
        {
            // 日环、周环、日常任务直接提交
            if (mQuest.quest_type == 4 || mQuest.quest_type == 5)
            {
                // Daily and weekly types commit through the quest manager with no trip to an NPC,
                // and the panel stays open.
                Singleton<QuestMgrEx>.GetInstance().CommitDaily(mQuest.quest_id);
                return;
            }

            mStrBuilder.Length = 0;
            var pbNpc = Singleton<NPCManager>.GetInstance().GetNPCInfoByAlias(mQuest.npc_commit);
            if (pbNpc != null)
            {
                // Same tag layout as for accepting, but it uses the committing NPC's alias and
                // shows the NPC's localized name as link text.
                mStrBuilder.AppendFormat("{0}\n<E=28,{1},{2},{3},{4},{5},{6}>{7}</E>", "useless", pbNpc.map_id, pbNpc.pos_x, pbNpc.pos_y, mQuest.quest_id, 2, mQuest.npc_commit,
                    Singleton<StrMgrEx>.GetInstance().GetStr(pbNpc.npc_name));
            }
            else
            {
                mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("quest_goto_commit"));
            }
        }
        else
        {
            // The localized description is handed to parseETag first, and a true result closes the
            // panel at once. Otherwise the goal's dynamic text is used instead.
            if (ClientCommon.parseETag(Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.quest_desc)))
            {
                GameUIManager.instance.ShowWindow("PTa_Task", false, null);
                return;
            }
            else
            {
                mStrBuilder.Length = 0;
                mStrBuilder.Append(Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.goal.dyn_str));
            }
        }

        // Every path that reaches this line parses the built text and then closes the panel.
        ClientCommon.parseETag(mStrBuilder.ToString());
        GameUIManager.instance.ShowWindow("PTa_Task", false, null);
    }

    private void OnBtnGiveupClicked()
    {
        // These guards repeat the checks in SetQuest, which hides the button for state 1 and
        // disables it when may_giveup is false, so a click that slips past the UI state still does
        // nothing.
        if (mQuest == null)
            return;
        if (mQuest.quest_state == 1)
            return;
        if (!mQuest.may_giveup)
            return;
        Singleton<QuestMgrEx>.GetInstance().AbandonQuest(mQuest.quest_id);
    }

    private void OnTabOtherClicked()
    {
        // Each tab handler only sets the category and rebuilds the list. The other tab maps to the
        // JUQING category, the same one FlushQuestState counts for its red dot.
        mListType = enQuestType.MISSION_TYPE_JUQING;
        FlushQuestList();
    }

    private void OnTabZhuxianClicked()
    {
        mListType = enQuestType.MISSION_TYPE_ZHENGZHUAN;
        FlushQuestList();
    }

    private void OnTabZhixianClicked()
    {
        mListType = enQuestType.MISSION_TYPE_ZHIXIAN;
        FlushQuestList();
    }

    private void OnTabXianmengClicked()
    {
        mListType = enQuestType.MISSION_TYPE_JUNTUAN;
        FlushQuestList();
    }

    private void OnTabDailyClicked()
    {
        mListType = enQuestType.MISSION_TYPE_DAILY;
        FlushQuestList();
    }

    private void FlushQuestList()
    {
        // A null list leaves the current list and detail pane as they are, while an empty list
        // clears both.
        List<PBQuest> listQuest = Singleton<QuestMgrEx>.GetInstance().GetQuestListByType(mListType);
        if (listQuest == null)
            return;

        if (mListview != null)
        {
            mListview.Clear();

            if (listQuest.Count == 0)
                ClearQuest();
            else
            {
                bool firstOn = false;
                // 追踪任务属于该类型时排在首位并选中
                var trackQuest = UIZhuxianTracking.mPbQuest;
                // quest_type is compared with the enum value cast to uint, so the tracked quest
                // goes first only when its number matches this tab's category value.
                if (trackQuest != null && trackQuest.quest_type == (uint)mListType)
                {
                    var q1 = mListview.AddElmToList<UIShortQuest>();
                    if (q1 != null)
                    {
                        q1.DataInit(trackQuest, SetQuest);
                        // firstOn ensures exactly one entry is pressed: the tracked quest if it
                        // was added, otherwise the first other entry.
                        q1.SetPressed(true);
                        firstOn = true;
                    }
                }

                for (int i = 0; i < listQuest.Count; ++i)
                {
                    var quest = listQuest[i];
                    // This is a reference comparison, so when the manager's list holds the same
                    // object as the tracked quest it is skipped and not listed twice.
                    if (quest == trackQuest)
                        continue;

                    var q = mListview.AddElmToList<UIShortQuest>();
                    if (q != null)
                    {
                        // Each entry gets SetQuest as its callback, which fills the detail pane
                        // with that entry's quest.
                        q.DataInit(quest, SetQuest);
                        if (!firstOn)
                        {
                            q.SetPressed(true);
                            firstOn = true;
                        }
                    }
                }
            }
        }
    }

    private void SetQuest(PBQuest pbQuest)
    {
        // A null quest empties the pane through ClearQuest.
        if (pbQuest == null)
            ClearQuest();
        else
        {
            // 日、周、常任务不更新主任务追踪
            if (pbQuest.quest_type != 4 && pbQuest.quest_type != 5)
            {
                // Raises GEChangeTrack with the selected quest as its only parameter.
                ClientEvent clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEChangeTrack);
                if (clientEvent != null)
                    clientEvent.AddParameter(pbQuest);
            }

            mQuest = pbQuest;

            if (mRLabelGoal != null)
                mRLabelGoal.text = Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.goal.dyn_str);

            if (mLabelProcess != null)
            {
                mLabelProcess.text = mQuest.goal.process_str;
            }

            if (mRLabelTitle != null)
                mRLabelTitle.text = Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.quest_title);

            if (mRLabelDesc != null)
                mRLabelDesc.text = GetDescStr(Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.quest_desc));

            // Grid i shows reward i, and grids past the end of the reward list are emptied with
            // SetSheet(null), as are all of them when rewards is null. With two rewards, for
            // example, it1 and it2 are filled and it3 to it5 are emptied.
            for (int i = 0; i < mItemGrids.Length; ++i)
            {
                var item = mItemGrids[i];
                if (null == item)
                    continue;

                if (mQuest.rewards == null || i >= mQuest.rewards.Count)
                    item.SetSheet(null);
                else
                {
                    // The as cast gives null when the sheet is not an ItemSheet, and that null is
                    // passed to SetSheet together with the quantity.
                    var sheet = Singleton<SheetManager>.GetInstance().GetSheetByID(mQuest.rewards[i].sheet_id) as ItemSheet;
                    item.SetSheet(sheet, mQuest.rewards[i].quantity, false);
                }
            }

            if (mButtonGiveup != null)
            {
                // Hidden for quests not yet accepted and greyed out when may_giveup is false.
                mButtonGiveup.gameObject.SetActive(!(mQuest.quest_state == 1));
                mButtonGiveup.disable = !mQuest.may_giveup;
            }

            if (mButtonTrack != null)
            {
                // The label matches the branch that OnBtnTrackClicked takes for the same state.
                // Any other state keeps whatever label was there before.
                switch (mQuest.quest_state)
                {
                    case 1: // 未接受
                        mButtonTrack.text = Singleton<StrMgrEx>.GetInstance().GetStr("mis_accept");
                        break;
                    case 2: // 已接受
                        mButtonTrack.text = Singleton<StrMgrEx>.GetInstance().GetStr("mis_track");
                        break;
                    case 3: // 完成
                        mButtonTrack.text = Singleton<StrMgrEx>.GetInstance().GetStr("mis_commit");
                        break;
                    default:
                        break;
                }
            }
        }
    }

    private void ClearQuest()
    {
        // While mQuest is null the track and give-up handlers return at once, though the buttons
        // themselves stay visible.
        mQuest = null;

        if (mRLabelGoal != null)
            mRLabelGoal.text = string.Empty;

        if (mRLabelTitle != null)
            mRLabelTitle.text = string.Empty;

        if (mRLabelDesc != null)
            mRLabelDesc.text = string.Empty;

        if (mLabelProcess != null)
            mLabelProcess.text = string.Empty;

        for (int i = 0; i < mItemGrids.Length; ++i)
        {
            var item = mItemGrids[i];
            if (null == item)
                continue;
            // Grids are emptied with Clear here, whereas SetQuest empties unused grids with
            // SetSheet(null).
            item.Clear();
        }
    }

    private string GetDescStr(string orginalStr)
    {
        // Only the first "%path_2_monster" placeholder is replaced, and text without one is
        // returned unchanged.
        if (orginalStr == null)
            return null;

        int pathIndex = orginalStr.IndexOf("%path_2_monster");
        if (pathIndex == -1)
            return orginalStr;

        try
        {
            // Finds the closing quote of the id, searching from just past the separator.
            int monsterIndex = orginalStr.IndexOf("'", pathIndex + 16);
            string beforePath = orginalStr.Substring(0, pathIndex);
            // The id starts 16 characters after the marker: "%path_2_monster" is 15 characters,
            // and one more separator character is skipped. Its length runs up to the next single
            // quote after the separator, so "...%path_2_monster'123'}" gives "123".
            string monsterSheetId = orginalStr.Substring(pathIndex + 16, monsterIndex - pathIndex - 16);
            // The placeholder runs to the next closing brace after the id, and that brace is
            // dropped too. For example, "Kill %path_2_monster'123'} now" becomes "Kill " plus the
            // localized "123.creature_name" plus " now".
            int endPath = orginalStr.IndexOf("}", monsterIndex);
            string afterPath = orginalStr.Substring(endPath + 1, orginalStr.Length - endPath - 1);
            return beforePath + Singleton<StrMgrEx>.GetInstance().GetStr(monsterSheetId + ".creature_name") + afterPath;
        }
        catch
        {
            // A malformed placeholder, such as a missing closing quote that makes a Substring
            // length negative, throws here and the description is shown unchanged.
            return orginalStr;
        }
    }

    private void FlushQuestState()
    {
        // Each tab gets a count of quests ready to commit, and its dot and label are shown only
        // when the count is above zero. The label text is updated even while it is hidden. The
        // other tab and the daily tab each use their own manager query, and the other three tabs
        // share GetCanCommitNormalQuestNB with their own category.
        int count = Singleton<QuestMgrEx>.GetInstance().GetOtherQuestCanCommitNB(enQuestType.MISSION_TYPE_JUQING);
        if (mObjOtherRed != null)
            mObjOtherRed.SetActive(count > 0);
        if (mLabelOtherRed != null)
        {
            mLabelOtherRed.gameObject.SetActive(count > 0);
            mLabelOtherRed.text = count.ToString();
        }

        count = Singleton<QuestMgrEx>.GetInstance().GetCanCommitDaily();
        if (mObjDailyRed != null)
            mObjDailyRed.SetActive(count > 0);
        if (mLabelDailyRed != null)
        {
            mLabelDailyRed.gameObject.SetActive(count > 0);
            mLabelDailyRed.text = count.ToString();
        }

        count = Singleton<QuestMgrEx>.GetInstance().GetCanCommitNormalQuestNB(enQuestType.MISSION_TYPE_JUNTUAN);
        if (mObjXianmengRed != null)
            mObjXianmengRed.SetActive(count > 0);
        if (mLabelXianmengRed != null)
        {
            mLabelXianmengRed.gameObject.SetActive(count > 0);
            mLabelXianmengRed.text = count.ToString();
        }

        count = Singleton<QuestMgrEx>.GetInstance().GetCanCommitNormalQuestNB(enQuestType.MISSION_TYPE_ZHIXIAN);
        if (mObjZhixianRed != null)
            mObjZhixianRed.SetActive(count > 0);
        if (mLabelZhixianRed != null)
        {
            mLabelZhixianRed.gameObject.SetActive(count > 0);
            mLabelZhixianRed.text = count.ToString();
        }

        count = Singleton<QuestMgrEx>.GetInstance().GetCanCommitNormalQuestNB(enQuestType.MISSION_TYPE_ZHENGZHUAN);
        if (mObjZhuxianRed != null)
            mObjZhuxianRed.SetActive(count > 0);
        if (mLabelZhuxianRed != null)
        {
            mLabelZhuxianRed.gameObject.SetActive(count > 0);
            mLabelZhuxianRed.text = count.ToString();
        }
    }
}
