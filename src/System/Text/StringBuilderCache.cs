namespace System.Text
{
    /// <summary>
    /// One shared StringBuilder: Acquire empties it for use, GetStringWithRelease hands out its
    /// text and empties it again.
    /// </summary>
    public static class StringBuilderCache
    {
        public static readonly StringBuilder TheStringBuilder = new StringBuilder();

        public static void Acquire()
        {
            TheStringBuilder.Length = 0;
        }

        public static void GetStringWithRelease(ref string str)
        {
            str = TheStringBuilder.ToString();
            TheStringBuilder.Length = 0;
        }
    }
}
