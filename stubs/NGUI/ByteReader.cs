// Stand-in for NGUI's ByteReader: reads UTF-8 text lines from bytes, and "key = value" dictionaries.
using System.Collections.Generic;
using System.Text;

public class ByteReader
{
    byte[] mBuffer;
    int mOffset;

    public ByteReader(byte[] bytes)
    {
        mBuffer = bytes;
        // A UTF-8 byte order mark is skipped.
        if (bytes != null && bytes.Length > 2 && bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF)
        {
            mOffset = 3;
        }
    }

    bool canRead { get { return mBuffer != null && mOffset < mBuffer.Length; } }

    /// <summary>The next non-empty line, without its line end; null at the end.</summary>
    string ReadLine()
    {
        while (canRead)
        {
            int start = mOffset;
            while (mOffset < mBuffer.Length && mBuffer[mOffset] != '\n' && mBuffer[mOffset] != '\r')
            {
                mOffset++;
            }
            string line = Encoding.UTF8.GetString(mBuffer, start, mOffset - start);
            while (mOffset < mBuffer.Length && (mBuffer[mOffset] == '\n' || mBuffer[mOffset] == '\r'))
            {
                mOffset++;
            }
            if (line.Trim().Length > 0)
            {
                return line;
            }
        }
        return null;
    }

    /// <summary>Lines "key = value" (split at the first '='); "//" lines are comments; "\n" in a value is a line break.</summary>
    public Dictionary<string, string> ReadDictionary()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        string line;
        while ((line = ReadLine()) != null)
        {
            if (line.StartsWith("//"))
            {
                continue;
            }
            int eq = line.IndexOf('=');
            if (eq > 0)
            {
                dict[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
            }
        }
        return dict;
    }
}
