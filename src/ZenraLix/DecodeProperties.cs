namespace ZenraLix
{
    /// <summary>
    /// Reads the visual property tree that the server sends (SYSTEM_VPTREE_CODE) into changes.
    /// A message holds a count (16 bits), then per change: slot (8), property (16) and
    /// for AddNewEntity sheet id, dataset index and alias (32 each); for RemoveOldEntity nothing;
    /// for any other property its value (64) and a string.
    /// </summary>
    public class DecodeProperties
    {
        public BetterList<Change> _Changes = new BetterList<Change>();
        public uint _CurrentServerTick;

        public void Clear()
        {
            _Changes.size = 0;
            _CurrentServerTick = 0;
        }

        public void DecodeVisualProperties(ref BitMemStream msgin)
        {
            ushort count = 0;
            msgin.Serial(ref count);
            for (int i = 0; i < count; ++i)
            {
                Change change = new Change();
                msgin.Serial(ref change.Slot);
                msgin.Serial(ref change.Property);
                if (change.Property == Change.AddNewEntity)
                {
                    msgin.Serial(ref change.SheetId);
                    msgin.Serial(ref change.DataSetIndex);
                    msgin.Serial(ref change.Alias);
                }
                else if (change.Property != Change.RemoveOldEntity)
                {
                    msgin.Serial(ref change.Value);
                    msgin.Serial(ref change.StrValue);
                }
                _Changes.Add(change);
            }
        }
    }
}
