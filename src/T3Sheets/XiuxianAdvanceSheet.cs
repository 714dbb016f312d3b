namespace T3Sheets
{
    /// <summary>
    /// The cultivation line upgrades: what raising a line's quality costs and adds.
    /// </summary>
    public class XiuxianAdvanceSheet : EntitySheet
    {
        DfnXiuxianAdvance XiuxianAdvance;

        public DfnXiuxianAdvance GetXiuxianAdvance() { return XiuxianAdvance; }
    }
}
