namespace T3Sheets
{
    /// <summary>
    /// Setting a gem of a level in a socket: cost in moneyType and lingQi.
    /// </summary>
    public class DfnGemEnchase
    {
        public int level;
        public int cost;
        public string moneyType;
        public int lingQi;
    }
}
