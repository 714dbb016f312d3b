/*
 * Panel for the double experience tab. On show it asks ActivityManager to fill its list with
 * database activities, team PvE entries and sheet-only activities for en_DuobeiExp. While the list
 * exists it listens for GEApplyTeamPvEOK and updates, or appends, the row for the team PvE named
 * by the event. Awake registers that handler only when the list is found, and OnRemove unregisters
 * it and clears the list.
 */
using Common;
using T3MsgHandle;
using T3Sheets;
using UnityEngine;
using FenteDex;

internal class DuobeiExpPanel : TempPanelBase
{
    private ExUIListViewTest mWeekendActivityList;

    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEApplyTeamPvEOK, this.OnApplyTeamPvEOK);
        if (this.mWeekendActivityList != null)
        {
            this.mWeekendActivityList.Clear();
        }
        this.mWeekendActivityList = null;
    }

    public override void OnClose()
    {
    }
    public override void OnShow(object showParam = null)
    {
        // Each show rebuilds the list from scratch, since the first fill step clears it.
        Singleton<ActivityManager>.GetInstance().ShowActivityByShowType(EShowOnTabType.en_DuobeiExp, ref mWeekendActivityList);
    }

    private void Awake()
    {
        this.mWeekendActivityList = ObjectCommon.GetChildExUIListViewTest(base.gameObject, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        if (this.mWeekendActivityList == null)
        {
            return;
        }
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEApplyTeamPvEOK, this.OnApplyTeamPvEOK);
    }

    private void OnApplyTeamPvEOK(ClientEvent eve)
    {
        // Parameter 0 is the team PvE sheet id. Parameter 1, when present, is the state flag,
        // which otherwise defaults to true.
        if (eve == null || eve.GetParametersCout() < 1)
        {
            return;
        }
        uint sheetId = 0u;
        bool flag = true;
        eve.GetParameterUInt32(ref sheetId, 0);
        if (eve.GetParametersCout() >= 2)
        {
            eve.GetParameterBool(ref flag, 1);
        }
        UIActivityItem uIActivityItem = this.CreateIfNotExists(sheetId);
        if (uIActivityItem != null)
        {
            uIActivityItem.SetAcitivityState(flag);
        }
    }

    private UIActivityItem CreateIfNotExists(uint sheetId)
    {
        if (this.mWeekendActivityList == null)
        {
            return null;
        }
        for (byte b = 0; b < this.mWeekendActivityList.GetCount(); b = (byte)(b + 1))
        {
            UIActivityItem uIActivityItem = this.mWeekendActivityList.GetElmBySlot((int)b) as UIActivityItem;
            // Only rows that hold a team PvE are matched, so a database activity row with the same
            // sheet id is not reused.
            if (uIActivityItem == null || uIActivityItem.GetDbTeamPve() == null)
            {
                continue;
            }
            if (uIActivityItem.GetSheetId() == sheetId)
            {
                return uIActivityItem;
            }
        }
        // With no matching item, an element is appended and given the team PvE of that sheet id.
        UIActivityItem result = this.mWeekendActivityList.AddElmToList<UIActivityItem>();
        if (result != null)
        {
            result.setInfoByTeamPve(Singleton<TeamPvEManager>.GetInstance().GetActivityBySheetId(sheetId));
        }
        return result;
    }

    /// <summary>
    /// Looks up a row by activity id among the rows built from database activities; an id of 0
    /// always gives null.
    /// </summary>
    public UIActivityItem getActivityItem(int activityId)
    {
        if (this.mWeekendActivityList == null || activityId == 0)
        {
            return null;
        }
        {
            for (byte b = 0; b < this.mWeekendActivityList.GetCount(); b = (byte)(b + 1))
            {
                UIActivityItem uIActivityItem = this.mWeekendActivityList.GetElmBySlot((int)b) as UIActivityItem;
                if (uIActivityItem != null && uIActivityItem.GetDbActivity() != null)
                {
                    if (uIActivityItem.getActivityId() == activityId)
                    {
                        return uIActivityItem;
                    }
                }
            }
        }
        return null;
    }
}
