namespace T3Sheets
{
    /// <summary>
    /// One price of a draw: cost in the money named moneyType.
    /// </summary>
    public class DfnGamble
    {
        public string moneyType;
        public int cost;
    }
}
