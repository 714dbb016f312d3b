/// <summary>
/// What the current dungeon run has given (exp, money, lingqi, zhenqi, honor, friend points, bound
/// yuanbao), its exp bonuses and its run and dynamic timers.
/// </summary>
public class DungeonStatistics
{
    public int VipBonus;
    public int TeamBonus;
    public int GlobalBonus;
    public int ExpBonus;
    public int PvPHonor;
    public int FriendPoint;
    public int BoundYuanbao;

    private int mObtainExp;
    private int mObtainMoney;
    private int mObtainLingQi;
    private int mObtainZhenQi;
    private float mTimeRemaining;
    private float mTimeDynRemaining;

    public int GetObtainExp() { return mObtainExp; }
    public int GetObtainMoney() { return mObtainMoney; }
    public int GetObtainLingQi() { return mObtainLingQi; }
    public int GetObtainZhenQi() { return mObtainZhenQi; }
    public float GetTimeRemaining() { return mTimeRemaining; }

    public void SetTimeRemaining(float seconds)
    {
        mTimeRemaining = seconds;
    }

    public void SetTimeDynRemaining(float seconds)
    {
        mTimeDynRemaining = seconds;
    }

    /// <summary>
    /// A new run starts from nothing.
    /// </summary>
    public void Reset()
    {
        VipBonus = TeamBonus = GlobalBonus = ExpBonus = 0;
        PvPHonor = FriendPoint = BoundYuanbao = 0;
        mObtainExp = mObtainMoney = mObtainLingQi = mObtainZhenQi = 0;
        mTimeRemaining = mTimeDynRemaining = 0f;
    }

    public void Clear()
    {
        Reset();
    }
}
