/*
 * Wraps one activity record in the client database. Build stores leaf handles for the record's
 * sheet id, current times, maximum times, buy price and id. Each getter reads the current value
 * through those handles, so values follow server updates. Type, open level and cost come from the
 * activity sheet looked up by sheet id. A change to the record's branch raises a GEActivityChanged
 * event.
 */
using Common;
using FenteDex;
using ZenraLix;
using T3Sheets;

public class DbActivity
{
    private int mSheetLeaf;

    private int mTimesLeaf;

    private int mMaxTimesLeaf;

    private int mBuyPriceLeaf;

    private int mIDLeaf;



    /// <summary>
    /// One observer per record, registered with the record's branch by Build.
    /// </summary>
    private CommonObserver observer = new CommonObserver();

    public DbActivity()
    {
    }

    /// <summary>
    /// Must run before any getter. Until it does, every leaf field holds its default of 0.
    /// </summary>
    public void Build(int branch)
    {
        this.mSheetLeaf = RSingleton<DBRoot>.GetInstance().GetLeaf(branch, ":SHEET");
        this.mTimesLeaf = RSingleton<DBRoot>.GetInstance().GetLeaf(branch, ":CURTIMES");
        this.mMaxTimesLeaf = RSingleton<DBRoot>.GetInstance().GetLeaf(branch, ":MAXTIMES");
        this.mBuyPriceLeaf = RSingleton<DBRoot>.GetInstance().GetLeaf(branch, ":BUY_PRICE");
        this.mIDLeaf = RSingleton<DBRoot>.GetInstance().GetLeaf(branch, ":ID");
        RSingleton<DBRoot>.GetInstance().AddBranchObserver(branch, this.observer);
        this.observer.OnUpdateChanges = new CommonObserver.UpdateChanges(this.OnUpdateChanges);
    }

    public uint GetSheetId()
    {
        return (uint)RSingleton<DBRoot>.GetInstance().GetValue32(this.mSheetLeaf);
    }

    public uint GetTimes()
    {
        return (uint)RSingleton<DBRoot>.GetInstance().GetValue32(this.mTimesLeaf);
    }

    public uint GetMaxTimes()
    {
        return (uint)RSingleton<DBRoot>.GetInstance().GetValue32(this.mMaxTimesLeaf);
    }

    public uint GetBuyPrice()
    {
        return (uint)RSingleton<DBRoot>.GetInstance().GetValue32(this.mBuyPriceLeaf);
    }

    public uint GetActivityID()
    {
        return (uint)RSingleton<DBRoot>.GetInstance().GetValue32(this.mIDLeaf);
    }

    private void OnUpdateChanges()
    {
        // The event carries the sheet id, so listeners can tell which activity changed.
        ClientEvent nextEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEActivityChanged);
        if (null != nextEvent)
        {
            nextEvent.SetID(GameEventID.GEActivityChanged);
            nextEvent.AddParameter(GetSheetId());
        }
    }

    public int GetOpenLevel()
    {
        ActivitySheet sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(GetSheetId());
        if (sheet == null)
        {
            // Without a sheet, the activity reports an open level of 100.
            return 100;
        }
        return sheet.GetOpenLevel();
    }

    public bool IsChallenge()
    {
        ActivitySheet sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(GetSheetId());
        if (null == sheet || null == sheet.sheetID)
        {
            return false;
        }
        return (sheet.GetActivityType() == EActivityType.Challenge);
    }
    public EActivityType GetActType()
    {
        ActivitySheet sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(GetSheetId());
        if (sheet == null || null == sheet.sheetID)
        {
            return EActivityType.Unknown;
        }
        return sheet.GetActivityType();
    }

    /// <summary>
    /// 战盟限制取配置
    /// </summary>
    /// <param name="buildLv"></param>
    /// <returns></returns>
    public int GetActivityCostByBuildLevel(int buildLv)
    {
        // Build levels run from 1 to Setting.MaxBuildLevel. A level outside that range, or a
        // missing sheet, yields int.MaxValue.
        if (buildLv > Setting.MaxBuildLevel || buildLv < 1)
        {
            return int.MaxValue;
        }
        ActivitySheet sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(GetSheetId());
        if (sheet == null || null == sheet.sheetID)
        {
            return int.MaxValue;
        }
        // The sheet's cost table is zero-based, so build level 1 reads index 0 and level 3 reads
        // index 2.
        return sheet.GetCost2GroupMeet(buildLv - 1);
    }
}
