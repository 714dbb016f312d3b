/*
 * Lists world boss activities and keeps their rows current while the panel is shown. OnShow fills
 * the list through ActivityManager and subscribes three client events. OnClose unsubscribes them,
 * and OnRemove calls OnClose before dropping the list. Each handler reads a sheet id from the
 * event's first parameter, gets or appends that row through CreateIfNotExists, and then updates
 * either the row's info or its active state.
 */
using UnityEngine;
using Common;
using FenteDex;
 
class WorldBossPanel : TempPanelBase
{
	ExUIListViewTest mListView = null;

    public WorldBossPanel()
	{
    }

	void Awake()
	{
		mListView = ObjectCommon.GetChildExUIListViewTest(gameObject, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
	}

	public override void OnShow(object showParam = null)
	{
		// The list view is passed by ref, so ActivityManager may replace the reference held in
		// mListView.
		ActivityManager.GetInstance().ShowActivityByShowType(Common.EShowOnTabType.en_WorldBoss, ref mListView);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEActivityChanged, OnActivityChanged);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEJOINCANGQIONGOK, OnJoinCangQiongOK);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEApplyTeamPvEOK, OnApplyTeamPvEOK);	
	}

	public override void OnClose()
	{   
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEActivityChanged, OnActivityChanged);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEJOINCANGQIONGOK, OnJoinCangQiongOK);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEApplyTeamPvEOK, OnApplyTeamPvEOK);	
	}

    public override void OnRemove()
    {
        // Calling OnClose here removes the event handlers even when the panel is removed without
        // being closed first.
        OnClose();

		mListView = null;
    }

    void OnApplyTeamPvEOK(ClientEvent eve)
    {
        // The sheet id is required; the state parameter is optional and stays true when absent.
        if (eve == null || eve.GetParametersCout() < 1)
        {
            return;
        }
        uint sheetId = 0;
        eve.GetParameterUInt32(ref sheetId, 0);

        bool state = true;
        if (eve.GetParametersCout() >= 2)
        {
            eve.GetParameterBool(ref state, 1);
        }

        UIActivityItem item = CreateIfNotExists(sheetId);

        if (item != null)
        {
            item.SetAcitivityState(state);
        }
    }

    void OnActivityChanged(ClientEvent eve)
    {
        uint sheetId = 0;
        eve.GetParameterUInt32(ref sheetId, 0);

        DbActivity activity = ActivityManager.GetInstance().GetActivityBySheetId(sheetId);

        // Only Multi type activities get a row here; changes to any other activity are ignored.
        if (activity == null || activity.GetActType() != EActivityType.Multi)
        {
            return;
        }

        UIActivityItem item = CreateIfNotExists(sheetId);
        if (item == null)
        {
            return;
        }
        item.setInfoByDbActivity(activity);
    }

    /// <summary>
    /// Returns the row for sheetId or appends a new one filled from its activity or team PvE, so a
    /// sheet id never gets two rows from these handlers. Returns null only when the list is gone.
    /// </summary>
    UIActivityItem CreateIfNotExists(uint sheetId)
    {
        if (mListView == null)
        {
            return null;
        }

        for (byte i = 0; i < mListView.GetCount(); ++i)
        {
            UIActivityItem item = mListView.GetElmBySlot(i) as UIActivityItem;
            // Rows with no bound activity or team PvE are skipped, so a newly appended row that has
            // not been filled is never matched.
            if (item == null || (item.GetDbActivity() == null && item.GetDbTeamPve() == null))
            {
                continue;
            }

            if (item.GetSheetId() == sheetId)
            {
                return item;
            }
        }

        UIActivityItem newItem = mListView.AddElmToList<UIActivityItem>();
        DbActivity activity = ActivityManager.GetInstance().GetActivityBySheetId(sheetId);
        if (newItem != null && activity != null)
        {
            newItem.setInfoByDbActivity(activity);
        }
        else if (newItem != null)
        {
            newItem.setInfoByTeamPve(TeamPvEManager.GetInstance().GetActivityBySheetId(sheetId));
        }

        return newItem;
    }

	/// <summary>
	/// Always returns null, so callers get no default object from this panel.
	/// </summary>
	public GameObject getDefaultObj()
	{
        return null;
	}

	void OnJoinCangQiongOK(ClientEvent eve)
	{
        uint sheetId = 0;
        eve.GetParameterUInt32(ref sheetId, 0);

        UIActivityItem item = CreateIfNotExists(sheetId);
        if (item == null)
        {
            return;
        }
		TCangQiongState state = CangQiongPKManager.GetInstance().GetTCangQiongState();
		if( null != item )
		{
			// The row is marked active only when CangQiongPKManager reports TCANGQIONG_CAN_JOIN;
			// every other state marks it inactive.
			if( TCangQiongState.TCANGQIONG_CAN_JOIN == state )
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
	/// Returns null for id 0 or when no row matches; rows without a bound activity are skipped.
	/// </summary>
	public UIActivityItem getActivityItem(int activityId)
	{
		if (mListView == null || activityId == 0)
		{
			return null;
		}
        
		for(byte i=0; i<mListView.GetCount(); ++i)
		{
			UIActivityItem item = mListView.GetElmBySlot(i) as UIActivityItem;
            
            if (item == null ||
                item.GetDbActivity() == null)
            {
                continue;
            }
            
			if(item.getActivityId() == activityId)
			{
				return item;
			}
		}

		return null;
	}
}
