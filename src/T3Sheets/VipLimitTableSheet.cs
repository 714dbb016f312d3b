namespace T3Sheets
{
    /// <summary>
    /// The VIP limits, one row a level from level 0.
    /// </summary>
    public class VipLimitTableSheet : EntitySheet
    {
        public DfnVipLimit[] Table;
    }
}
