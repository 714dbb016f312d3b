namespace T3Sheets
{
    /// <summary>
    /// A material a magic weapon consumes: Number of the item sheet named Sheet.
    /// </summary>
    public class DfnMWConsumeItem
    {
        public string Sheet;
        public uint Number;
    }
}
