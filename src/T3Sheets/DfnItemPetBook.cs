namespace T3Sheets
{
    /// <summary>
    /// What teaching a pet the skill of a pet book costs.
    /// </summary>
    public class DfnItemPetBook
    {
        public int mMoneyNeed;
    }
}
