namespace Common
{
    /// <summary>
    /// Which fashion a fashion advance is choosing: the main one or the vice one. MainShowFashion
    /// is the state before a choice.
    /// </summary>
    public enum FashioAdvanceMode
    {
        MainShowFashion,
        MainFashion,
        ViceFashion,
    }
}
