/*
 * Shows the player's PvP ranking summary (profession name, PvP score and rank) with a list of
 * PvP-rank quest rewards, and opens the charts window on request. Awake binds the child widgets
 * and blanks their text, then subscribes to the rank-change event for the panel's whole lifetime.
 * OnShow fills the labels and subscribes to quest changes until OnClose. The reward list is built
 * by the FillData coroutine, which is restarted by name each time the panel shows or quests
 * change, so a partly built list is cleared before it is refilled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvpRankPanel : TempPanelBase
{
    private UILabel mProfession;
    private UILabel mPvpPower;
    private UILabel mRank;
    private ExUIButton mQuireButton;
    private ExUIListViewTest mLoginRewardList;
    private ExUIRichLabel mCountent;

    void Awake()
    {
        GameObject holder = this.gameObject;

        mLoginRewardList = ObjectCommon.GetChildExUIListViewTest(holder, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");

        mQuireButton = ObjectCommon.GetChildExUIButton(holder, "b_query");
        if (mQuireButton != null)
        {
            mQuireButton.OnButtonClick = OnQuireButtonClick;
        }

        mCountent = ObjectCommon.GetChildRichLabel(holder, "l0");
        if (mCountent != null)
        {
            mCountent.text = string.Empty;
        }

        mProfession = ObjectCommon.GetChildUILabel(holder, "l1");
        if (mProfession != null)
        {
            mProfession.text = string.Empty;
        }

        mPvpPower = ObjectCommon.GetChildUILabel(holder, "l2");
        if (mPvpPower != null)
        {
            mPvpPower.text = string.Empty;
        }

        mRank = ObjectCommon.GetChildUILabel(holder, "l3");
        if (mRank != null)
        {
            mRank.text = string.Empty;
        }

        // Registered once here and removed only in OnRemove, not in OnClose, so the handler keeps
        // updating the rank label while the panel is hidden.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GENewServePvpStateChange, OnPvpRankChange);
    }

    public override void OnShow(object showParam = null)
    {
        FenteDex.UserEntity user = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
        if (user == null)
        {
            return;
        }

        if (mCountent != null)
        {
            // Past the configured number of opening days the text becomes an inline icon tag
            // instead of the localized fight description.
            if (FenteDex.Singleton<NewServerActivityManager>.GetInstance().GetServerOpenDays() > xyjClient.Setting.NewServerOpenDyas)
            {
                mCountent.text = "<I=1,123,25>icon_newserver</I>";
            }
            else
            {
                mCountent.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("fight_content");
            }
        }

        if (mProfession != null)
        {
            // The role value's string form is used as the lookup key, so each role needs a
            // matching static string entry.
            mProfession.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(user.mPlayerRole.ToString());
        }

        if (mPvpPower != null)
        {
            mPvpPower.text = user.mPvPScore.ToString();
        }

        if (mRank != null)
        {
            int rank = FenteDex.Singleton<PvPRankRewardManager>.GetInstance().GetRank();
            // A rank of 0 is shown as the localized not-achieved text; any other value is shown as
            // its number, e.g. 12 shows "12".
            if (rank == 0)
            {
                mRank.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("rank_not_achieve");
            }
            else
            {
                mRank.text = rank.ToString();
            }
        }

        // Stopping by name first ends a fill that is still running, so two runs don't append to
        // the list at the same time.
        StopCoroutine("FillData");
        StartCoroutine("FillData");

        // Paired with the removal in OnClose.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEOtherQuestChanged, OnQuestChanged);
    }

    private void OnPvpRankChange(ClientEvent eve)
    {
        // Uses the same rank display rule as OnShow, rerun whenever the rank-change event fires;
        // the event's data is not read.
        if (mRank != null)
        {
            int rank = FenteDex.Singleton<PvPRankRewardManager>.GetInstance().GetRank();
            if (rank == 0)
            {
                mRank.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("rank_not_achieve");
            }
            else
            {
                mRank.text = rank.ToString();
            }
        }
    }

    private void OnQuireButtonClick()
    {
        List<string> lParam = new List<string>();
        // The charts window receives the rank type as its only string parameter, here "2".
        byte rankType = 2;
        lParam.Add(rankType.ToString());

        GameUIManager.instance.ShowWindow("PCh_charts", true, lParam);
    }

    private IEnumerator FillData()
    {
        if (mLoginRewardList == null)
        {
            yield break;
        }

        // Clearing before the quest lookup means a null quest list leaves the list empty rather
        // than stale.
        mLoginRewardList.Clear();

        List<ZentaRix.PBQuest> questList = FenteDex.Singleton<QuestMgrEx>.GetInstance().GetOtherQuestList(Common.enQuestType.MISSION_TYPE_PVP_RANK);
        if (null == questList)
        {
            yield break;
        }
        
        for (int i = 0; i < questList.Count; ++i )
        {
            NewServerPvpRewardItem tmpItem = mLoginRewardList.AddElmToList<NewServerPvpRewardItem>();
            if (null != tmpItem)
            {
                tmpItem.DatInit(questList[i]);
                // Yielding after each added row spreads the build over frames, one row per frame;
                // a row that fails to be created costs no frame.
                yield return 0;
            }
        }
    }

    public override void OnRemove()
    {
        // Stops the fill before clearing and dropping the list, so the coroutine can't keep
        // appending to it.
        StopCoroutine("FillData");
        if (mLoginRewardList != null)
        {
            mLoginRewardList.Clear();
        }

        mLoginRewardList = null;

        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GENewServePvpStateChange, OnPvpRankChange);
    }

    public override void OnClose()
    {
        // Undoes only the quest-change subscription made in OnShow; the rank-change subscription
        // stays until OnRemove.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEOtherQuestChanged, OnQuestChanged);
        StopCoroutine("FillData");
    }

    private void OnQuestChanged(ClientEvent eve)
    {
        // Any quest change rebuilds the whole reward list from scratch.
        StopCoroutine("FillData");
        StartCoroutine("FillData");
    }
}
