/*
 * Shows the player's grow-up quests ten per page in a list view, with previous and next page
 * buttons and a page label. OnShow and the quest-changed event both reload the quest list from
 * QuestMgrEx and restart the FillData coroutine. The page buttons also restart it after moving
 * mPageInfo. FillData calls ComputePage, which takes the page index from mPageInfo and derives the
 * index range, then adds one row per frame. OnShow registers the event handler and OnClose removes
 * it, so calls to the two must be paired.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using ZentaRix;
using FenteDex;
using T3StringManager;
using UnityEngine;

internal class GrowUpMissionPanel : TempPanelBase
{
    private ExUIListViewTest mUIMissionList;
    private FenteDex.PageInfo mPageInfo = new FenteDex.PageInfo();
    /// <summary>
    /// Page size, used both for mPageInfo.Init and for the index range that FillData shows.
    /// </summary>
    private const int SHOW_ITEM_NUMBER = 10;
    ExUIButton prePageButton;
    ExUIButton nextPageButton;
    UILabel mPageText;
    int count = 0;
    int curPage = 0;
    /// <summary>
    /// One past the last index of the current page, set by ComputePage.
    /// </summary>
    int showMaxCount = 0;
    GameObject mListObj;
    /// <summary>
    /// Local position of the list object as laid out in Awake; ShowInfo uses it as the spring
    /// target.
    /// </summary>
    UnityEngine.Vector3 mOPos;
    /// <summary>
    /// Snapshot of the grow-up quests taken on show and on each quest-changed event; it is null
    /// while the panel is closed.
    /// </summary>
    List<PBQuest> mCacheQuests;

    void Awake()
    {
        mUIMissionList = ObjectCommon.GetChildExUIListViewTest(gameObject, "lv1/sv/ExUIGrid/ExUIDragPanelContents/mission");
        mListObj = ObjectCommon.GetChild(gameObject, "lv1/sv", false);
        if (mListObj != null)
        {
            mOPos = mListObj.transform.localPosition;
        }
        prePageButton = ObjectCommon.GetChildExUIButton(gameObject, "lv0/b1");
        if (prePageButton != null)
        {
            prePageButton.OnButtonClick = OnButtonPrePageClicked;
        }

        nextPageButton = ObjectCommon.GetChildExUIButton(gameObject, "lv0/b2");
        if (nextPageButton != null)
        {
            nextPageButton.OnButtonClick = OnButtonNextPageClicked;
        }

        mPageText = ObjectCommon.GetChildUILabel(gameObject, "lv0/l1");
        if (mPageText != null)
        {
            mPageText.text = string.Empty;
        }
    }

    public override void OnShow(object showParam = null)
    {
        mCacheQuests = Singleton<QuestMgrEx>.GetInstance().GetOtherQuestList(Common.enQuestType.MISSION_TYPE_GROWUP);
        // The coroutine is started by name so it can be stopped by name. Stopping it first keeps
        // an earlier fill from adding rows after the new fill has cleared the list.
        StopCoroutine("FillData");
        StartCoroutine("FillData");
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEOtherQuestChanged, OnOtherQuestChanged);
    }

    public override void OnClose()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEOtherQuestChanged, OnOtherQuestChanged);
        if (mPageInfo != null)
        {
            mPageInfo.Clear();
        }
        // Stopping the fill here keeps an unfinished loop from indexing mCacheQuests after it is
        // set to null below.
        StopCoroutine("FillData");
        mCacheQuests = null;
    }

    private void OnOtherQuestChanged(ClientEvent eve)
    {
        mCacheQuests = Singleton<QuestMgrEx>.GetInstance().GetOtherQuestList(Common.enQuestType.MISSION_TYPE_GROWUP);
        StopCoroutine("FillData");
        StartCoroutine("FillData");
    }

    IEnumerator FillData()
    {
        if (mUIMissionList == null)
        {
            yield break;
        }
        // Clearing and recomputing happen before the null check, so a missing quest list still
        // gives an empty list and a refreshed page label.
        mUIMissionList.Clear();
        ComputePage();
        if (mCacheQuests == null)
        {
            yield break;
        }
        // Runs from curPage * 10 up to the smaller of showMaxCount and the quest count. For
        // example, 23 quests on page index 2 gives i = 20, 21 and 22.
        for (int i = curPage * SHOW_ITEM_NUMBER; i < showMaxCount && i < mCacheQuests.Count; i++)
        {
            var tmpItem = mUIMissionList.AddElmToList<UIGrowUpMissionItem>();
            if (tmpItem != null)
            {
                tmpItem.DataInit(mCacheQuests[i]);
                // Waits one frame after each added row, so a full page of ten is built over ten
                // frames.
                yield return 0;
            }
        }
    }

    public override void OnRemove()
    {
        if (mUIMissionList != null)
        {
            mUIMissionList.Clear();
            mUIMissionList = null;
        }
        if (mPageInfo != null)
        {
            mPageInfo = null;
        }
        prePageButton = null;
        nextPageButton = null;
        mPageText = null;

        mListObj = null;
        count = 0;
        curPage = 0;
        showMaxCount = 0;
    }

    private void OnButtonPrePageClicked()
    {
        if (mPageInfo == null)
        {
            return;
        }
        // When PageUpCheck returns true, only a message is shown and the page stays where it is.
        if (mPageInfo.PageUpCheck())
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_HEAD");
            return;
        }

        mPageInfo.PageUp();
        ShowInfo();
    }

    private void OnButtonNextPageClicked()
    {
        if (mPageInfo == null)
        {
            return;
        }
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
        // Sends the list object back toward mOPos before the rows are rebuilt.
        SpringExPanel.Begin(mListObj, mOPos, 13f, false);
        StopCoroutine("FillData");
        StartCoroutine("FillData");
    }

    private void ComputePage()
    {
        // OnRemove sets mPageInfo to null, so it is recreated here on the next fill.
        if (mPageInfo == null)
        {
            mPageInfo = new PageInfo();
        }

        count = 0;
        if (mCacheQuests != null)
        {
            count = mCacheQuests.Count;
        }
        mPageInfo.Init(count, SHOW_ITEM_NUMBER);
        // The index is read after Init with the current count. showMaxCount follows from it; for
        // example, index 1 gives 20.
        curPage = mPageInfo.GetPageIndex();
        showMaxCount = (curPage + 1) * SHOW_ITEM_NUMBER;
        if (mPageText != null)
        {
            mPageText.text = mPageInfo.GetPageText();
        }
    }

    public GameObject GetGuideObj()
    {
        if (mUIMissionList == null)
        {
            return null;
        }

        // Gives the button of the row in slot 0, or null if the list, that row or its button is
        // missing.
        var itembase = mUIMissionList.GetElmBySlot(0) as UIGrowUpMissionItem;
        if (itembase == null)
        {
            return null;
        }
        if (itembase.mButton == null)
        {
            return null;
        }
        return itembase.mButton.gameObject;
    }
}
