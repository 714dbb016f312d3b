namespace T3Sheets
{
    /// <summary>
    /// A reward: Count of the item sheet named Item.
    /// </summary>
    public class DfnRewardItem
    {
        public string Item;
        public int Count;
    }
}
