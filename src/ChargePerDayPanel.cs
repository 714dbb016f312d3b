/*
 * Shows a recharge activity panel. Awake finds the button "b1" wired to the recharge flow, a rich
 * label for the activity time and a list view. ShowInfo asks ClientEventExManager for the current
 * activity id and fetches that event. If it is an IChargeActEx, ShowInfo adds one ChargePerDayItem
 * built from its first content entry and writes the start and end times into the label. OnShow is
 * empty, so ShowInfo must be called separately, after Awake and before OnRemove drops the
 * references.
 */
using Common;
using System;
using T3Sheets;
using FenteDex;
using UnityEngine;

internal class ChargePerDayPanel : TempPanelBase
{
    ExUIButton mGoChargeBtn = null;
    /// <summary>
    /// Refreshed from the manager's current activity on each ShowInfo call.
    /// </summary>
    uint activityId;
    ExUIRichLabel mActivityTime = null;
    ExUIListViewTest mActivityList = null;
    void Awake()
    {
        GameObject goChild = this.gameObject;

        mGoChargeBtn = ObjectCommon.GetChildExUIButton(goChild, "b1");
        if (mGoChargeBtn != null)
        {
            mGoChargeBtn.OnButtonClick = this.OnChargeClick;
        }
        mActivityTime = ObjectCommon.GetChildRichLabel(goChild, "lv0/rl1");
        mActivityList = ObjectCommon.GetChildExUIListViewTest(goChild,"lv1/sv/ExUIGrid/ExUIDragPanelContents/mission");
    }

    public override void OnShow(System.Object showParam = null)
    {

    }

    public void ShowInfo()
    {
        if (mActivityList == null)
        {
            return;
        }
        // The list is cleared before any early return, so a missing or non-charge event leaves it
        // empty rather than stale.
        mActivityList.Clear();
        activityId = Singleton<ClientEventExManager>.GetInstance().GetActivityId();
        IEventBase eventBase = Singleton<ClientEventExManager>.GetInstance().GetEvent(activityId);
        if (eventBase == null)
        {
            return;
        }
        IChargeActEx iChargeActEx = eventBase as IChargeActEx;
        if (iChargeActEx == null)
        {
            return;
        }
        // The current activity type is passed to the list item together with its content.
        TActivityTypeEx type = Singleton<ClientEventExManager>.GetInstance().GetActivityType();
        // Only the first content entry is shown, even when several exist.
        if (iChargeActEx.mContent.Count > 0)
        {
            ChargePerDayItem chargePerDayItem = mActivityList.AddElmToList<ChargePerDayItem>();
            if (chargePerDayItem != null)
            {
                chargePerDayItem.SetIEventBase(iChargeActEx.mContent[0], type);
            }
        }
        // Reached only for charge events; the early returns above leave the time label as it was.
        ShowActivityTime(eventBase);
    }
    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        mGoChargeBtn = null;
        if (mActivityList != null)
        {
            mActivityList.Clear();
            mActivityList = null;
        }
        mActivityTime = null;
    }

    void OnChargeClick()
    {
        if (Singleton<ChargeManager>.GetInstance() != null)
        {
            Singleton<ChargeManager>.GetInstance().Go2Charge();
        }
    }

    void ShowActivityTime(IEventBase iEventBase)
    {
        if (mActivityTime == null)
        {
            return;
        }
        if (iEventBase == null)
        {
            return;
        }
        // A non-charge event blanks the label. ShowInfo never takes this path, because it has
        // already returned for such events.
        IChargeActEx iChargeActEx = iEventBase as IChargeActEx;
        if (iChargeActEx == null)
        {
            mActivityTime.text = string.Empty;
            return;
        }
        if (mActivityTime != null)
        {
            // Localized connector placed between the two times, giving "start to end" text.
            string to = T3StringManager.StringManagerParser.instance().GetStaticStringVal("to");
            // These two activity types show hours and minutes only; all others show date and time
            // with seconds. Both times are cast to uint before being formatted as local time.
            if (iEventBase.GetType() == TActivityTypeEx.enActNiuerRun || iEventBase.GetType() == TActivityTypeEx.enActMystShop)//特殊处理
            {
                string StartTime = string.Empty;
                ClientRTextSupport.GetLocalTimeRTextEx((uint)iChargeActEx.mStartTime, ClientRTextSupport.TDateTimeType.enTimeHHmm, ref StartTime);

                string EndTime = string.Empty;
                ClientRTextSupport.GetLocalTimeRTextEx((uint)iChargeActEx.mEndTime, ClientRTextSupport.TDateTimeType.enTimeHHmm, ref EndTime);
                mActivityTime.text = string.Format("{0} {1} {2}", StartTime, to, EndTime);
            }
            else
            {
                string StartTime = string.Empty;
                ClientRTextSupport.GetLocalTimeRTextEx((uint)iChargeActEx.mStartTime, ClientRTextSupport.TDateTimeType.enDateTimeHHmmss, ref StartTime);

                string EndTime = string.Empty;
                ClientRTextSupport.GetLocalTimeRTextEx((uint)iChargeActEx.mEndTime, ClientRTextSupport.TDateTimeType.enDateTimeHHmmss, ref EndTime);
                mActivityTime.text = string.Format("{0} {1} {2}", StartTime, to, EndTime);
            }
        }
    }
}
