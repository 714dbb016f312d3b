namespace ProtoTable
{
    /// <summary>
    /// Result codes of the server's replies.
    /// </summary>
    public enum UnifyResultIDTable
    {
        FUNCTION_SUCCESS = 1,
    }
}
