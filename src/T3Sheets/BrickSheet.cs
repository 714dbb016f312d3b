namespace T3Sheets
{
    /// <summary>
    /// A skill at one level (".sbrick"): its names, icon, cost, cooldown and learning needs.
    /// </summary>
    public class BrickSheet : EntitySheet
    {
        public int ID;
        public int Level;
        public string SkillName;
        public string SkillExplain;
        public int SkillClass;
        public string Atlas;
        public string Icon;
        public bool IsPassive;
        public bool AutoSkill;
        public bool IsDrag;
        public float CDTime;
        public int[] CostType = new int[0];
        public int LevelLimit;
        public int ReqMoney;
        public int ReqZhenQi;
        public int BackMoney;
        public int BackZhenQi;
    }
}
