/*
 * Tracks one dungeon sweep for the sweep window. Requests go out through T3MsgHandle, and each
 * server reply updates the shared state and then raises one of seven callback lists. Begin clears
 * the history, the page and the totals. Each finish appends to the history and adds its gains. End
 * and stop clear the rushing flag and the task count. Pages hold twenty runs, and there is always
 * one more page than the full pages.
 */
using System.Collections.Generic;
using FenteDex;
using T3Sheets;
using UnityEngine;
using ZenraLix;

/// <summary>
/// 副本扫荡（PSe_Sweep）：服务器保存预约的扫荡次数并逐次扫荡，这里记下设置、每次的开始和奖励、累计所得，
/// 按页（每页PAGE_SIZE次）提供已完成的记录，并通知扫荡界面。消息见T3MsgHandle.MsgDungeonRush。
/// </summary>
public class DungeonRushManager : Singleton<DungeonRushManager>
{
    public const int PAGE_SIZE = 20;

    public delegate void DunRushEvent();

    public struct SLootItem
    {
        public uint sheetId;
        public int quality;
    }

    public struct SDunRushSetting
    {
        public int costMoney;
        public int costEnergy;
        public int costTime;
    }

    public struct SDunRushStart
    {
        public ushort curTask;
        public int costTime;
        /// <summary>
        /// This is the local unscaled real time when the start message arrived, so elapsed time is
        /// measured from receipt.
        /// </summary>
        public float mcStartTime;
    }

    public struct SDunRushFinish
    {
        public ushort curTask;
        public SLootItem[] curLootList;
    }

    public struct SDunRushStop
    {
        public int mStopCode;
    }

    private DungeonSheet mRushingDungeon;
    private SDunRushSetting mSetting;
    private SDunRushStart mStart;
    private SDunRushFinish mFinish;
    private SDunRushStop mStop;
    /// <summary>
    /// Every finished run of the current round, in order; cleared by Begin and Reset.
    /// </summary>
    private List<SDunRushFinish> mHistory = new List<SDunRushFinish>();
    private bool mRushing;
    private int mTotalTask;
    /// <summary>
    /// One-based page index into mHistory.
    /// </summary>
    private int mCurPage = 1;
    private int mObtainedMoney;
    private int mObtainedZq;
    private int mObtainedExp;

    private DunRushEvent mOnSetting;
    private DunRushEvent mOnBegin;
    private DunRushEvent mOnStart;
    private DunRushEvent mOnFinish;
    private DunRushEvent mOnEnd;
    private DunRushEvent mOnOrderConfirm;
    private DunRushEvent mOnStop;

    /// <summary>
    /// Each Register adds to a multicast delegate. A listener registered twice is called twice and
    /// must be unregistered as many times.
    /// </summary>
    public void RegisterDunRushSetting(DunRushEvent fun) { mOnSetting += fun; }
    public void UnRegisterDunRushSetting(DunRushEvent fun) { mOnSetting -= fun; }
    public void RegisterDunRushBegin(DunRushEvent fun) { mOnBegin += fun; }
    public void UnRegisterDunRushBegin(DunRushEvent fun) { mOnBegin -= fun; }
    public void RegisterDunRushStart(DunRushEvent fun) { mOnStart += fun; }
    public void UnRegisterDunRushStart(DunRushEvent fun) { mOnStart -= fun; }
    public void RegisterDunRushFinish(DunRushEvent fun) { mOnFinish += fun; }
    public void UnRegisterDunRushFinish(DunRushEvent fun) { mOnFinish -= fun; }
    public void RegisterDunRushEnd(DunRushEvent fun) { mOnEnd += fun; }
    public void UnRegisterDunRushEnd(DunRushEvent fun) { mOnEnd -= fun; }
    public void RegisterDunRushOrderConfirm(DunRushEvent fun) { mOnOrderConfirm += fun; }
    public void UnRegisterDunRushOrderConfirm(DunRushEvent fun) { mOnOrderConfirm -= fun; }
    public void RegisterDunRushStop(DunRushEvent fun) { mOnStop += fun; }
    public void UnRegisterDunRushStop(DunRushEvent fun) { mOnStop -= fun; }

    private static void Raise(DunRushEvent fun)
    {
        // This is null when nobody is registered, because removing the last listener leaves null.
        if (fun != null) fun();
    }

    /// <summary>
    /// Unlike OnRecvBegin, this also drops the dungeon, the setting and the last start, finish and
    /// stop.
    /// </summary>
    public void Reset()
    {
        mRushingDungeon = null;
        mSetting = new SDunRushSetting();
        mStart = new SDunRushStart();
        mFinish = new SDunRushFinish();
        mStop = new SDunRushStop();
        mHistory.Clear();
        mRushing = false;
        mTotalTask = 0;
        mCurPage = 1;
        mObtainedMoney = mObtainedZq = mObtainedExp = 0;
    }

    public void ConnectedInScence()
    {
        // Jumps to the last page, which holds the run in progress.
        ResetPageInfo();
    }

    #region 请求
    //请求扫荡该副本，服务器回复设置后打开扫荡界面
    public void RequireDungeonRush(DungeonSheet sheet)
    {
        if (sheet == null) return;
        // The sheet is stored before the reply, so OnRecvSetting can reuse it when the ids match.
        mRushingDungeon = sheet;
        T3MsgHandle.MsgDungeonRush.SendRequire(sheet.sheetID.ID);
    }

    public void WantAddCurTask(int count)
    {
        // Zero is not sent. A positive count adds runs, and the decrement below sends minus one.
        if (count != 0) T3MsgHandle.MsgDungeonRush.SendAddTask(count);
    }

    public void WantIncCurTask()
    {
        WantAddCurTask(1);
    }

    public void WantDecCutTask()
    {
        // Nothing is sent while the local task count is zero.
        if (mTotalTask > 0) WantAddCurTask(-1);
    }

    public void WantClearDunRushTask()
    {
        T3MsgHandle.MsgDungeonRush.SendClear();
    }

    public void StopRushDungeon()
    {
        // This request goes through the dungeon message handler, not the rush one that the other
        // requests use.
        T3MsgHandle.MsgDungeon.SendDungeonRushForceStop();
    }
    #endregion

    #region 服务器消息
    public void OnRecvSetting(ref BitMemStream impulse)
    {
        uint sheetId = 0;
        // Field order: sheet id, the three costs, the task count, then the rushing flag.
        impulse.Serial(ref sheetId);
        impulse.Serial(ref mSetting.costMoney);
        impulse.Serial(ref mSetting.costEnergy);
        impulse.Serial(ref mSetting.costTime);
        impulse.Serial(ref mTotalTask);
        impulse.Serial(ref mRushing);
        // If no dungeon was requested, or a different one was, the sheet is looked up by id. The
        // cast gives null when that sheet is not a DungeonSheet.
        if (mRushingDungeon == null || mRushingDungeon.sheetID.ID != sheetId)
        {
            mRushingDungeon = Singleton<SheetManager>.GetInstance().GetSheetByID(sheetId) as DungeonSheet;
        }
        // The window is opened only when it is hidden, so a repeated setting message does not
        // reopen it.
        if (!GameUIManager.instance.IsPanelVisible("PSe_Sweep"))
        {
            GameUIManager.instance.ShowWindow("PSe_Sweep", true);
        }
        Raise(mOnSetting);
    }

    public void OnRecvOrderConfirm(ref BitMemStream impulse)
    {
        impulse.Serial(ref mTotalTask);
        Raise(mOnOrderConfirm);
    }

    //一轮扫荡开始：清空上一轮的记录
    public void OnRecvBegin(ref BitMemStream impulse)
    {
        impulse.Serial(ref mTotalTask);
        mRushing = true;
        mHistory.Clear();
        // Back to page one, because the history was just emptied.
        mCurPage = 1;
        mObtainedMoney = mObtainedZq = mObtainedExp = 0;
        Raise(mOnBegin);
    }

    public void OnRecvTaskStart(ref BitMemStream impulse)
    {
        impulse.Serial(ref mStart.curTask);
        impulse.Serial(ref mStart.costTime);
        // realtimeSinceStartup ignores the time scale, so a slowed or paused game does not distort
        // the run timer.
        mStart.mcStartTime = Time.realtimeSinceStartup;
        Raise(mOnStart);
    }

    public void OnRecvTaskFinish(ref BitMemStream impulse)
    {
        int money = 0, zq = 0, exp = 0;
        byte count = 0;
        impulse.Serial(ref mFinish.curTask);
        impulse.Serial(ref money);
        impulse.Serial(ref zq);
        impulse.Serial(ref exp);
        impulse.Serial(ref count);
        // The loot array is new for each finish. Each struct copy stored in mHistory therefore
        // keeps its own items, even though the single mFinish field is reused for every run.
        mFinish.curLootList = new SLootItem[count];
        for (int i = 0; i < count; i++)
        {
            // Each loot entry is read as sheet id, then quality.
            impulse.Serial(ref mFinish.curLootList[i].sheetId);
            impulse.Serial(ref mFinish.curLootList[i].quality);
        }
        mObtainedMoney += money;
        mObtainedZq += zq;
        mObtainedExp += exp;
        mHistory.Add(mFinish);
        // The cost time goes back to zero between one finish and the next start.
        mStart.costTime = 0;
        Raise(mOnFinish);
    }

    public void OnRecvEnd(ref BitMemStream impulse)
    {
        mRushing = false;
        // After end or stop the count is zero, so WantDecCutTask sends nothing.
        mTotalTask = 0;
        Raise(mOnEnd);
    }

    public void OnRecvStop(ref BitMemStream impulse)
    {
        // Only stop carries a code. The history and gains are kept, so the finished runs can still
        // be browsed.
        impulse.Serial(ref mStop.mStopCode);
        mRushing = false;
        mTotalTask = 0;
        mStart.costTime = 0;
        Raise(mOnStop);
    }
    #endregion

    #region 查询
    public bool IsRushing() { return mRushing; }
    public DungeonSheet GetRushingDungeon() { return mRushingDungeon; }
    public SDunRushSetting GetDunRushSetting() { return mSetting; }
    public SDunRushStart GetDunRushStart() { return mStart; }
    public SDunRushFinish GetDunRushFinish() { return mFinish; }
    public SDunRushStop GetDunRushStop() { return mStop; }
    public int GetTotalTaskCount() { return mTotalTask; }
    public int GetRushedTimes() { return mHistory.Count; }
    public int GetHistoryTaskCount() { return mHistory.Count; }
    public int GetObtainedUnBoundMoney() { return mObtainedMoney; }
    public int GetObtainedZq() { return mObtainedZq; }
    public int GetObtainedExp() { return mObtainedExp; }
    #endregion

    #region 分页：最后一页还放正在进行的那一次
    /// <summary>
    /// Integer division plus one always adds a page after the last full one. For example, 45 runs
    /// give 45 / 20 + 1 = 3 pages, 40 runs also give 3 with the third empty, and no runs give 1.
    /// </summary>
    public int GetTotalPage() { return mHistory.Count / PAGE_SIZE + 1; }
    public int GetCurrentPage() { return mCurPage; }
    public bool IsLastPage() { return mCurPage >= GetTotalPage(); }

    public void ResetPageInfo()
    {
        mCurPage = GetTotalPage();
    }

    public bool PrePage()
    {
        if (mCurPage <= 1) return false;
        mCurPage--;
        return true;
    }

    public bool NextPage()
    {
        if (IsLastPage()) return false;
        mCurPage++;
        return true;
    }

    public List<SDunRushFinish> GetCurrentPageList()
    {
        int start = (mCurPage - 1) * PAGE_SIZE;
        // mCurPage never passes GetTotalPage, so start never exceeds the history count. The range
        // is therefore empty on a trailing empty page, never negative. For example, page 3 of 45
        // runs takes entries 40 to 44.
        return mHistory.GetRange(start, Mathf.Min(PAGE_SIZE, mHistory.Count - start));
    }

    //当前页第index项是第几次扫荡（从1起）
    public uint GetSlotByIndex(int index)
    {
        // For example, index 0 on page 2 is run 21.
        return (uint)((mCurPage - 1) * PAGE_SIZE + index + 1);
    }
    #endregion
}
