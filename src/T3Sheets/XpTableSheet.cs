namespace T3Sheets
{
    /// <summary>
    /// Experience per level, from level 0.
    /// </summary>
    public class XpTableSheet : EntitySheet
    {
        public int[] Exp;
    }
}
