/*
 * Shows the player's profession, battle score and fight rank above a list of battle-rank quests,
 * and refreshes them on client events. Awake binds and blanks the labels, wires the query button
 * and subscribes to the fight-state event until OnRemove. OnShow fills the labels, restarts the
 * FillData coroutine and subscribes to quest changes until OnClose. FillData adds one reward row
 * per quest, yielding between rows.
 */
using T3MsgHandle;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenteDex;
using Common;
using T3StringManager;
public class FightRankPanel : TempPanelBase {
    private UILabel mProfession;
    private UILabel mFightPower;
    private UILabel mRank;
    private ExUIButton mQuireButton;
    private ExUIListViewTest mLoginRewardList;
    private ExUIRichLabel mCountent;
    private void Awake() {
        GameObject mSelfObj = gameObject;
        mLoginRewardList = ObjectCommon.GetChildExUIListViewTest(mSelfObj, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        mQuireButton = ObjectCommon.GetChildExUIButton(mSelfObj, "b_query");
        if (mQuireButton != null) {
            mQuireButton.OnButtonClick = OnQuireButtonClick;
        }
        mCountent = ObjectCommon.GetChildRichLabel(mSelfObj, "l0");
        if(mCountent != null) {
            mCountent.text = string.Empty;
        }
        mProfession = ObjectCommon.GetChildUILabel(mSelfObj, "l1");
        if(mProfession != null) {
            mProfession.text = string.Empty;
        }
        mFightPower = ObjectCommon.GetChildUILabel(mSelfObj, "l2");
        if(mFightPower != null) {
            mFightPower.text = string.Empty;
        }
        mRank = ObjectCommon.GetChildUILabel(mSelfObj, "l3");
        if(mRank != null) {
            mRank.text = string.Empty;
        }
       // This subscription is removed in OnRemove, not in OnClose, so the rank label keeps
       // updating while the panel is closed but not removed.
       FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GENewServeFightStateChange, OnFightRankChange);
    }
    public override void OnShow(object showParam = null) {
        UserEntity FightEntity = EntityManager.GetInstance().GetUserEntity();
        if (FightEntity == null)
            return;
        if(mCountent != null) {
            // Once the server has been open longer than the configured number of days, rich-label
            // icon markup replaces the localized text.
            if(NewServerActivityManager.GetInstance().GetServerOpenDays() > xyjClient.Setting.NewServerOpenDyas) {
                mCountent.text = "<I=1,123,25>icon_newserver</I>";
            } else {
                mCountent.text = StringManagerParser.instance().GetStaticStringVal("fight_content");
            }
        }
        if (mProfession != null) {
            // The profession text is the static string whose key is the role value's ToString.
            mProfession.text = StringManagerParser.instance().GetStaticStringVal(FightEntity.mPlayerRole.ToString());
        }
        if (mFightPower != null) {
            mFightPower.text = FightEntity.GetBattleScore().ToString();
        }
        if (mRank != null) {
            int rank = FightRankRewardManager.GetInstance().GetRank();
            // A rank of 0 means no rank yet and shows the "rank_not_achieve" string instead of a
            // number.
            if (rank == 0) {
                mRank.text = StringManagerParser.instance().GetStaticStringVal("rank_not_achieve");
            } else {
                mRank.text = rank.ToString();
            }
        }

        // The coroutine is stopped by name before it is started, so only one fill runs and each
        // show rebuilds the list from scratch.
        StopCoroutine("FillData");
        StartCoroutine("FillData");
        // Each OnShow adds this handler and OnClose removes it, so the two calls must stay paired.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEOtherQuestChanged, OnQuestChanged);
    }
    /// <summary>
    /// This repeats the rank logic from OnShow, so the two must be kept in sync.
    /// </summary>
    void  OnFightRankChange(ClientEvent eve){
        if (mRank != null) {
            int rank = FightRankRewardManager.GetInstance().GetRank();
            if (rank == 0) {
                mRank.text = StringManagerParser.instance().GetStaticStringVal("rank_not_achieve");
            } else {
                mRank.text = rank.ToString();
            }
        }

    }

    void OnQuireButtonClick() {
        List<string> args = new List<string>();
        // The charts window receives a single argument, the string "1".
        args.Add(1.ToString());
        GameUIManager.instance.ShowWindow("PCh_charts", true, args);
    }
    IEnumerator FillData() {
        if (mLoginRewardList == null)
            yield break;
        // The list is cleared before rows are added, so a restarted fill does not duplicate rows.
        mLoginRewardList.Clear();
        List<ZentaRix.PBQuest> questList = QuestMgrEx.GetInstance().GetOtherQuestList(Common.enQuestType.MISSION_TYPE_BATTLE_RANK);
        if (questList == null)
            yield break;
        for(int i = 0; i < questList.Count;++i) {
            NewServerFightRewardItem tmpItem = mLoginRewardList.AddElmToList<NewServerFightRewardItem>();
            if (tmpItem != null) {
                tmpItem.DataInit(questList[i]);
                // The coroutine yields one frame after each row that was created. Rows that fail
                // to be created are skipped without yielding.
                yield return 0;
            }
        }
    }
    /// <summary>
    /// The quest handler and the coroutine are stopped in OnClose. This method clears the list and
    /// removes only the fight-state handler added in Awake.
    /// </summary>
    public override void OnRemove() {
        if (mLoginRewardList != null) {
            mLoginRewardList.Clear();
        }
        mLoginRewardList = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GENewServeFightStateChange, OnFightRankChange);
    }
    public override void OnClose() {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEOtherQuestChanged, OnQuestChanged);
        StopCoroutine("FillData");
    }
    /// <summary>
    /// Any change to the other-quest data rebuilds the whole list.
    /// </summary>
    void OnQuestChanged(ClientEvent eve) {
        StopCoroutine("FillData");
        StartCoroutine("FillData");
    }
}
