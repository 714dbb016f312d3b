// Stands in for the game's server (game server): writes the client's bit packing (MSB first, no alignment); keeps nothing.
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
    public class BitWriter
    {
        private readonly List<byte> mBytes = new List<byte>();
        private int mBitPos;

        public void Bits(ulong value, int count)
        {
            for (int i = count - 1; i >= 0; --i, ++mBitPos)
            {
                if ((mBitPos & 7) == 0)
                    mBytes.Add(0);
                if (((value >> i) & 1) != 0)
                    mBytes[mBitPos >> 3] |= (byte)(0x80 >> (mBitPos & 7));
            }
        }

        public void Bool(bool b) { Bits(b ? 1u : 0u, 1); }
        public void U8(byte v) { Bits(v, 8); }
        public void U16(ushort v) { Bits(v, 16); }
        public void U32(uint v) { Bits(v, 32); }
        public void S32(int v) { Bits((uint)v, 32); }
        public void U64(ulong v) { Bits(v, 64); }
        public void S64(long v) { Bits((ulong)v, 64); }

        public void Bytes(byte[] bytes)
        {
            foreach (byte b in bytes)
                Bits(b, 8);
        }

        public void Buffer(byte[] bytes)
        {
            U32((uint)bytes.Length);
            Bytes(bytes);
        }

        public void String(string s)
        {
            Buffer(Encoding.UTF8.GetBytes(s ?? string.Empty));
        }

        public void Unicode(string s)
        {
            s = s ?? string.Empty;
            U32((uint)s.Length);
            foreach (char c in s)
                Bits(c, 16);
        }

        public byte[] ToArray()
        {
            return mBytes.ToArray();
        }
    }
}
