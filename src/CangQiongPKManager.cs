/*
 * Tracks the client's view of a ranked PvP activity from server packets: the current state and
 * sheet id, a state per sheet id, the live kill ranking, the final reward ranking and a running
 * death count. Each OnRecv/OnSet/OnDeathNumber handler reads a BitMemStream in a fixed field
 * order, replaces the matching stored data, and then raises a client event or opens a window. UI
 * code reads the stored lists and states back through the getters. Clear resets everything except
 * the two death counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using T3Sheets;
using FenteDex;
using ZenraLix;
using Common;

/// <summary>
/// One row of a ranking. The same type holds live kill-board rows and end-of-activity result rows;
/// only the result format fills mExp and mHonor.
/// </summary>
public class KillRankInfo
{
    public int mRank;
    public string mName = string.Empty;
    public int mKillNumber;
    public int mDeathNumber;

    public int mExp;
    public int mHonor;

    /// <summary>
    /// Reads or writes the kill-board row format: rank, name, kills, deaths. The order must match
    /// the server's stream exactly, because the fields carry no tags.
    /// </summary>
    public void Serial(ref BitMemStream impulse)
    {
        impulse.Serial(ref mRank);
        impulse.SerialUnicodeString(ref mName);
        impulse.Serial(ref mKillNumber);
        impulse.Serial(ref mDeathNumber);
    }

    /// <summary>
    /// Result-row format: the same four fields as Serial in the same order, followed by experience
    /// and honor.
    /// </summary>
    public void SerialResult(ref BitMemStream impulse)
    {
        impulse.Serial(ref mRank);
        impulse.SerialUnicodeString(ref mName);
        impulse.Serial(ref mKillNumber);
        impulse.Serial(ref mDeathNumber);
        impulse.Serial(ref mExp);
        impulse.Serial(ref mHonor);
    }
}

class CangQiongPKManager : Singleton<CangQiongPKManager>
{
    private TCangQiongState mState = TCangQiongState.Unknown;
    private UInt32 mSheetId = 0;
    private UInt32 mDeathNumber = 0;
    private UInt32 mLastMaxDeathNumber = 0;

    private List<KillRankInfo> mKillRanks = new List<KillRankInfo>();
    private List<KillRankInfo> mRewardRanks = new List<KillRankInfo>();

    private bool mIsGetRewrad = false;

    /// <summary>
    /// Latest state received for each activity sheet id. A later OnSetState for the same id
    /// overwrites the entry.
    /// </summary>
    private Dictionary<UInt32,TCangQiongState> ActiviyDict = new Dictionary<uint, TCangQiongState>(); 
    public CangQiongPKManager()
    {
    }

    public void Init()
    {
        Clear();
    }

    public void Clear()
    {
        mState = TCangQiongState.Unknown;
        mSheetId = 0;
        mKillRanks.Clear();
        mRewardRanks.Clear();
        ActiviyDict.Clear();
        mIsGetRewrad = false;
    }

    #region GameEvent

    /// <summary>
    /// The count is a single byte, so at most 255 rows arrive per packet. The previous reward list
    /// is discarded before reading. The dungeon is then marked finished, and every open panel is
    /// hidden before the result window is shown.
    /// </summary>
    public void OnRecvReward(ref BitMemStream impulse)
    {
        byte count = 0;
        impulse.Serial(ref count);
        mRewardRanks.Clear();
        for (byte i = 0; i < count; ++i)
        {
            KillRankInfo info = new KillRankInfo();
            info.SerialResult(ref impulse);
            mRewardRanks.Add(info);
        }

        Singleton<DungeonManager>.GetInstance().SetDungeonFinished(true);

        GameUIManager.instance.HideAllActivePanel();
        GameUIManager.instance.ShowWindow("PCC_CangQiongCalculate", true, null, null);
    }

    /// <summary>
    /// Replaces the whole kill ranking with the rows in the packet and raises GECQKillRank so open
    /// views can refresh. The ranking window is opened only if it is not already present.
    /// </summary>
    public void OnRecvKill(ref BitMemStream impulse)
    {
        byte count = 0;
        impulse.Serial(ref count);
        mKillRanks.Clear();
        for (byte i = 0; i < count; ++i)
        {
            KillRankInfo info = new KillRankInfo();
            info.Serial(ref impulse);
            mKillRanks.Add(info);
        }

        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GECQKillRank);

        if (!GameUIManager.instance.GetWindow("PLZ_LuanWuZhan"))
        {
            GameUIManager.instance.ShowWindow("PLZ_LuanWuZhan", true, null, null);
        }
    }

    /// <summary>
    /// Packet layout is one state byte followed by a 32-bit sheet id. The byte is cast directly to
    /// TCangQiongState. The sheet id is passed as the parameter of GEJOINCANGQIONGOK.
    /// </summary>
    public void OnSetState(ref BitMemStream impulse)
    {
        byte state = 0;
        UInt32 sheetId = 0;
        impulse.Serial(ref state);
        impulse.Serial(ref sheetId);
        mState = (TCangQiongState)state;
        mSheetId = sheetId;
        ActiviyDict[mSheetId] = mState;
        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEJOINCANGQIONGOK);
        if(eve != null)
        {
            eve.AddParameter(mSheetId);
        }
    }

    public void OnDeathNumber(ref BitMemStream impulse)
    {
        UInt32 deathNumber = 0;
        impulse.Serial(ref deathNumber);

        if (mDeathNumber != deathNumber)
        {
            mDeathNumber = deathNumber;
            
            // Only a new maximum reaches the UI. Starting from 0, a sequence 3, 5, 4, 6 notifies
            // on 3, 5 and 6. The value 4 is still stored in mDeathNumber but returns here. A first
            // value of 0 is ignored entirely because it equals the initial mDeathNumber.
            if (mDeathNumber <= mLastMaxDeathNumber)
            {
                return;
            }

            mLastMaxDeathNumber = mDeathNumber;            

            //正在显示中
            if (GameUIManager.instance.GetWindow("PLZ_LuanWuZhan"))
            {
                ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.CELuanWuZhanChanged);
                if (eve != null)
                {
                    eve.AddParameter(mDeathNumber);
                }
            }
            else
            {
                GameUIManager.instance.ShowWindow("PLZ_LuanWuZhan", true, null, null);
            }
        }
    }

    #endregion

    /// <summary>
    /// Returns the live list itself, not a copy. Its contents are replaced in place by the next
    /// OnRecvKill.
    /// </summary>
    public List<KillRankInfo> GetKillRanks()
    {
        return mKillRanks;
    }

    public List<KillRankInfo> GetRewardRanks()
    {
        return mRewardRanks;
    }

    public TCangQiongState GetActivityState(UInt32 sheetId)
    {
        if (ActiviyDict.ContainsKey(sheetId))
        {
            return ActiviyDict[sheetId];
        }
        return TCangQiongState.Unknown;
    }

    public UInt32 GetSheetID()
    {
        return mSheetId;
    }

    public TCangQiongState GetTCangQiongState()
    {
        return mState;
    }
}
