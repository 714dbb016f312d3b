/*
 * Shows group activities in a list view that ActivityManager fills on each show, then keeps
 * individual rows in step with events while the panel is open. The three event handlers are
 * registered in OnShow and removed in OnClose, which OnRemove also calls. Each handler finds a row
 * by sheet id through CreateIfNotExists, which appends a row when none matches. Activity changes
 * refill a row from its activity record, while team PvE applications and CangQiong joins only
 * switch a row's state flag.
 */
using System;
using UnityEngine;
using FenteDex;
using Common;
using ProtoTable;

class UIGroupActivity : TempPanelBase
{
    ExUIListViewTest mListView;

    void Awake()
    {
        mListView = ObjectCommon.GetChildExUIListViewTest(gameObject, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
    }

    public override void OnShow(object showParam = null)
    {
        // The list view is passed by ref, so the manager may replace mListView as well as fill it.
        Singleton<ActivityManager>.GetInstance().ShowActivityByShowType(EShowOnTabType.en_GroupActivity, ref mListView);

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEActivityChanged, OnActivityChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEJOINCANGQIONGOK, OnJoinCangQiongOK);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEApplyTeamPvEOK, OnApplyTeamPvEOK);
    }

    public override void OnClose()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEActivityChanged, OnActivityChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEJOINCANGQIONGOK, OnJoinCangQiongOK);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEApplyTeamPvEOK, OnApplyTeamPvEOK);
    }

    public override void OnRemove()
    {
        // Calling OnClose first unregisters the handlers in case the panel is removed while still
        // shown.
        OnClose();
        mListView = null;
    }

    void OnApplyTeamPvEOK(ClientEvent eve)
    {
        // Parameter 0 is the activity id; parameter 1, when present, is the state flag, which
        // otherwise defaults to true.
        if (eve == null || eve.GetParametersCout() < 1)
            return;

        UInt32 activityId = 0;
        bool bIsGroup = true;
        eve.GetParameterUInt32(ref activityId, 0);
        if (eve.GetParametersCout() >= 2)
            eve.GetParameterBool(ref bIsGroup, 1);

        UIActivityItem item = CreateIfNotExists(activityId);
        if (item != null)
            item.SetAcitivityState(bIsGroup);
    }

    void OnActivityChanged(ClientEvent eve)
    {
        uint sheetId = 0;
        eve.GetParameterUInt32(ref sheetId, 0);

        DbActivity dbActivity = Singleton<ActivityManager>.GetInstance().GetActivityBySheetId(sheetId);
        // Only Multi-type activities belong in this list; other types and unknown sheet ids are
        // ignored.
        if (dbActivity == null || dbActivity.GetActType() != Common.EActivityType.Multi)
            return;

        UIActivityItem newItem = CreateIfNotExists(sheetId);
        if (newItem == null)
            return;

        newItem.setInfoByDbActivity(dbActivity);
    }

    /// <summary>
    /// Returns the row whose sheet id matches. If none matches, a new row is appended and filled from
    /// the activity table or the team PvEs when the id is known, so an unknown id always adds a row.
    /// Returns null only when there is no list view.
    /// </summary>
    UIActivityItem CreateIfNotExists(UInt32 sheetId)
    {
        if (mListView == null)
            return null;

        UIActivityItem uiItem = null;
        for (byte i = 0; i < mListView.GetCount(); i++)
        {
            uiItem = mListView.GetElmBySlot(i) as UIActivityItem;
            // Rows with no activity or team PvE data are skipped. They can never match, even if they
            // are blank rows that were appended earlier.
            if (uiItem == null || (uiItem.GetDbActivity() == null && uiItem.GetDbTeamPve() == null))
                continue;

            if (uiItem.GetSheetId() == sheetId)
                return uiItem;
        }

        uiItem = mListView.AddElmToList<UIActivityItem>();
        DbActivity dbActivity = Singleton<ActivityManager>.GetInstance().GetActivityBySheetId(sheetId);
        if (uiItem != null && dbActivity != null)
            uiItem.setInfoByDbActivity(dbActivity);
        else if (uiItem != null)
            uiItem.setInfoByTeamPve(Singleton<TeamPvEManager>.GetInstance().GetActivityBySheetId(sheetId));
        return uiItem;
    }

    public GameObject getDefaultObj()
    {
        // Always returns null.
        return null;
    }

    void OnJoinCangQiongOK(ClientEvent eve)
    {
        uint activityId = 0;
        eve.GetParameterUInt32(ref activityId, 0);
        UIActivityItem item = CreateIfNotExists(activityId);
        if (item == null)
            return;

        Common.TCangQiongState state = Singleton<CangQiongPKManager>.GetInstance().GetTCangQiongState();
        if (item != null)
        {
            // The state flag is true only while the CangQiong state is ECQS_NONE, and false for
            // every other state.
            if (state == Common.TCangQiongState.ECQS_NONE)
            {
                item.SetAcitivityState(true);
            }
            else
            {
                item.SetAcitivityState(false);
            }
        }
    }

    /// <summary>
    /// Unlike CreateIfNotExists, this matches on getActivityId rather than the sheet id, looks only
    /// at rows with an activity record, never creates a row, and treats id 0 as no match.
    /// </summary>
    public UIActivityItem getActivityItem(int activityId)
    {
        if (mListView == null || activityId == 0)
            return null;

        UIActivityItem uiItem = null;
        for (byte i = 0; i < mListView.GetCount(); i++)
        {
            uiItem = mListView.GetElmBySlot(i) as UIActivityItem;
            if (uiItem == null || uiItem.GetDbActivity() == null)
                continue;

            if (uiItem.getActivityId() == activityId)
                return uiItem;
        }
        return null;
    }
}
