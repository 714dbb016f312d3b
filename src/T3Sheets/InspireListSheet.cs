namespace T3Sheets
{
    /// <summary>
    /// The inspires of the dungeons (".inspire_list"): for a dungeon (by sheet name) and an
    /// inspire index, what it gives and what it costs, as texts.
    /// </summary>
    public class InspireListSheet : EntitySheet
    {
        public class Inspire
        {
            public string Dungeon;
            public int Index;
            public string Description = string.Empty;
            public string Price = string.Empty;
        }

        Inspire[] Inspires;

        Inspire Find(string dungeon, int index)
        {
            return Inspires == null ? null : System.Array.Find(Inspires, i => i.Dungeon == dungeon && i.Index == index);
        }

        public string GetInspireDescription(string dungeon, int index)
        {
            Inspire inspire = Find(dungeon, index);
            return inspire == null ? string.Empty : inspire.Description;
        }

        public string GetInspirePrice(string dungeon, int index)
        {
            Inspire inspire = Find(dungeon, index);
            return inspire == null ? string.Empty : inspire.Price;
        }
    }
}
