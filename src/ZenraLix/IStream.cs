namespace ZenraLix
{
    /// <summary>
    /// A stream that values are serialized to or from.
    /// </summary>
    public interface IStream
    {
    }
}
