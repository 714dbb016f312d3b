/*
 * Loads the player's activity records from the server database branch into mActivities and fills
 * activity list views for each display tab. ShowActivityByShowType first sorts mActivities once
 * and then routes by tab. Most tabs clear the list, add the database activities whose sheet
 * matches the tab, then append team PvE entries and, for some tabs, entries built only from
 * activity sheets. The field area tab is filled from sheets alone. Init registers OnActivityStart
 * for activity start events; it shows a confirm window whose confirm action sends a join request.
 * Both comparers order by sheet sort weight, lowest first.
 */
using System;
using System.Collections.Generic;
using T3Sheets;
using ZenraLix;
using UnityEngine;
using Common;
using T3MsgHandle;
using T3StringManager;
using FenteDex;
using EShowTabType = Common.EShowOnTabType;

namespace FenteDex
{
internal class ActivityManager : Singleton<ActivityManager>
{
    //活动列表
    public List<DbActivity> mActivities = new List<DbActivity>();
    /// <summary>
    /// Clear sets this to true and MultiActivitySort consumes it, so mActivities is sorted at most
    /// once between Clear calls rather than on every tab display.
    /// </summary>
    private bool sortFang = true;
    /// <summary>
    /// Holds the list passed to SetShowArgs, and GetShowArgs hands back that same list object.
    /// </summary>
    private List<string> showArgs = new List<string>();

    public ActivityManager()
    {

    }

    public void Init()
    {
        // Clear runs first so that it removes any earlier OnActivityStart registration and resets
        // the sort flag before Load and the new registration.
        Clear();
        Load();
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEActivityStart, OnActivityStart);
    }


    public void Clear()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEActivityStart, OnActivityStart);
        mActivities.Clear();
        sortFang = true;
    }


    private void Load()
    {
        mActivities.Clear();
        // When the Activity branch is absent, Load returns with mActivities left empty.
        int db = RSingleton<DBRoot>.GetInstance().GetServerDBBranch("Activity");
        if (!DBRoot.CheckBranchNode(db))
            return;
        // Children are read under the keys "0", "1" and so on, and the loop stops at the first
        // missing key. Records after a gap are never loaded, and at most Activity__COUNT records
        // are built.
        for (int i = 0; i < DBNodeCount.Activity__COUNT; ++i)
        {
            int actDb = RSingleton<DBRoot>.GetInstance().GetBranch(db, i.ToString());
            if (!DBRoot.CheckBranchNode(actDb))
                break;
            DbActivity dbActivity = new DbActivity();
            // Build binds the record to its branch leaves and subscribes to its changes, so values
            // read later come from the live database.
            dbActivity.Build(actDb);
            mActivities.Add(dbActivity);
        }
    }

    public void SetShowArgs(List<string> args)
    {
        showArgs = args;
    }

    public List<string> GetShowArgs()
    {
        return showArgs;
    }

    public void ShowActivityByShowType(EShowOnTabType type, ref ExUIListViewTest mActivityList)
    {
        // The sort of mActivities only happens on the first display after Clear; every later call
        // skips it.
        MultiActivitySort();
        switch (type)
        {
            case EShowOnTabType.en_WorldBoss:
                ShowWorldBossActivity(ref mActivityList);
                break;
            case EShowOnTabType.en_FieldArea:
                ShowFieldAreaActivity(ref mActivityList);
                break;
            case EShowOnTabType.en_TeamPlay:
                ShowTeamPlayActivity(ref mActivityList);
                break;
            case EShowOnTabType.en_Special:
                ShowSpecialActivity(ref mActivityList);
                break;
            case EShowOnTabType.en_DuobeiExp:
                ShowDuobeiExpActivity(ref mActivityList);
                break;
            // Other tabs, en_GroupActivity among them, get database activities only, with no team
            // PvE or sheet-only entries.
            default:
                {
                    ShowNewActivityByType(type, ref mActivityList);
                }
                break;
        }
    }

    private void ShowSpecialActivity(ref ExUIListViewTest activityList)
    {
        // The order matters. ShowNewActivityByType clears the list, so the team PvE and sheet-only
        // entries must be appended after it.
        ShowNewActivityByType(EShowOnTabType.en_Special, ref activityList);
        ShowNewTeamPve(EShowOnTabType.en_Special, ref activityList);

        // PvE sheets are skipped inside ShowSheetNewAcitivyByType, so team PvE rows come only from
        // the call above.
        ShowSheetNewAcitivyByType(EShowOnTabType.en_Special,ref activityList);
    }

    private void ShowDuobeiExpActivity(ref ExUIListViewTest activityList)
    {
        //经验翻倍
        ShowNewActivityByType(EShowOnTabType.en_DuobeiExp, ref activityList);
        ShowNewTeamPve(EShowOnTabType.en_DuobeiExp, ref activityList);

        ShowSheetNewAcitivyByType(EShowOnTabType.en_DuobeiExp, ref activityList);
    }

    /// <summary>
    /// Same pattern as the other mixed tabs, for en_GroupActivity: database activities first, then
    /// team PvE entries appended.
    /// </summary>
    private void ShowGroupActivity(ref ExUIListViewTest mList)
    {
        ShowNewActivityByType(EShowOnTabType.en_GroupActivity, ref mList);
        ShowNewTeamPve(EShowOnTabType.en_GroupActivity, ref mList);
    }


    private void ShowWorldBossActivity(ref ExUIListViewTest mList)
    {
        ShowNewActivityByType(EShowOnTabType.en_WorldBoss, ref mList);
        ShowNewTeamPve(EShowOnTabType.en_WorldBoss, ref mList);
    }

    //大地图活动 只读sheet
    private void ShowFieldAreaActivity(ref ExUIListViewTest mActivityList)
    {
        // This list is cleared here itself because no ShowNewActivityByType call precedes it for
        // the field area.
        if (mActivityList == null)
        {
            return;
        }

        mActivityList.Clear();
        List<EntitySheet> sheets = Singleton<SheetManager>.GetInstance().GetAllSheets(SheetType.ACTIVITY);
        if (null == sheets)
        {
            return;
        }

        // Sheets are ordered by ascending sort weight through SheetCompare before filtering, so
        // rows appear in that order.
        sheets.Sort(SheetCompare);
        for (int i = 0; i < sheets.Count; i++)
        {
            if (sheets[i] == null)
            {
                continue;
            }

            ActivitySheet activitySheet = sheets[i] as ActivitySheet;
            if (null == activitySheet)
            {
                continue;
            }

            // Only sheets whose show tab value is 1 are listed; no EShowOnTabType value is
            // consulted here.
            if (activitySheet.GetShowTab() != 1u)
            {
                continue;
            }

            UIActivityItem item = mActivityList.AddElmToList<UIActivityItem>();
            if (null == item)
            {
                continue;
            }

            item.setInfoBySheetId(activitySheet);
        }
    }

    private void ShowTeamPlayActivity(ref ExUIListViewTest activityList)
    {
        ShowNewActivityByType(EShowOnTabType.en_TeamPlay, ref activityList);
        ShowNewTeamPve(EShowOnTabType.en_TeamPlay, ref activityList);
    }

    //只使用sheet数据的活动 无服务器数据
    public void ShowSheetNewAcitivyByType(EShowOnTabType type, ref ExUIListViewTest mList)
    {
        // This method does not clear the list, so its rows are appended after whatever the caller
        // already added.
        if (mList == null)
        {
            return;
        }

        List<EntitySheet> sheets = Singleton<SheetManager>.GetInstance().GetAllSheets(SheetType.ACTIVITY);
        if (null == sheets)
        {
            return;
        }

        sheets.Sort(SheetCompare);

        for (int i = 0; i < sheets.Count; i++)
        {
            if (sheets[i] == null)
            {
                continue;
            }

            ActivitySheet activitySheet = sheets[i] as ActivitySheet;
            if (null == activitySheet)
            {
                continue;
            }

            // Sheets are matched by comparing their show tab with the numeric value of the
            // requested tab.
            if (activitySheet.GetShowTab() != (uint)type)
            {
                continue;
            }

            //过滤掉组队副本的副本活动
            if (activitySheet.GetActivityType() == EActivityType.PVE)
            {
                continue;
            }

            UIActivityItem item = mList.AddElmToList<UIActivityItem>();
            if (null == item)
            {
                continue;
            }

            item.setInfoBySheetId(activitySheet);
        }
    }

    /// <summary>
    /// DbActivity对应的界面
    /// </summary>
    /// <param name="mActivityList"></param>
    /// <param name="type"></param>
    public void ShowNewActivityByType(EShowOnTabType type, ref ExUIListViewTest mActivityList)
    {
        if (mActivityList == null)
            return;
        // Clearing happens here, which is why the callers that mix sources call this method first.
        mActivityList.Clear();
        List<DbActivity> activities = GetNewActivityListByShowTab(type);
        if (null == activities)
        {
            return;
        }
        // The filtered list is a new list, so this sort orders only the rows for this tab and
        // leaves mActivities as it was.
        activities.Sort(Compare);
        for (int i = 0; i < activities.Count; i++)
        {
            UIActivityItem item = mActivityList.AddElmToList<UIActivityItem>();
            if (item == null || activities[i] == null)
            {
                continue;
            }
            item.setInfoByDbActivity(activities[i]);
        }
    }

    //ShowTab数据在sheet中
    private List<DbActivity> GetNewActivityListByShowTab(EShowOnTabType type)
    {
        // The tab comes from the activity sheet, not from the database record, so a record whose
        // sheet id has no sheet is left out.
        List<DbActivity> list = new List<DbActivity>();
        for (int i = 0; i < DBNodeCount.Activity__COUNT && i < Singleton<ActivityManager>.GetInstance().mActivities.Count; ++i)
        {
            DbActivity activityData = Singleton<ActivityManager>.GetInstance().mActivities[i];
            if (null == activityData)
                continue;
            ActivitySheet sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(activityData.GetSheetId());
            if (null == sheet)
            {
                continue;
            }
            if ((uint)type == sheet.GetShowTab())
            {
                list.Add(activityData);
            }
        }
        return list;
    }

    /// <summary>
    /// 队伍副本
    /// </summary>
    /// <param name="mActivityList"></param>
    private void ShowNewTeamPve(EShowOnTabType type, ref ExUIListViewTest mActivityList)
    {
        // The list is not cleared here. Team PvE rows are appended after the rows already present,
        // in TeamPvEManager order and without sorting.
        if (mActivityList == null)
            return;
        for (int i = 0; i < Singleton<TeamPvEManager>.GetInstance().mPves.Count; i++)
        {
            if (Singleton<TeamPvEManager>.GetInstance().mPves[i] == null)
                continue;
            ActivitySheet sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(Singleton<TeamPvEManager>.GetInstance().mPves[i].GetSheetId());
            if (sheet == null)
                continue;
            if ((uint)type != sheet.GetShowTab())
            {
                continue;
            }
            UIActivityItem item = mActivityList.AddElmToList<UIActivityItem>();
            if (item == null)
            {
                continue;
            }
            item.setInfoByTeamPve(Singleton<TeamPvEManager>.GetInstance().mPves[i]);
        }
    }

    /// <summary>
    /// Same filter as GetNewActivityListByShowTab, but the loop is bounded only by Activity__COUNT
    /// and not by the size of mActivities.
    /// </summary>
    private List<DbActivity> GetActivityListByShowTab(EShowTabType type)
    {
        List<DbActivity> list = new List<DbActivity>();
        for (int i = 0; i < DBNodeCount.Activity__COUNT; ++i)
        {
            DbActivity activityData = Singleton<ActivityManager>.GetInstance().mActivities[i];
            if (null == activityData)
                continue;
            ActivitySheet sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(activityData.GetSheetId());
            if (null == sheet)
            {
                continue;
            }
            if ((uint)type == sheet.GetShowTab())
            {
                list.Add(activityData);
            }
        }
        return list;
    }

    /// <summary>
    /// Selects by activity type rather than by show tab. Records without a sheet report Unknown
    /// through GetActType and so are not picked.
    /// </summary>
    public List<DbActivity> GetGroupActivity()
    {
        List<DbActivity> list = new List<DbActivity>();
        for (int i = 0; i < DBNodeCount.Activity__COUNT && i < Singleton<ActivityManager>.GetInstance().mActivities.Count; ++i)
        {
            DbActivity activityData = Singleton<ActivityManager>.GetInstance().mActivities[i];
            if (null == activityData)
                continue;
            EActivityType type = activityData.GetActType();
            if (type == EActivityType.IMBattle
                || type == EActivityType.UnionBoss
                || type == EActivityType.Meet
                || type == EActivityType.ImmortalMission
                || type == EActivityType.unionBossJ
                || type == EActivityType.unionBossH)
                list.Add(activityData);
        }
        return list;
    }

    public void OnActivityStart(ClientEvent eve)
    {
        UInt32 sheetId = 0;
        // Parameter 0 carries the sheet id of the activity that started; when no sheet exists for
        // it, no window is shown.
        eve.GetParameterUInt32(ref sheetId, 0);
        ActivitySheet activitySheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(sheetId);
        if (null == activitySheet)
        {
            return;
        }
        // The activity_start static string is used as a format pattern, with the activity name as
        // its only argument.
        string content = string.Format(StringManagerParser.instance().GetStaticStringVal("activity_start"), activitySheet.GetActivityName());
        // Confirming calls OnJoinActivity; the cancel callback is null.
        Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(content, OnJoinActivity, null);

    }

    private void OnJoinActivity()
    {
        // The join request uses ActId from WorldBossManager, not the sheet id from the start
        // event.
        Singleton<ActivityManager>.GetInstance().JoinActivity(Singleton<WorldBossManager>.GetInstance().ActId);
    }

    /// <summary>
    /// Returns the first match, or null.
    /// </summary>
    public DbActivity GetActivityBySheetId(uint sheetId)
    {
        // The scan follows the current order of mActivities, which MultiActivitySort may already
        // have changed.
        for (int i = 0; i < DBNodeCount.Activity__COUNT && i < mActivities.Count; ++i)
        {
            if (mActivities[i].GetSheetId() == sheetId)
            {
                return mActivities[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 购买活动次数
    /// SendBuyActivityTimesPurpose
    /// </summary>
    /// <param name="type"></param>
    /// <param name="sheetId"></param>
    /// <param name="times"></param>
    public void BuyActivityTimes(byte type, uint sheetId, byte times = 1)
    {
        // Forwards straight to MsgActivity; times defaults to 1 when the caller omits it.
        MsgActivity.BugActivityTimes(type, sheetId, times);
    }

    /// <summary>
    /// 参加活动
    /// SendJoinActivityPurpose
    /// </summary>
    /// <param name="sheetId"></param>
    public void JoinActivity(uint sheetId)
    {
        MsgActivity.SendJoinActivity(sheetId);
    }

    /// <summary>
    /// 活动排序
    /// </summary>
    public void MultiActivitySort()
    {
        // The flag is cleared before sorting and only Clear sets it again, so the list is sorted
        // once between Clear calls.
        if (sortFang)
        {
            sortFang = false;
            mActivities.Sort(Compare);
        }
    }

    /// <summary>
    /// Orders by sheet sort weight, lower first. For example, weights 3 and 5 give -1, which keeps
    /// the weight 3 activity ahead. When either sheet is missing the pair compares equal, and
    /// List.Sort then places it without any stable ordering.
    /// </summary>
    private int Compare(DbActivity a, DbActivity b)
    {
        uint structIdxA;
        uint structIdxB;
        structIdxA = a.GetSheetId();
        ActivitySheet sheetA = Singleton<SheetManager>.GetInstance().GetActivitySheet(structIdxA);
        structIdxB = b.GetSheetId();
        ActivitySheet sheetB = Singleton<SheetManager>.GetInstance().GetActivitySheet(structIdxB);
        if (sheetA != null && sheetB != null && sheetA.GetSortWeight() > sheetB.GetSortWeight())
        {
            return 1;
        }
        else if (sheetA != null && sheetB != null && sheetA.GetSortWeight() < sheetB.GetSortWeight())
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Same ordering for sheets; an entry that is not an ActivitySheet compares equal to
    /// everything.
    /// </summary>
    private int SheetCompare(EntitySheet a, EntitySheet b)
    {
        ActivitySheet activityA = a as ActivitySheet;
        ActivitySheet activityB = b as ActivitySheet;
        if (activityA != null && activityB != null && activityA.GetSortWeight() > activityB.GetSortWeight())
        {
            return 1;
        }
        else if (activityA != null && activityB != null && activityA.GetSortWeight() < activityB.GetSortWeight())
        {
            return -1;
        }
        return 0;
    }
}
}
