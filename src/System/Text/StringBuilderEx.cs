/*
 * Wraps one StringBuilder, created by whichever constructor is used and never replaced, and
 * forwards length, indexing, appending, formatting and removal to it. Append, AppendFormat and
 * Remove return the same wrapper, so calls chain (sb.Append(a).Append(b)), and ToString copies out
 * the current text.
 */
global using StringBuilderEx = System.Text.StringBuilderEx;

namespace System.Text
{
    /// <summary>
    /// A reusable text buffer (the client clears it with Length = 0 and fills it again). Callers
    /// name it System.Text.StringBuilderEx or, through the alias above, StringBuilderEx.
    /// </summary>
    public class StringBuilderEx
    {
        private StringBuilder mBuilder;

        public StringBuilderEx()
        {
            mBuilder = new StringBuilder();
        }

        public StringBuilderEx(int capacity)
        {
            mBuilder = new StringBuilder(capacity);
        }

        public StringBuilderEx(string value)
        {
            mBuilder = new StringBuilder(value);
        }

        public int Length
        {
            get { return mBuilder.Length; }
            // Setting a smaller value cuts the text off, a larger one pads it with '\0'
            // characters, and a negative value throws.
            set { mBuilder.Length = value; }
        }

        public char this[int index]
        {
            get { return mBuilder[index]; }
        }

        public StringBuilderEx Append(object value)
        {
            mBuilder.Append(value);
            return this;
        }

        public StringBuilderEx AppendFormat(string format, params object[] args)
        {
            mBuilder.AppendFormat(format, args);
            return this;
        }

        public StringBuilderEx Remove(int startIndex, int length)
        {
            // Throws if startIndex plus length runs past the end of the current text.
            mBuilder.Remove(startIndex, length);
            return this;
        }

        public override string ToString()
        {
            return mBuilder.ToString();
        }
    }
}
