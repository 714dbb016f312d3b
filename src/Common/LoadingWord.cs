namespace Common
{
    /// <summary>The word the loading window shows.</summary>
    public enum LoadingWord
    {
        Connecting,
        Loading,
    }
}
