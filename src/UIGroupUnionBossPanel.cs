/*
 * Drives the panel for a group boss activity, chosen by the activity sheet id that the
 * GroupBossManager reports as current. Awake finds the window's child widgets, wires the buttons,
 * fills the five info labels with default texts and subscribes FlushPanelData to the
 * GEFlushUnionBossPanel event, which OnRemove unsubscribes. OnShow reads the sheet id and then
 * refreshes in two steps. FlushPanelData sets the action button and the cost widgets from whether
 * the activity is open, and FlushGroupBossPanel swaps the info texts by activity type.
 */
using System;

using UnityEngine;
using T3StringManager;
using T3MsgHandle;
using FenteDex;


using T3Sheets;

using Common;


public class UIGroupUnionBossPanel : GameUIPanelBase
{
    /// <summary>
    /// Read in OnShow and used by every open, join, cost and sheet lookup, so those calls see 0
    /// until the panel has been shown once.
    /// </summary>
    public UInt32 mActSheetId = 0;
    private GameObject mWindow;
	private ExUIButton mQuitBtn;
    private ExUIButton mCancelBtn;
	private ExUIRichLabel mCostLb;
	private ExUIRichLabel mCurPropertyLb;
	private UILabel mCostTipsLb;
	private UILabel mCurPropertyTipsLb;
    private ExUIButton mOpenBtn;       //开启副本按钮
    private ExUIRichLabel mActivityInfo1,mActivityInfo2,
                          mActivityInfo3,mActivityInfo4,mActivityInfo5;
	
    /// <summary>
    /// Each refresh reuses this builder and resets Length to 0 before formatting, so text from the
    /// previous refresh never carries over.
    /// </summary>
    private StringBuilderEx strBuilder = new StringBuilderEx(32);
    private StringBuilderEx strCapitalSum = new StringBuilderEx(32);
	
	public UIGroupUnionBossPanel ()
	{
		
	}

	void Awake()
    {
		mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
		
		// All widget paths below are relative to the Window child, and each one may be missing,
		// which is why every later use checks for null.
		mQuitBtn = ObjectCommon.GetChildExUIButton (mWindow, "bquit");
		if (mQuitBtn != null) 
		{
			mQuitBtn.OnButtonClick = new TmUiEvent (OnQuitClick);
		}
		
        mOpenBtn = ObjectCommon.GetChildExUIButton(mWindow, "lv0/b1");
        if (mOpenBtn != null)
        {
            mOpenBtn.OnButtonClick = new TmUiEvent(OnOpenOrEnterClick);
        }


        mCancelBtn = ObjectCommon.GetChildExUIButton(mWindow, "lv0/b2");
        if (mCancelBtn != null)
        {
            // Cancel reuses the quit handler, so both buttons do the same thing.
            mCancelBtn.OnButtonClick = new TmUiEvent(OnQuitClick);
        }
		
		mCostLb = ObjectCommon.GetChildRichLabel(mWindow, "lv1/rl1");
		if (mCostLb != null)
		{
			mCostLb.text = string.Empty;
		}
		mCurPropertyLb = ObjectCommon.GetChildRichLabel(mWindow, "lv1/rl2");
		if (mCurPropertyLb != null)
		{
			mCurPropertyLb.text = string.Empty;
		}
		
		mCostTipsLb = ObjectCommon.GetChildUILabel(mWindow, "lv1/l5");
		mCurPropertyTipsLb = ObjectCommon.GetChildUILabel(mWindow, "lv1/l6");

        mActivityInfo1 = ObjectCommon.GetChildRichLabel(mWindow, "lv1/l1");
        if (mActivityInfo1 != null)
        {
            // These default keys stay on screen if FlushGroupBossPanel cannot find the activity
            // sheet; otherwise OnShow replaces them.
            mActivityInfo1.text = StringManagerParser.instance().GetStaticStringVal("GroupBossInfo1");
        }
        mActivityInfo2 = ObjectCommon.GetChildRichLabel(mWindow, "lv1/l2");
        if (mActivityInfo2 != null)
        {
            mActivityInfo2.text = StringManagerParser.instance().GetStaticStringVal("GroupBossInfo2");
        }
        mActivityInfo3 = ObjectCommon.GetChildRichLabel(mWindow, "lv1/l3");
        if (mActivityInfo3 != null)
        {
            mActivityInfo3.text = StringManagerParser.instance().GetStaticStringVal("GroupBossInfo3");
        }
        mActivityInfo4 = ObjectCommon.GetChildRichLabel(mWindow, "lv1/l4");
        if (mActivityInfo4 != null)
        {
            mActivityInfo4.text = StringManagerParser.instance().GetStaticStringVal("GroupBossInfo4");
        }
        mActivityInfo5 = ObjectCommon.GetChildRichLabel(mWindow, "lv1/l7");
        if (mActivityInfo5 != null)
        {
            mActivityInfo5.text = StringManagerParser.instance().GetStaticStringVal("GroupBossInfo5");
        }

		// This is registered once per Awake and removed in OnRemove, so later refresh events can
		// update the panel while it exists.
		RealSingleton <ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFlushUnionBossPanel, FlushPanelData);
	}
	
	
	public override void OnShow (System.Object showParam = null)
	{
        // The id must be taken before both flushes, because each of them looks up data by it.
        mActSheetId = Singleton<GroupBossManager>.GetInstance().CurActSheetId;
		FlushPanelData(null);
        FlushGroupBossPanel();
	}
	
	
	public override void OnClose()
	{
		
	}
	
	public override void OnRemove()
	{
		mWindow = null;
        mQuitBtn = null;
        mCancelBtn = null;
		mCostLb = null;
		mCurPropertyLb = null;
		mCostTipsLb = null;
		mCurPropertyTipsLb = null;

		RealSingleton <ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFlushUnionBossPanel, FlushPanelData);
	}
	
    void OnQuitClick()
	{
		GameUIManager.instance.ShowWindow("PGM_GroupBoss", false, null);
	}

    void OnOpenOrEnterClick()
    {
        // This is the same open check that FlushPanelData uses to label the button, so the label
        // "Enter" leads to joining and "Open" leads to opening the dungeon.
        if (Singleton<GroupBossManager>.GetInstance().IsOpen(mActSheetId))
        {
            Singleton<GroupBossManager>.GetInstance().OnJoinActivity(mActSheetId);
        }
        else
        {
            Singleton<GroupBossManager>.GetInstance().OpenBossDungeon(mActSheetId);
        }
    }
	
	private void FlushPanelData(ClientEvent eve)
	{
        if (!Singleton<GroupBossManager>.GetInstance().IsOpen(mActSheetId))
        {
            // When the activity is not open, the cost and capital widgets are shown so the group
            // can judge whether it can afford to open it.
            EnableSomeCotrols(true);
            if (mOpenBtn != null)
            {
                mOpenBtn.text = StringManagerParser.instance().GetStaticStringVal("UnionBoss_Open");
            }

            // The cost is read and shown before the group check, so the cost label still fills
            // when no group info is loaded.
            int cost = Singleton<GroupBossManager>.GetInstance().GetCost(mActSheetId);
            if (mCostLb != null)
            {
                strBuilder.Length = 0;
                strBuilder.AppendFormat("{0}{1}", cost, "<I=1,24,24>#item_1:xianmeng</I>");
                mCostLb.text = strBuilder.ToString();
            }

            GroupInfo groupInfo = Singleton<GroupManager>.GetInstance().mGroupInfo;
            if (groupInfo == null)
            {
                // With no group info, the capital label keeps its previous text, which after Awake
                // is empty.
                return;
            }

            long capitalSum = groupInfo.capitalSum;
            if (mCurPropertyLb != null)
            {
                strCapitalSum.Length = 0;
                strCapitalSum.AppendFormat("{0}{1}", capitalSum, "<I=1,24,24>#item_1:xianmeng</I>");
                mCurPropertyLb.text = strCapitalSum.ToString();
                // Example: a cost of 500 against a capital of 300 turns the label red, while a
                // cost of 300 against a capital of 300 leaves it white, since equal counts as
                // enough.
                if (cost > capitalSum)
                {
                    mCurPropertyLb.color = Color.red;
                }
                else
                {
                    mCurPropertyLb.color = Color.white;
                }
            }
        }
        else
        {
            // Once the activity is open, the cost and capital no longer apply, so all four related
            // widgets are hidden.
            EnableSomeCotrols(false);
            if (mOpenBtn != null)
            {
                mOpenBtn.text = StringManagerParser.instance().GetStaticStringVal("UnionBoss_Enter");
            }
        }
	}

	private void FlushGroupBossPanel()
	{
		var actSheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(mActSheetId);
		if (actSheet==null)
		{
			// With no sheet the info labels keep the defaults set in Awake.
			return;
		}
		
		// Default keys apply to every activity type except unionBossH and unionBossJ, which each
		// switch all five keys to their own set.
		string info1 = "GroupBossInfo1";
        string info2 = "GroupBossInfo2";
        string info3 = "GroupBossInfo3";
        string info4 = "GroupBossInfo4";
        string info5 = "GroupBossInfo5";
		if (actSheet.GetActivityType() == EActivityType.unionBossH)
		{
            info1 = "GroupBossHInfo1";
            info2 = "GroupBossHInfo2";
            info3 = "GroupBossHInfo3";
            info4 = "GroupBossHInfo4";
            info5 = "GroupBossHInfo5";
		}
        else if (actSheet.GetActivityType() == EActivityType.unionBossJ)
        {
            info1 = "GroupBossJInfo1";
            info2 = "GroupBossJInfo2";
            info3 = "GroupBossJInfo3";
            info4 = "GroupBossJInfo4";
            info5 = "GroupBossJInfo5";
        }

        if (mActivityInfo1 != null)
        {
            mActivityInfo1.text = StringManagerParser.instance().GetStaticStringVal(info1);
        }
        if (mActivityInfo2 != null)
        {
            mActivityInfo2.text = StringManagerParser.instance().GetStaticStringVal(info2);
        }
        if (mActivityInfo3 != null)
        {
            mActivityInfo3.text = StringManagerParser.instance().GetStaticStringVal(info3);
        }
        if (mActivityInfo4 != null)
        {
            mActivityInfo4.text = StringManagerParser.instance().GetStaticStringVal(info4);
        }
        if (mActivityInfo5 != null)
        {
            mActivityInfo5.text = StringManagerParser.instance().GetStaticStringVal(info5);
        }
	}

    /// <summary>
    /// Toggles the cost and capital labels and their two tip labels together, skipping any that
    /// were not found in Awake.
    /// </summary>
    private void EnableSomeCotrols(bool active)
    {
        if (mCostLb != null && mCostLb.gameObject != null)
        {
            mCostLb.gameObject.SetActive(active);
        }
        if (mCostTipsLb != null && mCostTipsLb.gameObject != null)
        {
            mCostTipsLb.gameObject.SetActive(active);
        }
        if (mCurPropertyLb != null && mCurPropertyLb.gameObject != null)
        {
            mCurPropertyLb.gameObject.SetActive(active);
        }
        if (mCurPropertyTipsLb != null && mCurPropertyTipsLb.gameObject != null)
        {
            mCurPropertyTipsLb.gameObject.SetActive(active);
        }
    }
}
