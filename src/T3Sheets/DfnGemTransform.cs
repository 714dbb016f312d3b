namespace T3Sheets
{
    /// <summary>
    /// Transforming a gem of a level: cost in moneyType and lingQi, and the item sheets of the gems
    /// it can become.
    /// </summary>
    public class DfnGemTransform
    {
        public int level;
        public int cost;
        public string moneyType;
        public int lingQi;
        public string[] otherGem;
    }
}
