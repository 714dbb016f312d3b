using System.Collections.Generic;
using Common;

namespace T3Sheets
{
    /// <summary>
    /// A dungeon (".dungeon"): name, level, energy, rewards shown, first-clear rewards by role,
    /// the rush cost and the prices of its draw.
    /// </summary>
    public class DungeonSheet : EntitySheet
    {
        public class RoleReward
        {
            public ERole Role;
            public List<DfnRewardItem> Items;
        }

        public string Name;
        public string LevelDesc;
        public int LevelDescValue;
        public int ExpendEnergy;
        public int RewardExp;
        public string RecommendDescription;
        public bool IsPvPDungeon;
        public List<string> mRewardShowItemsSheetName;
        List<RoleReward> RoleRewards;
        int AccessRushCost;
        DfnGamble[] Gamble;

        public int GetAccessRushCost() { return AccessRushCost; }
        public DfnGamble[] GetDfnGamble() { return Gamble; }

        /// <summary>
        /// The first-clear rewards of a role; null when the role has none.
        /// </summary>
        public List<DfnRewardItem> GetRewardsByRole(ERole role)
        {
            if (RoleRewards != null)
            {
                foreach (RoleReward reward in RoleRewards)
                {
                    if (reward.Role == role)
                    {
                        return reward.Items;
                    }
                }
            }
            return null;
        }
    }
}
