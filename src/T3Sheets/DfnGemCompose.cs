namespace T3Sheets
{
    /// <summary>
    /// Composing a gem of a level: materialCount gems of the level below, cost in moneyType and
    /// lingQi.
    /// </summary>
    public class DfnGemCompose
    {
        public int level;
        public int materialCount;
        public int cost;
        public string moneyType;
        public int lingQi;
    }
}
