namespace T3Sheets
{
    /// <summary>
    /// The line upgrade rows, 4 a level (one for each quality below the last).
    /// </summary>
    public class DfnXiuxianAdvance
    {
        public DfnXiuxianAdvanceDetail[] XiuxianAdvanceDetail;
    }
}
