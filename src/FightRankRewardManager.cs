/*
 * Singleton holding the player's fight rank. Its default of 0 means no rank, and nothing here
 * validates the value.
 */
using FenteDex;

class FightRankRewardManager : Singleton<FightRankRewardManager> {
    private int mRank = 0;
    public int GetRank() { 
        return mRank; 
    }
    public void SetRank(int rank) {
        mRank = rank;
    }
}
