/*
 * Lists the server-open login quests, one row per quest, each with up to three reward icons, a
 * claim button and state markers. LoginRewardPanel fills the list over several frames through the
 * FillData coroutine. While the panel is open, it refreshes each existing row's state whenever
 * GEOtherQuestChanged fires. A row shows its quest's award_state through FlushState, and its
 * button asks QuestMgrEx to award that quest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ZentaRix;

/// <summary>
/// One list row bound to a PBQuest. Init binds children once, DataInit fills the row from a quest,
/// and FlushState can then be called again whenever the quest's state changes.
/// </summary>
internal class NewServerLoginRewardItem : EXUIListItemTest
{
    private const byte MaxRewards = 3;
    private GameObject mDoneObj = null;
    private GameObject mActiveObj = null;
    private GameObject mNegativeObj = null;
    private ExUIRichLabel mTitleLabel = null;
    private ExUIButton mButton = null;
    private PBQuest mQuest = null;
    /// <summary>
    /// Slots stay null when the matching "itN" child is absent; DataInit and FlushState skip null
    /// objects.
    /// </summary>
    private UIGameItemEx2[] mSimpleRewards = new UIGameItemEx2[MaxRewards];

    public NewServerLoginRewardItem()
    {
    }

    public override void Release()
    {
        mDoneObj = null;
        mActiveObj = null;
        mNegativeObj = null;
        mTitleLabel = null;
        mQuest = null;
        mButton = null;
        base.Release();
    }

    public override void Reset(GameObject parent)
    {
        // Clearing the quest makes FlushState and the button do nothing until DataInit binds a new
        // one.
        mQuest = null;
        base.Reset(parent);
    }

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mTitleLabel = ObjectCommon.GetChildRichLabel(obj, "l1");
        // Binds the reward slots to children "it1" to "it3" and adds a UIGameItemEx2 to each one
        // found, so Init must run only once per row object.
        for (byte i = 0; i < MaxRewards; ++i)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("it{0}", i + 1);
            GameObject reward = ObjectCommon.GetChild(obj, mStrBuilder.ToString(), false);
            if (reward != null)
            {
                mSimpleRewards[i] = reward.AddComponent<UIGameItemEx2>();
                if (mSimpleRewards[i] != null)
                {
                    mSimpleRewards[i].SetOnClicked(OnItemClick);
                }
            }
        }
        mButton = ObjectCommon.GetChildExUIButton(obj, "b_ok");
        if (mButton != null)
        {
            mButton.OnButtonClick = OnButtonClicked;
        }
        mDoneObj = ObjectCommon.GetChild(obj, "s1", false);
        mActiveObj = ObjectCommon.GetChild(obj, "ss1n", false);
        mNegativeObj = ObjectCommon.GetChild(obj, "ss2d", false);
    }

    public void DataInit(PBQuest pbQuest)
    {
        if (pbQuest == null)
        {
            return;
        }
        mQuest = pbQuest;
        if (mTitleLabel != null)
        {
            mTitleLabel.text = FenteDex.Singleton<StrMgrEx>.GetInstance().GetStr(mQuest.quest_desc);
        }
        if (mSimpleRewards != null && mQuest.rewards != null)
        {
            for (int i = 0; i < mSimpleRewards.Length; ++i)
            {
                var tmp = mSimpleRewards[i];
                if (null == tmp)
                {
                    continue;
                }
                // Slots beyond the quest's reward count are cleared. Example: with 2 rewards,
                // slots 0 and 1 get sheets and slot 2 gets SetSheet(null).
                if (i >= mQuest.rewards.Count)
                {
                    tmp.SetSheet(null);
                    continue;
                }
                var sheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(mQuest.rewards[i].sheet_id);
                tmp.SetSheet(sheet, mQuest.rewards[i].quantity);
            }
        }
        FlushState();
    }

    /// <summary>
    /// Maps award_state to visibility. With 0, the negative marker shows and the button is visible
    /// but disabled. With 2, the done marker shows and the button is hidden. Any other value shows
    /// the active marker with an enabled button.
    /// </summary>
    public void FlushState()
    {
        if (mQuest == null)
        {
            return;
        }
        uint award_state = mQuest.award_state;
        if (mDoneObj != null)
        {
            mDoneObj.SetActive(award_state == 2);
        }
        if (mButton != null)
        {
            mButton.gameObject.SetActive(award_state != 2);
            mButton.disable = (award_state == 0);
        }
        if (mNegativeObj != null)
        {
            mNegativeObj.SetActive(award_state == 0);
        }
        if (mActiveObj != null)
        {
            mActiveObj.SetActive(award_state != 0 && award_state != 2);
        }
    }

    private void OnItemClick(UIGameItemEx2 obj)
    {
        if (obj == null)
        {
            return;
        }
        var sheet = obj.GetSheet();
        if (sheet != null)
        {
            string content = sheet.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(content, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    /// <summary>
    /// Only sends the award request. The row's visuals change later, when LoginRewardPanel receives
    /// GEOtherQuestChanged and calls FlushState.
    /// </summary>
    private void OnButtonClicked()
    {
        if (mQuest != null)
        {
            FenteDex.Singleton<QuestMgrEx>.GetInstance().AwardOther(mQuest.quest_id);
        }
    }
}

/// <summary>
/// Hosts the server-open login reward list and the activity text above it.
/// </summary>
public class LoginRewardPanel : TempPanelBase
{
    private ExUIListViewTest mLoginRewardList = null;
    private ExUIRichLabel mActivityContent = null;

    void Awake()
    {
        var obj = this.gameObject;
        this.mLoginRewardList = ObjectCommon.GetChildExUIListViewTest(obj, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        this.mActivityContent = ObjectCommon.GetChildRichLabel(obj, "l1");
    }

    public override void OnRemove()
    {
        if (mLoginRewardList != null)
        {
            mLoginRewardList.Clear();
            mLoginRewardList = null;
        }
    }

    public override void OnShow(object showParam = null)
    {
        if (mActivityContent != null)
        {
            // Past the configured number of open days, the text is replaced with inline rich-label
            // markup; otherwise the static "activity_content" string is shown.
            if (FenteDex.Singleton<NewServerActivityManager>.GetInstance().GetServerOpenDays() > xyjClient.Setting.NewServerOpenDyas)
            {
                mActivityContent.text = "<I=1,123,25>icon_newserver</I>";
            }
            else
            {
                mActivityContent.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("activity_content");
            }
        }
        // Stopping by name before starting makes a repeated OnShow restart the fill, so two fills
        // never run at once. Unity's string StopCoroutine only affects coroutines started by name,
        // which is why both calls use the string.
        StopCoroutine("FillData");
        StartCoroutine("FillData");
        // Paired with the removal in OnClose; both use the same method, so the delegates compare
        // equal.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEOtherQuestChanged, OnQuestChanged);
    }

    public override void OnClose()
    {
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEOtherQuestChanged, OnQuestChanged);
        StopCoroutine("FillData");
    }

    /// <summary>
    /// Refreshes only the rows already in the list and does not re-fetch quests. Rows added later
    /// by a running FillData get their state from DataInit.
    /// </summary>
    private void OnQuestChanged(ClientEvent eve)
    {
        if (mLoginRewardList == null)
        {
            return;
        }
        for (int i = 0; i < mLoginRewardList.GetCount(); ++i)
        {
            var item = mLoginRewardList.GetElmBySlot(i) as NewServerLoginRewardItem;
            if (item == null)
            {
                continue;
            }
            item.FlushState();
        }
    }

    /// <summary>
    /// Clears the list and adds one row per server-open quest, yielding after each row so rows
    /// appear one frame at a time. OnClose stops it partway, leaving the rows added so far.
    /// </summary>
    private IEnumerator FillData()
    {
        if (mLoginRewardList == null)
        {
            yield break;
        }
        mLoginRewardList.Clear();
        List<PBQuest> pbQuestList = FenteDex.Singleton<QuestMgrEx>.GetInstance().GetOtherQuestList(Common.enQuestType.MISSION_TYPE_SERVER_OPEN);
        if (pbQuestList == null)
        {
            yield break;
        }
        for (int i = 0; i < pbQuestList.Count; ++i)
        {
            var tmpItem = mLoginRewardList.AddElmToList<NewServerLoginRewardItem>();
            tmpItem.DataInit(pbQuestList[i]);
            yield return 0;
        }
    }
}
