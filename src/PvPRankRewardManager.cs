/*
 * Singleton holding one rank value, 0 until SetRank is called.
 */
using Common;
class PvPRankRewardManager : FenteDex.Singleton<PvPRankRewardManager>
{
    private int mRank = 0;

    public int GetRank()
    {
        return mRank;
    }
    public void SetRank(int rank)
    {
        mRank = rank;
    }
}
