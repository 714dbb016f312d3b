namespace ZenraLix
{
    /// <summary>
    /// One change of the visual property tree: an entity that enters a slot, leaves it, or one of
    /// its properties.
    /// </summary>
    public class Change
    {
        public const ushort AddNewEntity = 0xFFFE;
        public const ushort RemoveOldEntity = 0xFFFF;

        public byte Slot;
        public ushort Property;
        public long Value;
        public string StrValue;
        public uint SheetId;
        public uint DataSetIndex;
        public uint Alias;
    }
}
