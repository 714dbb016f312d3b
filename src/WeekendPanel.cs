/*
 * Lists activities of the en_Special show type in a list view and keeps the team PvE entries in
 * that list current. Awake finds the list and subscribes OnApplyTeamPvEOK. That handler reads a
 * sheet id and an optional active flag, finds or adds the matching list item and sets its state.
 * OnRemove unsubscribes and clears the list.
 */
using UnityEngine;
using Common;
using FenteDex;
using T3StringManager;

class WeekendPanel : TempPanelBase
{
    private ExUIListViewTest mWeekendActivityList = null;

    /// <summary>
    /// The unsubscribe pairs with the subscription in Awake, which happens only when the list was
    /// found.
    /// </summary>
    public override void OnRemove()
    {
        // 组队相应搞成监听的形式 
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEApplyTeamPvEOK, OnApplyTeamPvEOK);

        if (mWeekendActivityList != null)
        {
            // Clears the list's items before the reference is dropped.
            mWeekendActivityList.Clear();
        }
        mWeekendActivityList = null;
    }

    public override void OnClose()
    {

    }

    public override void OnShow(object showParam = null)
    {
        // ActivityManager fills the list through the ref parameter each time the panel is shown.
        Singleton<ActivityManager>.GetInstance().ShowActivityByShowType(EShowOnTabType.en_Special, ref mWeekendActivityList);
    }

    private void Awake()
    {
        mWeekendActivityList = ObjectCommon.GetChildExUIListViewTest(gameObject, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        // Without the list there is nothing to update, so the event is not subscribed.
        if (mWeekendActivityList == null)
            return;
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEApplyTeamPvEOK, OnApplyTeamPvEOK);
    }

    private void OnApplyTeamPvEOK(ClientEvent eve)
    {
        if (null == eve || eve.GetParametersCout() < 1)
        {
            return;
        }

        //  Param1-Activity-Sheet-Id,Param2-Is-Active
        uint nActivitySheetId = 0;
        // Defaults to true when the event carries only the sheet id; a second parameter overrides
        // it.
        bool bIsActive = true;
        eve.GetParameterUInt32(ref nActivitySheetId, 0);
        if (eve.GetParametersCout() >= 2)
        {
            eve.GetParameterBool(ref bIsActive, 1);
        }

        var activityItem = CreateIfNotExists(nActivitySheetId);

        if (activityItem != null)
        {
            activityItem.SetAcitivityState(bIsActive);
        }
    }

    /// <summary>
    /// 创建队列列表 组队
    /// </summary>
    private UIActivityItem CreateIfNotExists(uint sheetId)
    {
        if (mWeekendActivityList == null)
        {
            return null;
        }
        // 寻找目标队，如果目标队已存在则不创建
        for (byte i = 0; i < mWeekendActivityList.GetCount(); ++i)
        {
            // Only items holding team PvE data are compared, and any other item is skipped even if
            // its sheet id would match.
            UIActivityItem item = mWeekendActivityList.GetElmBySlot(i) as UIActivityItem;
            if (null == item || null == item.GetDbTeamPve())
            {
                continue;
            }
            if (item.GetSheetId() == sheetId)
            {
                return item;
            }
        }

        // When nothing matches, a new item is appended and filled from the team PvE manager's
        // entry for this sheet id. Later events for the same id then find and reuse that item.
        UIActivityItem newItem = mWeekendActivityList.AddElmToList<UIActivityItem>();
        if (newItem != null)
        {
            newItem.setInfoByTeamPve(Singleton<TeamPvEManager>.GetInstance().GetActivityBySheetId(sheetId));
        }
        return newItem;
    }

    public UIActivityItem getActivityItem(int activityId)
    {
        // An id of 0 returns null without scanning the list.
        if (mWeekendActivityList == null || activityId==0) return null;

        // 寻找目标队，如果目标队已存在则返回
        for (byte i = 0; i < mWeekendActivityList.GetCount(); ++i)
        {
            UIActivityItem item = mWeekendActivityList.GetElmBySlot(i) as UIActivityItem;
            // This lookup matches items on their activity data rather than their team PvE data.
            if (null == item || null == item.GetDbActivity())
            {
                continue;
            }
            if (item.getActivityId() == activityId)
            {
                return item;
            }
        }

        return null;
    }
}
