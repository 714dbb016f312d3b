namespace FenteDex
{
    /// <summary>
    /// What the server tells of an entity that enters a slot besides its sheet.
    /// </summary>
    public struct TNewEntityInfo
    {
        public uint DataSetIndex;
        public uint Alias;
    }
}
