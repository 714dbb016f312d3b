namespace T3Sheets
{
    /// <summary>
    /// A group of the seek tab (".dgactivity"): its name and the activity sheets in it.
    /// </summary>
    public class DgActivitySheet : EntitySheet
    {
        public string SeekListName;
        public string[] ActivityList;
    }
}
