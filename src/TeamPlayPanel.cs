/*
 * Lists team-play activities and keeps their rows up to date with activity, team PvE and CangQiong
 * join events. OnShow has ActivityManager fill the list view for the team-play tab and subscribes
 * three handlers, which OnClose removes and OnRemove also calls. Each handler reads a sheet ID
 * from its event, finds or appends a row through CreateIfNotExists, and updates that row's info or
 * active state.
 */
using UnityEngine;
using FenteDex;
using Common;
class TeamPlayPanel : TempPanelBase
{
    /// <summary>
    /// Row container; it is null before Awake and after OnRemove, and then the lookups return null.
    /// </summary>
    ExUIListViewTest mListView;
    void Awake()
    {
        mListView = ObjectCommon.GetChildExUIListViewTest(gameObject, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
    }

    public override void OnShow(object showParam = null)
    {
        // The list view is passed by ref, so ActivityManager may replace the reference this panel
        // holds.
        Singleton<ActivityManager>.GetInstance().ShowActivityByShowType(EShowOnTabType.en_TeamPlay, ref mListView);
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
        // Unsubscribes before dropping the list, so the handlers stop running once the list is
        // gone.
        OnClose();
        mListView = null;
    }

    void OnApplyTeamPvEOK(ClientEvent eve)
    {
        // Needs at least the sheet ID; the optional second parameter is the active flag, which
        // defaults to true when it is absent.
        if (eve == null || eve.GetParametersCout() < 1)
        {
            return;
        }
        uint sheetId = 0;
        bool bActive = true;
        eve.GetParameterUInt32(ref sheetId, 0);
        if (eve.GetParametersCout() >= 2)
        {
            eve.GetParameterBool(ref bActive, 1);
        }
        UIActivityItem temple = CreateIfNotExists(sheetId);
        if (temple != null)
        {
            temple.SetAcitivityState(bActive);
        }
    }

    void OnActivityChanged(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }

        uint sheet = 0;
        eve.GetParameterUInt32(ref sheet, 0);
        DbActivity activity = Singleton<ActivityManager>.GetInstance().GetActivityBySheetId(sheet);
        // Only Multi-type activities are handled here; other types and unknown sheet IDs are
        // ignored.
        if (activity == null || activity.GetActType() != EActivityType.Multi)
        {
            return;
        }
        UIActivityItem item = CreateIfNotExists(sheet);
        if (item == null)
        {
            return;
        }
        item.setInfoByDbActivity(activity);
    }

    /// <summary>
    /// Finds the row for a sheet ID, or appends a new row filled from its activity or team PvE; rows
    /// without either are never matched.
    /// </summary>
    private UIActivityItem CreateIfNotExists(uint sheetId)
    {
        if (mListView == null)
        {
            return null;
        }

        for (byte i = 0; i < mListView.GetCount(); ++i)
        {
            UIActivityItem tmpItem = mListView.GetElmBySlot(i) as UIActivityItem;
            if (tmpItem == null || (tmpItem.GetDbActivity() == null && tmpItem.GetDbTeamPve() == null))
            {
                continue;
            }

            if (tmpItem.GetSheetId() == sheetId)
            {
                return tmpItem;
            }
        }

        // When no row matches, a row is appended even if neither source knows the sheet ID; the
        // team PvE branch receives whatever the manager returns for that ID.
        UIActivityItem newItem = mListView.AddElmToList<UIActivityItem>();
        DbActivity newActivity = Singleton<ActivityManager>.GetInstance().GetActivityBySheetId(sheetId);
        if (newItem != null && newActivity != null)
        {
            newItem.setInfoByDbActivity(newActivity);
        }
        else if (newItem != null)
        {
            newItem.setInfoByTeamPve(Singleton<TeamPvEManager>.GetInstance().GetActivityBySheetId(sheetId));
        }

        return newItem;
    }

    public GameObject getDefaultObj()
    {
        // Returns null in every case.
        return null;
    }

    private void OnJoinCangQiongOK(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }
        uint sheetId = 0;
        eve.GetParameterUInt32(ref sheetId, 0);
        UIActivityItem item = CreateIfNotExists(sheetId);
        if (item == null)
        {
            return;
        }
        // The waiting state marks the row active; every other state marks it inactive.
        TCangQiongState state = FenteDex.Singleton<CangQiongPKManager>.GetInstance().GetTCangQiongState();
        if (item != null)
        {
            if (state == TCangQiongState.TCQS_WAITING)
            {
                
                    item.SetAcitivityState(true);
            }
            else
            {
                item.SetAcitivityState(false);
            }
        }
    }

    public UIActivityItem getActivityItem(int activityId)
    {
        // An ID of 0 counts as no ID; only rows backed by an activity are compared, so team PvE
        // rows never match.
        if (mListView == null || activityId == 0)
            return null;

        for (byte i = 0; i < mListView.GetCount(); ++i)
        {
            UIActivityItem tmpItem = mListView.GetElmBySlot(i) as UIActivityItem;

            if (tmpItem == null || tmpItem.GetDbActivity() == null)
            {
                continue;
            }   
            int tmpTableId = tmpItem.getActivityId();
            if (tmpTableId == activityId)
            {
                return tmpItem;
            }
        }

        return null;
    }
}
