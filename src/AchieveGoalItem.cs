/*
 * Fills one achievement row from a PBQuest and sends the award request when its button is clicked.
 * Init must run first, since it finds the child widgets by name; DataInit then writes the texts,
 * the rewards and the button state, and keeps the quest for GetPBQuestId and the click handler.
 * Any widget that is not found stays null and is skipped.
 */
using Common;
using FenteDex;
using UnityEngine;
using ZentaRix;

/// <summary>
/// One achievement row: title, goal, up to three rewards and the award button, which is on while
/// the award can be taken and gives way to the taken mark once it is.
/// </summary>
class AchieveGoalItem : EXUIListItemTest
{
    const int MaxRewards = 3;

    ExUIRichLabel mTitleLabel;
    ExUIRichLabel mTargetLabel;
    ExUIButton mButton;
    GameObject mDoneObj;
    /// <summary>
    /// There are always three slots. DataInit fills the first rewards.Count of them and clears the
    /// rest, so a fourth reward or any later one is never shown.
    /// </summary>
    UISimpleReward[] mRewards = new UISimpleReward[MaxRewards];
    PBQuest mQuest;

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mTitleLabel = ObjectCommon.GetChildRichLabel(obj, "r_title");
        mTargetLabel = ObjectCommon.GetChildRichLabel(obj, "r_tg");
        for (int i = 0; i < MaxRewards; i++)
        {
            mRewards[i] = new UISimpleReward(ObjectCommon.GetChild(obj, "o_ic_" + (i + 1)));
        }
        mButton = ObjectCommon.GetChildExUIButton(obj, "b_ok");
        if (mButton != null)
        {
            mButton.OnButtonClick = OnButtonClicked;
        }
        mDoneObj = ObjectCommon.GetChild(obj, "s1", false);
    }

    public uint GetPBQuestId()
    {
        // Gives zero until DataInit has stored a quest.
        return mQuest == null ? 0 : mQuest.quest_id;
    }

    public void DataInit(PBQuest quest)
    {
        mQuest = quest;
        if (mTitleLabel != null)
        {
            mTitleLabel.text = Singleton<StrMgrEx>.GetInstance().GetStr(quest.quest_title);
        }
        if (mTargetLabel != null && quest.goal != null)
        {
            mTargetLabel.text = Singleton<StrMgrEx>.GetInstance().GetStr(quest.goal.dyn_str);
        }
        for (int i = 0; i < MaxRewards; i++)
        {
            if (i < quest.rewards.Count)
            {
                mRewards[i].Flush(Singleton<SheetManager>.GetInstance().GetItemSheet(quest.rewards[i].sheet_id), (uint)quest.rewards[i].quantity);
            }
            else
            {
                mRewards[i].Flush(null, 0);
            }
        }
        // An awarded quest hides the button and shows the done mark. Any other state leaves the
        // button visible, and it is disabled unless the state is enCanAward, so only that state
        // gives a clickable button.
        bool awarded = quest.award_state == (uint)enOtherAwardState.enAwarded;
        if (mButton != null)
        {
            mButton.gameObject.SetActive(!awarded);
            mButton.disable = quest.award_state != (uint)enOtherAwardState.enCanAward;
        }
        if (mDoneObj != null)
        {
            mDoneObj.SetActive(awarded);
        }
    }

    void OnButtonClicked()
    {
        if (mQuest != null)
        {
            // The row does not change itself here; it shows the new state only when DataInit runs
            // again.
            Singleton<QuestMgrEx>.GetInstance().AwardOther(mQuest.quest_id);
        }
    }
}
