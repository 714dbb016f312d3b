namespace T3Sheets
{
    /// <summary>
    /// A sheet's identity: its numeric ID and its file name ("money.sitem").
    /// </summary>
    public class SheetID
    {
        public uint ID;
        public string Name = string.Empty;

        public void SetSheetID(string name)
        {
            Name = name;
        }

        public string GetSheetID()
        {
            return Name;
        }
    }
}
