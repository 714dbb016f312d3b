namespace T3Sheets
{
    /// <summary>
    /// A cost: Count of the item sheet named Item.
    /// </summary>
    public class DfnCost
    {
        public string Item;
        public int Count;
    }
}
