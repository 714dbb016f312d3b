/*
 * Holds one activity's data in private fields that are filled from outside and read through plain
 * getters. Two members derive values: GetKeySheet turns the Key name into an item sheet through
 * SheetManager, and GetCost2GroupMeet reads the group cost table with a bounds guard.
 */
using Common;

namespace T3Sheets
{
    /// <summary>
    /// An activity (".activity"): name, type, times, level, costs, key item and rewards.
    /// Rewards is a ';' separated list of item sheet names.
    /// </summary>
    public class ActivitySheet : EntitySheet
    {
        int ActivityId;
        string ActivityName;
        EActivityType ActivityType;
        float ActivityFactor;
        int ActivityNeed;
        int ClearanceExp;
        int RecommendPower;
        int ConsumeType;
        int[] Cost2GroupMeet;
        /// <summary>
        /// GetCostListEx hands out this array itself, not a copy, so a change made by a caller
        /// shows in the sheet.
        /// </summary>
        DfnCost[] CostList;
        string Des;
        int StartHour;
        int StartMinute;
        int EndHour;
        int EndMinute;
        string Atlas;
        string Icon;
        string BackgroudPic;
        /// <summary>
        /// Holds an item sheet name that GetKeySheet resolves; empty or null means no key item.
        /// </summary>
        string Key;
        string MainRewardDes;
        int MaxTimes;
        int OpenLevel;
        /// <summary>
        /// Kept as one string; GetRewards returns it whole, with the ';' separators still in it.
        /// </summary>
        string Rewards;
        uint ShowTab;
        int SortWeight;

        public int GetActivityId() { return ActivityId; }
        public string GetActivityName() { return ActivityName; }
        public EActivityType GetActivityType() { return ActivityType; }
        public float GetActivityFactor() { return ActivityFactor; }
        public int GetActivityNeed() { return ActivityNeed; }
        public int GetClearanceExp() { return ClearanceExp; }
        public int GetRecommendPower() { return RecommendPower; }
        public int GetConsumeType() { return ConsumeType; }
        public DfnCost[] GetCostListEx() { return CostList; }
        public string GetDesStr() { return Des; }
        public int GetStartHour() { return StartHour; }
        public int GetStartMinute() { return StartMinute; }
        public int GetEndHour() { return EndHour; }
        public int GetEndMinute() { return EndMinute; }
        public string GetAtlas() { return Atlas; }
        public string GetIcon() { return Icon; }
        public string GetBackgroudPic() { return BackgroudPic; }
        public string GetKey() { return Key; }
        public string GetMainRewardDes() { return MainRewardDes; }
        public int GetMaxTimes() { return MaxTimes; }
        public int GetOpenLevel() { return OpenLevel; }
        public string GetRewards() { return Rewards; }
        public uint GetShowTab() { return ShowTab; }
        public int GetSortWeight() { return SortWeight; }

        /// <summary>
        /// The item sheet of the key, or null when the activity needs none.
        /// </summary>
        public ItemSheet GetKeySheet()
        {
            // The null-or-empty test comes first, so SheetManager is never asked for a blank name.
            return string.IsNullOrEmpty(Key) ? null : SheetManager.GetInstance().GetItemSheet(Key);
        }

        /// <summary>
        /// The cost at a group building level index (0 for level 1); int.MaxValue past the table.
        /// </summary>
        public int GetCost2GroupMeet(int index)
        {
            // A null table, a negative index or one past the end all fall through to int.MaxValue.
            // For example, a 3-entry table answers index 2 with its last entry and index 3 with
            // int.MaxValue.
            if (Cost2GroupMeet == null || index < 0 || index >= Cost2GroupMeet.Length)
            {
                return int.MaxValue;
            }
            return Cost2GroupMeet[index];
        }
    }
}
