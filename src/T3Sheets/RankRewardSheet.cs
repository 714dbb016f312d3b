using System.Collections.Generic;

namespace T3Sheets
{
    /// <summary>
    /// The rewards of a rank list (".rank_reward"): the items given to ranks RankMin to RankMax.
    /// </summary>
    public class RankRewardSheet : EntitySheet
    {
        public class RankReward
        {
            public int RankMin;
            public int RankMax;
            public DfnRewardItem[] Items;
        }

        List<RankReward> Rewards;

        /// <summary>
        /// The rewards of a rank; null when no entry covers it.
        /// </summary>
        public DfnRewardItem[] GetRewardItem(int rank)
        {
            if (Rewards != null)
            {
                foreach (RankReward reward in Rewards)
                {
                    if (rank >= reward.RankMin && rank <= reward.RankMax)
                    {
                        return reward.Items;
                    }
                }
            }
            return null;
        }
    }
}
