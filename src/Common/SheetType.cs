namespace Common
{
    /// <summary>
    /// The kind of a sheet, named after its file extension (for example "jq_01.dgchapter").
    /// </summary>
    public enum SheetType
    {
        Invalid,
        ACTIVITY,
        DGCHAPTER,
    }
}
