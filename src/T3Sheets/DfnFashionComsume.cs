namespace T3Sheets
{
    /// <summary>
    /// A material a fashion advance consumes: Number of the item sheet named Sheet.
    /// </summary>
    public class DfnFashionComsume
    {
        public string Sheet;
        public uint Number;
    }
}
