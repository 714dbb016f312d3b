/*
 * Shows the tiers and the time range of the charge activity that ClientEventExManager currently
 * names. Awake finds the time label and the list by path. ShowInfo rebuilds the list from scratch,
 * with one PayAwardItem for each entry of mContent. OnRemove clears and drops both references, so
 * any later ShowInfo call returns early. OnShow does nothing, so ShowInfo must be called to fill
 * the page.
 */
using FenteDex;
using T3StringManager;

/// <summary>
/// The cumulative charge page of the pay award window: every tier of the shown charge activity,
/// and the activity's time.
/// </summary>
internal class ChargeSumPanel : TempPanelBase
{
    protected ExUIRichLabel mActivityTime = null;
    protected ExUIListViewTest mActivityList = null;

    void Awake()
    {
        mActivityTime = ObjectCommon.GetChildRichLabel(gameObject, "lv0/rl1");
        mActivityList = ObjectCommon.GetChildExUIListViewTest(gameObject, "lv1/sv/ExUIGrid/ExUIDragPanelContents/mission");
    }

    public override void OnShow(object showParam = null)
    {
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        if (mActivityList != null)
        {
            mActivityList.Clear();
            mActivityList = null;
        }
        mActivityTime = null;
    }

    public void ShowInfo()
    {
        if (mActivityList == null)
        {
            return;
        }
        // The list is cleared before the activity lookup, so a missing activity leaves an empty
        // list and an empty time.
        mActivityList.Clear();
        ClientEventExManager events = Singleton<ClientEventExManager>.GetInstance();
        IChargeActEx act = events.GetEvent(events.GetActivityId()) as IChargeActEx;
        if (act == null)
        {
            if (mActivityTime != null)
            {
                mActivityTime.text = string.Empty;
            }
            return;
        }
        for (int i = 0; i < act.mContent.Count; i++)
        {
            PayAwardItem item = mActivityList.AddElmToList<PayAwardItem>();
            if (item != null)
            {
                item.SetIEventBase(act.mContent[i], act.GetType());
            }
        }
        if (mActivityTime != null)
        {
            mActivityTime.text = events.GetData((uint)act.mStartTime, (uint)act.mEndTime, StringManagerParser.instance().GetStaticStringVal("to"), "yyyy-M-d HH:mm:ss");
        }
    }
}
