/*
 * Mirrors one team PvE activity entry from a DBRoot branch. Build resolves the leaf handles for
 * the sheet id, the current and maximum times, the buy price and the activity id, then registers
 * an observer on the branch. The getters read those leaves live as 32-bit values cast to uint, so
 * Build must run before any of them. On a branch update the observer raises GEPVEChanged carrying
 * the current sheet id.
 */
#region Using Directives

using UnityEngine;

using ZenraLix;
using FenteDex;
using Common;
using T3Sheets;

#endregion

/// <summary>
/// 组队竞技
/// </summary>
internal class DbTeamPvE
{
    #region Private Fields

    private int mSheetLeaf;
    private int mTimesLeaf;
    private int mMaxTimesLeaf;
    private int mBuyPriceLeaf;
    private int mIDLeaf;
    private CommonObserver observer = new CommonObserver();

    #endregion Private Fields

    #region Constructors

    public DbTeamPvE() { }

    #endregion Constructors

    #region Public Methods

    public void Build(int branch)
    {
        mSheetLeaf = RSingleton<DBRoot>.GetInstance().GetLeaf(branch, ":SHEET");
        mTimesLeaf = RSingleton<DBRoot>.GetInstance().GetLeaf(branch, ":CURTIMES");
        mMaxTimesLeaf = RSingleton<DBRoot>.GetInstance().GetLeaf(branch, ":MAXTIMES");
        mBuyPriceLeaf = RSingleton<DBRoot>.GetInstance().GetLeaf(branch, ":BUY_PRICE");
        mIDLeaf = RSingleton<DBRoot>.GetInstance().GetLeaf(branch, ":ID");

        RSingleton<DBRoot>.GetInstance().AddBranchObserver(branch, observer);
        observer.OnUpdateChanges = OnUpdateChanges;
    }

    public uint GetSheetId()
    {
        return (uint)RSingleton<DBRoot>.GetInstance().GetValue32(mSheetLeaf);
    }

    public uint GetTimes()
    {
        return (uint)RSingleton<DBRoot>.GetInstance().GetValue32(mTimesLeaf);
    }

    public uint GetMaxTimes()
    {
        return (uint)RSingleton<DBRoot>.GetInstance().GetValue32(mMaxTimesLeaf);
    }

    public uint GetBuyPrice()
    {
        return (uint)RSingleton<DBRoot>.GetInstance().GetValue32(mBuyPriceLeaf);
    }

    public uint GetActivityID()
    {
        return (uint)RSingleton<DBRoot>.GetInstance().GetValue32(mIDLeaf);
    }

    #endregion Public Methods

    #region Private Methods

    private void OnUpdateChanges()
    {
        // The event is created through ClientEventManager; when that returns null, the ID and
        // sheet id parameter are not set.
        ClientEvent clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPVEChanged);
        if (clientEvent != null)
        {
            clientEvent.SetID(GameEventID.GEPVEChanged);
            clientEvent.AddParameter(GetSheetId());
        }
    }

    // 组队竞技 开放等级
    public int GetOpenLevel()
    {
        // Looks the ActivitySheet up by the live sheet id, so the result follows the server value
        // at the time of the call.
        ActivitySheet info = Singleton<SheetManager>.GetInstance().GetActivitySheet(GetSheetId());
        if (info == null)
        {
            return 100;     // 如果没有找到对应等级表 给个较大值100
        }
        return info.GetOpenLevel();
    }
    #endregion Private Methods
}
