using System;

namespace ZenraLix
{
    /// <summary>
    /// Reads values from a byte buffer, little-endian. The buffer begins with a 4-byte header (the
    /// content's length), which reading starts after.
    /// </summary>
    public class MemStream : IStream
    {
        private byte[] mBuffer;
        private int mLength;
        private int mPos;

        public MemStream(byte[] buffer, int length, bool output)
        {
            mBuffer = buffer;
            mLength = length;
            mPos = 4;
        }

        /// <summary>
        /// Moves the read position by offset bytes.
        /// </summary>
        public void Move(int offset)
        {
            mPos = Math.Max(0, Math.Min(mLength, mPos + offset));
        }

        public void Serial(ref int value)
        {
            if (mPos + 4 > mLength)
            {
                throw new IndexOutOfRangeException("MemStream: read past the end");
            }
            value = BitConverter.ToInt32(mBuffer, mPos);
            mPos += 4;
        }

        public void Serial(ref uint value)
        {
            int v = 0;
            Serial(ref v);
            value = (uint)v;
        }
    }
}
