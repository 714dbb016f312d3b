/*
 * Shows the player's achievement quests in a paged list of ten entries per page. OnShow takes a
 * snapshot of the achievement list from the quest manager into mCacheList, sizes mPageInfo from it
 * and starts the InitGoals coroutine. InitGoals rebuilds the visible page one row per frame and
 * then refreshes the page label. The page buttons and the quest-changed event go back through
 * ShowInfo, which restarts that coroutine. The exception is an event that carries a quest list and
 * a type of 2: FlushInfo then removes the matching rows in place. OnClose unregisters the event
 * handler that OnShow adds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenteDex;
using T3Sheets;
using ZentaRix;
using Common;

internal class UIAchievementPanel : TempPanelBase
{
    /// <summary>
    /// Page size, used both to size mPageInfo and to compute the first list index of a page in
    /// InitGoals.
    /// </summary>
    private const int SHOW_ITEM_NUMBER = 10;

    /// <summary>
    /// 任务列表
    /// </summary>
    public ExUIListViewTest mGoalsList;

    /// <summary>
    /// 上一页
    /// </summary>
    private ExUIButton prePageButton;

    /// <summary>
    /// 下一页
    /// </summary>
    private ExUIButton nextPageButton;

    /// <summary>
    /// 页面文本
    /// </summary>
    private UILabel mPageText;

    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);


    private GameObject mListObj;
    private int count;
    private int curPage;

    private PageInfo mPageInfo = new PageInfo();

    private int maxCount;

    /// <summary>
    /// Local position of the "sv" list root, captured in Awake and passed to SpringExPanel.Begin
    /// whenever the list is rebuilt or rows are removed.
    /// </summary>
    private Vector3 mOPos;


    /// <summary>
    /// Snapshot of achievement quests that page indices refer to; it is replaced on each show and
    /// each quest-changed event, and set to null on close.
    /// </summary>
    private List<ZentaRix.PBQuest> mCacheList;

    private void Awake()
    {
        GameObject curObj = this.gameObject;

        mGoalsList = ObjectCommon.GetChildExUIListViewTest(curObj, "sv/ExUIGrid/ExUIDragPanelContents/mission");

        mListObj = ObjectCommon.GetChild(curObj, "sv");
        if (null != mListObj)
        {
            mOPos = mListObj.transform.localPosition;
        }

        prePageButton = ObjectCommon.GetChildExUIButton(curObj, "lv0/b1");
        if (null != prePageButton)
        {
            prePageButton.OnButtonClick = OnButtonPrePageClicked;
        }

        nextPageButton = ObjectCommon.GetChildExUIButton(curObj, "lv0/b2");
        if (null != nextPageButton)
        {
            nextPageButton.OnButtonClick = OnButtonNextPageClicked;
        }

        mPageText = ObjectCommon.GetChildUILabel(curObj, "lv0/l1");
        if (null != mPageText)
        {
            mPageText.text = string.Empty;
        }
    }

    public override void OnShow(object showParam = null)
    {
        // The snapshot is taken here rather than in Awake so each opening uses the quest manager's
        // current list.
        mCacheList = Singleton<QuestMgrEx>.GetInstance().GetOtherQuestList(Common.enQuestType.MISSION_TYPE_ACHIEVE);
        if (null != mPageInfo)
        {
            mPageInfo.Init(mCacheList.Count, SHOW_ITEM_NUMBER);
        }
        // Started by name so that ShowInfo can stop it with StopCoroutine("InitGoals"), which only
        // matches coroutines started by string.
        StartCoroutine("InitGoals");

        // Paired with the removal in OnClose.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEOtherQuestChanged, OnAchieveStateChanged);
    }

    public override void OnClose()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEOtherQuestChanged, OnAchieveStateChanged);
        // Stops any page build still in progress before the cached list is released.
        StopAllCoroutines();
        if (null != mPageInfo)
        {
            mPageInfo.Clear();
        }
        mCacheList = null;
    }

    public override void OnRemove()
    {
        GameObject curObj = this.gameObject;
        ExUIButton actionBtn = ObjectCommon.GetChildExUIButton(curObj, "lv3/b_quit");
        if (null != actionBtn)
        {
            actionBtn.OnButtonClick = null;
        }

        mStrBuilder.Length = 0;
        if (null != mPageInfo)
        {
            mPageInfo = null;
        }
        prePageButton = null;
        nextPageButton = null;
        mPageText = null;
        mListObj = null;
        count = 0;
        curPage = 0;
        maxCount = 0;
    }

    System.Collections.IEnumerator InitGoals()
    {
        if (mGoalsList == null) yield break;

        if (mCacheList == null) yield break;

        if (mPageInfo == null) yield break;

        mGoalsList.Clear();

        // Start of the page window: a page index of 2 gives slots 20 through 29, and with 25
        // quests the loop's second bound stops at 24.
        int curIndex = mPageInfo.GetPageIndex() * SHOW_ITEM_NUMBER;


        for (int i = curIndex; i < curIndex + SHOW_ITEM_NUMBER && i < mCacheList.Count; i++)
        {
            PBQuest quest = mCacheList[i];
            if (quest == null)
                continue;


            var goalItem = mGoalsList.AddElmToList<AchieveGoalItem>();
            if (goalItem != null)
            {
                goalItem.DataInit(quest);
                // Waits one frame after each added row, so a ten-row page is spread over ten
                // frames; null quests and failed adds do not wait.
                yield return 0;
            }
        }

        if (null != mPageText)
        {
            // Updated only after the loop ends, so a build stopped midway leaves the previous page
            // text.
            mPageText.text = mPageInfo.GetPageText();
        }

    }

    /// <summary>
    /// 成就状态变化
    /// </summary>
    /// <param name="eve"></param>
    private void OnAchieveStateChanged(ClientEvent eve)
    {
        // The list and page counts are refreshed on every event, before the choice between
        // in-place removal and a full rebuild.
        mCacheList = Singleton<QuestMgrEx>.GetInstance().GetOtherQuestList(Common.enQuestType.MISSION_TYPE_ACHIEVE);

        if (mCacheList == null)
        {
            Debug.LogError("null == mCacheList");
            return;
        }
        if (mPageInfo != null)
        {
            mPageInfo.Init(mCacheList.Count, SHOW_ITEM_NUMBER);
        }

        uint fireType = 0;
        List<PBQuest> questList = null;

        if (eve != null)
        {
            // Parameter 0 is read as the fire type and parameter 1 as a quest list; with no event
            // both keep their defaults, 0 and null, which leads to a full rebuild.
            eve.GetParameterUInt32(ref fireType, 0);
            eve.GetParameter(ref questList, 1);
        }


        // Only this combination edits the shown rows directly; every other case rebuilds the
        // current page from the fresh snapshot.
        if (fireType == 2 && questList != null)
        {
            FlushInfo(questList);
            if (null != mPageText)
            {
                mPageText.text = mPageInfo.GetPageText();
            }
        }
        else
        {
            ShowInfo();
        }
    }

    private void FlushInfo(List<ZentaRix.PBQuest> questList)
    {

        if (questList == null || mGoalsList == null)
            return;


        // For each quest in the event list, scans the shown rows and removes the first row with
        // the same quest id; quests not on the current page match nothing and are ignored.
        for (int j = 0; j < questList.Count; j++)
        {
            var q = questList[j];
            if (q == null)
                continue;

            uint complete_questId = q.quest_id;

            // 遍历 UI 上的元素
            for (int i = 0; i < mGoalsList.GetCount(); i++)
            {
                AchieveGoalItem elm = mGoalsList.GetElmBySlot(i) as AchieveGoalItem;
                if (elm == null)
                    continue;

                if (complete_questId == elm.GetPBQuestId())
                {
                    mGoalsList.RemoveElmBySlot(i);
                    break;          // 进行下一次循环
                }
            }


        }

        SpringExPanel.Begin(mListObj, mOPos, 13f, false);

    }

    /// <summary>
    /// 点击上一页按钮事件
    /// </summary>
    private void OnButtonPrePageClicked()
    {
        // PageUpCheck returning true means there is no earlier page, so a message is shown and the
        // page stays as it is; the next-page handler mirrors this with PageDownCheck.
        if (mPageInfo.PageUpCheck())
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_HEAD");
            return;
        }
        mPageInfo.PageUp();
        ShowInfo();
    }

    /// <summary>
    /// 点击下一页按钮事件
    /// </summary>
    private void OnButtonNextPageClicked()
    {
        if (mPageInfo.PageDownCheck())
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_TAIL");
            return;
        }
        mPageInfo.PageDown();
        ShowInfo();
    }

    private void ShowInfo()
    {
        // Same SpringExPanel.Begin call that FlushInfo makes after removals, using the list root
        // and the position recorded in Awake.
        SpringExPanel.Begin(mListObj, mOPos, 13f, false);
        // Stopping first keeps two builds from adding rows to mGoalsList at the same time after
        // rapid page clicks.
        StopCoroutine("InitGoals");
        StartCoroutine("InitGoals");
    }
}
