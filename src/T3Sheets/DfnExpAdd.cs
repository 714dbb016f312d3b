namespace T3Sheets
{
    /// <summary>
    /// An experience bonus of a VIP level.
    /// </summary>
    public class DfnExpAdd
    {
        public uint ExpBonus;
    }
}
