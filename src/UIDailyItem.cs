/*
 * Fills one daily-quest row from a PBQuest: a title, goal text, up to three reward icons, and a
 * button. The button's label, enabled state and highlight effect follow the quest state. Init
 * looks up the child widgets once, and DataInit must run after it because it writes into those
 * widgets. The button only sends a commit request while the stored quest is completed.
 */
using FenteDex;
using T3Sheets;
using UnityEngine;
using Common;
using ZentaRix;
using T3StringManager;

class UIDailyItem : EXUIListItemTest
{
    /// <summary>
    /// Number of reward slots; Init looks up the children "o_ic_1" to "o_ic_3", and rewards beyond
    /// the third are not shown.
    /// </summary>
    const byte MaxRewards = 3;

    ExUIRichLabel mTitleLabel;
    ExUIRichLabel mTargetLabel;
    GameObject mNormalStateObj;
    GameObject mDisableStateObj;
    PBQuest mQuest;
    UISimpleReward[] mSimpleRewards = new UISimpleReward[MaxRewards];

    public ExUIButton mButton;

    public GameObject mEffect;

    public UIDailyItem()
        : base()
    {

    }
    public override void Reset(GameObject parent)
    {
        base.Reset(parent);
    }

    public override void Release()
    {
        mTitleLabel = null;
        mTargetLabel = null;
        mButton = null;
        mNormalStateObj = null;
        mDisableStateObj = null;
        base.Release();
    }

    public override void Init(GameObject obj)
    {
        base.Init(obj);

        mTitleLabel = ObjectCommon.GetChildRichLabel(obj, "r_title");
        mTargetLabel = ObjectCommon.GetChildRichLabel(obj, "r_tg");

        for (byte i = 0; i < MaxRewards; i++)
        {
            mStrBuilder.Length = 0;
            // Child names are 1-based while the array is 0-based, so slot 0 reads "o_ic_1".
            mStrBuilder.AppendFormat("o_ic_{0}", i + 1);
            GameObject objReward = ObjectCommon.GetChild(obj, mStrBuilder.ToString());
            mSimpleRewards[i] = new UISimpleReward(objReward);
        }

        mButton = ObjectCommon.GetChildExUIButton(obj, "b_ok");
        if (mButton != null)
            mButton.OnButtonClick = OnButtonClicked;

        mEffect = ObjectCommon.GetChild(obj, "effect");
        if (mEffect != null)
        {
            // Hidden until DataInit sees a completed quest.
            mEffect.SetActive(false);
        }

        mNormalStateObj = ObjectCommon.GetChild(obj, "ss1n");

        mDisableStateObj = ObjectCommon.GetChild(obj, "ss2d");

    }

    void OnButtonClicked()
    {
        if (mQuest == null)
            return;

        // Reads the state from the stored quest at click time, so a row refreshed by DataInit
        // commits according to its latest data.
        DailyState state = (DailyState)mQuest.quest_state;

        if (state == DailyState.DAILY_STATE_COMPLETED)
        {
            Singleton<QuestMgrEx>.GetInstance().CommitDaily(mQuest.quest_id);
        }
    }

    /// <summary>
    /// True enables the button and shows the normal visual; false disables the button and shows the
    /// disabled visual instead.
    /// </summary>
    void SetNormalState(bool state)
    {
        if (mButton != null)
            mButton.disable = !state;

        if (mDisableStateObj != null)
            mDisableStateObj.SetActive(!state);
       
        if (mNormalStateObj != null)
            mNormalStateObj.SetActive(state);
    }

    public void DataInit(PBQuest pbQuest)
    {
        if (pbQuest == null)
            return;
        mQuest = pbQuest;
        // States other than running and completed leave the button text, visuals and effect as
        // they were.
        switch (mQuest.quest_state)
        {
            case (uint)DailyState.DAILY_STATE_RUNNING:
                if (mButton != null)
                    mButton.text = StringManagerParser.instance().GetStaticStringVal("daily_processing");
                SetNormalState(false);
                if (mEffect != null)
                {
                    mEffect.SetActive(false);
                }
                break;
            case (uint)DailyState.DAILY_STATE_COMPLETED:
                if (mButton != null)
                    mButton.text = StringManagerParser.instance().GetStaticStringVal("daily_commit");
                SetNormalState(true);
                if (mEffect != null)
                {
                    mEffect.SetActive(true);
                }
                break;
            default:
                break;
        }

        if (mTitleLabel != null)
        {
            mTitleLabel.text = Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.quest_title);
        }

        if (mTargetLabel != null)
        {
            // A completed quest shows a fixed achieved string instead of its goal text.
            if (mQuest.quest_state == (uint)DailyState.DAILY_STATE_COMPLETED)
            {
                mTargetLabel.text = StringManagerParser.instance().GetStaticStringVal("daily_achieve"); 
            }
            else
            {
                mTargetLabel.text = Singleton<StrMgrEx>.GetInstance().GetStr(pbQuest.goal.dyn_str); 
            }
        }

        if (mSimpleRewards != null)
        {
            for (int i = 0; i < mSimpleRewards.Length; i++)
            {
                UISimpleReward reward = mSimpleRewards[i];
                if (reward == null)
                    continue;

                // Slots past the quest's reward count are emptied with a null sheet and zero
                // quantity; with two rewards, slots 0 and 1 are filled and slot 2 is cleared.
                if (i < mQuest.rewards.Count)
                {
                    // The lookup result is cast with as, so an id that does not map to an
                    // ItemSheet reaches Flush as null.
                    ItemSheet its = Singleton<SheetManager>.GetInstance().GetSheetByID(mQuest.rewards[i].sheet_id) as ItemSheet;
                    reward.Flush(its, (uint)mQuest.rewards[i].quantity);
                }
                else
                {
                    reward.Flush(null, 0);
                }
            }
        }
    }
}
