namespace T3Sheets
{
    /// <summary>
    /// Taking a gem of a level out of its socket: cost in moneyType and lingQi.
    /// </summary>
    public class DfnGemRemove
    {
        public int level;
        public int cost;
        public string moneyType;
        public int lingQi;
    }
}
