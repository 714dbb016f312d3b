/*
 * Keeps the team PvE activities loaded from the server's MultiPvE branch, plus a matching flag per
 * sheet id. Init clears, loads one DbTeamPvE per child branch, and registers the quick-join
 * handler; Clear removes that handler and empties both collections. Server replies and open or end
 * impulses arrive through the On... methods, which update flags or state tips and raise
 * ClientEvents for the UI. SendQuickMatch and OnQuickJoin send requests through
 * T3MsgHandle.MsgMission.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using T3Sheets;
using ZenraLix;
using FenteDex;
using Common;

using UnityEngine;

#endregion

internal class TeamPvEManager : Singleton<TeamPvEManager>
{
    #region Public Fields

    public List<DbTeamPvE> mPves = new List<DbTeamPvE>();

    /// <summary>
    /// Keyed by activity sheet id; IsMatching reads a missing key as not matching.
    /// </summary>
    public Dictionary<uint, bool> mMatchStates = new Dictionary<uint, bool>();

    #endregion Public Fields

    #region Private Fields

    /// <summary>
    /// The first PVEActivitySort resets this, so the list is sorted once until Clear sets it again.
    /// </summary>
    bool sortFang = true;     // 是否排序
    #endregion Private Fields

    #region Constructors

    public TeamPvEManager() { }

    #endregion Constructors

    #region Public Methods

    public void Init()
    {
        Clear();
        Load();

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEQuickJoin, OnQuickJoin);
    }

    public void Clear()
    {
        // Init calls Clear before registering OnQuickJoin, so each registration is preceded by a
        // removal.
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEQuickJoin, OnQuickJoin);

        if (mPves != null)
        {
            mPves.Clear();
        }

        if (mMatchStates != null)
        {
            mMatchStates.Clear();
        }

        sortFang = true;
    }

    public void Reset()
    {
        if (mMatchStates != null)
        {
            // Raises GEApplyTeamPvEOK with false for each tracked sheet id, whatever its stored
            // value, and then empties the map.
            foreach (var item in mMatchStates)
            {
                ClientEvent clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEApplyTeamPvEOK);
                if (clientEvent != null)
                {
                    clientEvent.AddParameter(item.Key);
                    clientEvent.AddParameter(false);
                }
            }

            if (mMatchStates != null)
            {
                mMatchStates.Clear();
            }
        }
    }

    private void Load()
    {
        int root = RSingleton<DBRoot>.GetInstance().GetServerDBBranch("MultiPvE");

        if (!DBRoot.CheckBranchNode(root))
        {
            return;
        }

        // Child branches are named by index from 0 to MULTIPVE__COUNT - 1. Loading stops at the
        // first missing index, so entries after a gap are not read.
        for (int i = 0; i < DBNodeCount.MULTIPVE__COUNT; i++)
        {
            int activityID = RSingleton<DBRoot>.GetInstance().GetBranch(root, i.ToString());

            if (!DBRoot.CheckBranchNode(activityID))
            {
                break;
            }

            DbTeamPvE pve = new DbTeamPvE();
            pve.Build(activityID);
            mPves.Add(pve);
        }

        mMatchStates.Clear();
    }

    // 组队竞技活动表格排序
    public void PVEActivitySort()
    {
        if (sortFang == true)
        {
            sortFang = false;
            mPves.Sort(Compare);
        }
    }
    // 排序方式
    private int Compare(DbTeamPvE a, DbTeamPvE b)
    {
        // Sorts ascending by the activity sheet's sort weight; if either sheet is missing, the
        // pair compares as equal.
        uint aSheetId = a.GetSheetId();
        ActivitySheet aa = FenteDex.Singleton<SheetManager>.GetInstance().GetActivitySheet(aSheetId);

        uint bSheetId = b.GetSheetId();
        ActivitySheet bb = FenteDex.Singleton<SheetManager>.GetInstance().GetActivitySheet(bSheetId);

        if (aa != null && bb != null && aa.GetSortWeight() > bb.GetSortWeight())
        {
            return 1;
        }

        if (aa != null && bb != null && aa.GetSortWeight() < bb.GetSortWeight())
        {
            return -1;
        }
        return 0;
    }

    public DbTeamPvE GetActivityBySheetId(uint sheetId)
    {
        // Linear search returning the first entry with that sheet id, bounded by both the list
        // size and MULTIPVE__COUNT.
        for (int i = 0; i < DBNodeCount.MULTIPVE__COUNT && i < mPves.Count; i++)
        {
            if (mPves[i].GetSheetId() == sheetId)
            {
                return mPves[i];
            }
        }

        return null;
    }

    public void OnApplyTeamPvEOK(uint sheetId, bool matchingStatus)
    {
        SetMatching(sheetId, matchingStatus);
        // The apply-OK message is shown only when matching starts, but the event is raised for
        // both true and false.
        if (matchingStatus)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("APPLY_TEAM_PVE_OK");
        }

        ClientEvent clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEApplyTeamPvEOK);
        if (clientEvent != null)
        {
            clientEvent.AddParameter(sheetId);
            clientEvent.AddParameter(matchingStatus);
        }
    }

    /// <summary>
    /// Inserts the flag for a new sheet id or overwrites an existing one.
    /// </summary>
    public void SetMatching(uint sheetId, bool bMatch)
    {
        if (mMatchStates.ContainsKey(sheetId))
        {
            mMatchStates[sheetId] = bMatch;
        }
        else
        {
            mMatchStates.Add(sheetId, bMatch);
        }
    }

    public void CancleAllMatching()
    {
        mMatchStates.Clear();
    }

    public bool IsMatching(uint sheetId)
    {
        if (mMatchStates.ContainsKey(sheetId))
        {
            return mMatchStates[sheetId];
        }

        return false;
    }

    /// <summary>
    /// Is any pve is in matching.
    /// </summary>
    public bool IsAnyPvEMatching()
    {
        foreach (var item in mMatchStates)
        {
            if (item.Value == true)
            {
                return true;
            }
        }

        return false;
    }

    public void SendQuickMatch(uint sheetId)
    {
        T3MsgHandle.MsgMission.SendQuickTeam(sheetId);
    }

    private void OnQuickJoin(ClientEvent eve)
    {
        string strSheetId = string.Empty;
        // Parameters 0 and 1 carry the sheet id and data id as strings. An empty, non-numeric or
        // out-of-range value makes Convert throw; the error is logged and no request is sent.
        eve.GetParameterString(ref strSheetId, 0);

        string strDataId = string.Empty;
        eve.GetParameterString(ref strDataId, 1);

        try
        {
            uint sheetId = Convert.ToUInt32(strSheetId);
            int dataId = Convert.ToInt32(strDataId);

            T3MsgHandle.MsgMission.SendQuickJoin(sheetId, dataId);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    public void OnMultiPveOpen(ref BitMemStream impulse)
    {
        if (impulse == null)
        {
            return;
        }

        uint sheetId = 0;
        impulse.Serial(ref sheetId);
        // Reads one uint sheet id and turns the activity's open tip on; OnMultiPveEnd reads the
        // same id and turns it off.
        Singleton<StateTipManager>.GetInstance().ChangeState(true, StateTipType.MultiPveActivity, StateTipStatus.Open, sheetId);
    }

    public void OnMultiPveEnd(ref BitMemStream impulse)
    {
        if (impulse == null)
        {
            return;
        }

        uint sheetId = 0;
        impulse.Serial(ref sheetId);
        Singleton<StateTipManager>.GetInstance().ChangeState(false, StateTipType.MultiPveActivity, StateTipStatus.Open, sheetId);
    }

    #endregion Public Methods
}
