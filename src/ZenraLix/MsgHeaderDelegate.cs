namespace ZenraLix
{
    /// <summary>
    /// Handler of a received message; the stream is positioned after the message's header.
    /// </summary>
    public delegate void MsgHeaderDelegate(ref BitMemStream msg);
}
