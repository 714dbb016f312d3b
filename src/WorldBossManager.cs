/*
 * Holds world boss data received from server impulses: the boss HP, the user's damage, a live
 * damage ranking and the end-of-activity result list. OnRecvDamage and OnRecvResult replace their
 * lists wholesale. OnRecvDamage then raises GEWBRank, and OnRecvResult opens the result window.
 * The getters index into those lists and return null when an index is beyond the list. WBRankInfo
 * reads one ranking row in a short or a full layout.
 */
using System;
using System.Collections.Generic;
using ZenraLix;
using FenteDex;
using Common;
using UnityEngine;

public class WorldBossManager : Singleton<WorldBossManager>
{
    /// <summary>
    /// Starts at 500000, the same value Init and Clear set; OnRecvDamage overwrites it with the
    /// server value.
    /// </summary>
    private int mBossHp = 500000;
    public int BossHp
    {
        get { return mBossHp; }
        set { mBossHp = value; }
    }

    private int mMyDamage;
    public int MyDamage
    {
        get { return mMyDamage; }
        set { mMyDamage = value; }
    }

    private uint mActId;
    public uint ActId
    {
        get { return mActId; }
    }

    List<WBRankInfo> mDamageRanks = new List<WBRankInfo>();
    List<WBRankInfo> mResultRanks = new List<WBRankInfo>();

    #region Public Methodss
    public void Init()
    {
        mBossHp = 500000;
        mMyDamage = 0;
        mDamageRanks.Clear();
        mResultRanks.Clear();
    }

    public void Clear()
    {
        mBossHp = 500000;
        mMyDamage = 0;
        mDamageRanks.Clear();
        mResultRanks.Clear();
    }

    public string GetDamagePercent(int damage)
    {
        string str = string.Empty;
        if (BossHp == 0 || damage == 0)
        {
            return str ;
        }

        // Example: damage 12500 with BossHp 500000 gives 2.5 and the text "12500 [2.50%]". A zero
        // HP or zero damage returns an empty string before any division.
        float percent = damage / (float)BossHp * 100;
        str = string.Format("{0} [{1:0.00}%]", damage, percent);
        return str;
    }

    // 我的收获
    public WBRankInfo GetMyInfo()
    {
        if (mResultRanks.Count >= 1)
        {
            return mResultRanks[0];
        }

        return null;
    }

    // 幸运奖信息
    public WBRankInfo GetLuckyInfo()
    {
        // Index 6 needs at least seven result entries; getResultInfo also stops at index 6.
        if (mResultRanks.Count >= 7)
        {
            return mResultRanks[6];
        }

        return null;
    }

    public WBRankInfo getResultInfo(int index)
    {
        if (index < 7 && index < mResultRanks.Count)
        {
            return mResultRanks[index];
        }

        return null;
    }

    public WBRankInfo GetRankInfo(int index)
    {
        if (index < mDamageRanks.Count)
        {
            return mDamageRanks[index];
        }

        return null;
    }

    public void OnRecvStart(ref BitMemStream impulse)
    {
        uint actId = 0;
        impulse.Serial(ref actId);
        // The activity id is kept here; OnEnd reads a sheet id for the tip but leaves mActId
        // unchanged.
        mActId = actId;
        Singleton<StateTipManager>.GetInstance().ChangeState(true, StateTipType.MultiActivity, StateTipStatus.Open, actId);
    }

    // 世界boss活动结束
    public void OnEnd(ref BitMemStream impulse)
    {
        uint sheetId = 0;
        impulse.Serial(ref sheetId);
        Singleton<StateTipManager>.GetInstance().ChangeState(false, StateTipType.MultiActivity, StateTipStatus.Open, sheetId);
    }

    public void OnRecvResult(ref BitMemStream impulse)
    {
        byte count = 0;
        // A one-byte count limits the result list to 255 entries, each read in the full
        // SerialResult layout.
        impulse.Serial(ref count);

        mResultRanks.Clear();
        for (byte i = 0; i < count; ++i)
        {
            WBRankInfo info = new WBRankInfo();
            info.SerialResult(ref impulse);
            mResultRanks.Add(info);
        }

        GameUIManager.instance.HideAllActivePanel();
        GameUIManager.instance.ShowWindow("PAE_WorldbossCalculate");
    }

    public void OnRecvDamage(ref BitMemStream impulse)
    {
        // Read order must match the message: boss HP, own damage, a byte count, then that many
        // short rows.
        impulse.Serial(ref mBossHp);
        impulse.Serial(ref mMyDamage);
        byte num = 0;
        impulse.Serial(ref num);

        mDamageRanks.Clear();
        for (byte i = 0; i < num; ++i)
        {
            WBRankInfo info = new WBRankInfo();
            info.Serial(ref impulse);
            mDamageRanks.Add(info);
        }

        ClientEvent clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEWBRank);
        if (clientEvent != null)
        {
            clientEvent.SetID(GameEventID.GEWBRank);
        }
    }
    #endregion Public Methodss
}

public class WBRankInfo
{
	public string mName = string.Empty;
	public int mDamage;
	public int mZhenqi;
	public int mMoney;

    /// <summary>
    /// Reads name and damage only, the layout used for live damage rows.
    /// </summary>
    public void Serial(ref BitMemStream impulse)
    {
        impulse.SerialUnicodeString(ref mName);
        impulse.Serial(ref mDamage);
    }

    /// <summary>
    /// Reads name and damage, then mZhenqi and mMoney, the layout used for result rows.
    /// </summary>
    public void SerialResult(ref BitMemStream impulse)
    {
        impulse.SerialUnicodeString(ref mName);
        impulse.Serial(ref mDamage);
        impulse.Serial(ref mZhenqi);
        impulse.Serial(ref mMoney);
    }
}
