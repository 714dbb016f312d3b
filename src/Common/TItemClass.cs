namespace Common
{
    /// <summary>
    /// An item's quality, from white up.
    /// </summary>
    public enum TItemClass
    {
        White = 0,
        Green,
        Blue,
        Purple,
        Orange,
        Max,
        UnKnown,
    }
}
