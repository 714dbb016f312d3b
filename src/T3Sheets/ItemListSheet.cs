namespace T3Sheets
{
    /// <summary>
    /// A list of items with their counts, as what resolving a pet gives back.
    /// </summary>
    public class ItemListSheet : EntitySheet
    {
        DfnRewardItem[] Items;

        public DfnRewardItem[] GetItemList() { return Items; }
    }
}
