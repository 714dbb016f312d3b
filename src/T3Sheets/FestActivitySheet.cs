namespace T3Sheets
{
    /// <summary>
    /// A festival activity: its tab name, long name and description.
    /// </summary>
    public class FestActivitySheet : EntitySheet
    {
        public string NameTab;
        public string LongName;
        public string DescContent;
    }
}
