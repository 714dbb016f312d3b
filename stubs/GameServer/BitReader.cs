// Stands in for the game's server (game server): reads the client's bit packing (MSB first, no alignment); keeps nothing.
using System.IO;
using System.Text;

namespace GameServer
{
    public class BitReader
    {
        private readonly byte[] mBytes;
        private int mBitPos;

        public BitReader(byte[] bytes)
        {
            mBytes = bytes;
        }

        public int BitsLeft { get { return mBytes.Length * 8 - mBitPos; } }

        public ulong Bits(int count)
        {
            if (count > BitsLeft)
                throw new EndOfStreamException("read past the end of the message");
            ulong value = 0;
            for (int i = 0; i < count; ++i, ++mBitPos)
                value = (value << 1) | (uint)((mBytes[mBitPos >> 3] >> (7 - (mBitPos & 7))) & 1);
            return value;
        }

        public bool Bool() { return Bits(1) != 0; }
        public byte U8() { return (byte)Bits(8); }
        public ushort U16() { return (ushort)Bits(16); }
        public uint U32() { return (uint)Bits(32); }
        public int S32() { return (int)(uint)Bits(32); }
        public ulong U64() { return Bits(64); }
        public long S64() { return (long)Bits(64); }

        public byte[] Bytes(int count)
        {
            if (count < 0 || count * 8L > BitsLeft)
                throw new EndOfStreamException("read past the end of the message");
            byte[] bytes = new byte[count];
            for (int i = 0; i < count; ++i)
                bytes[i] = U8();
            return bytes;
        }

        public byte[] Buffer() { return Bytes((int)U32()); }

        public string String() { return Encoding.UTF8.GetString(Buffer()); }

        public string Unicode()
        {
            uint count = U32();
            if (count * 16L > BitsLeft)
                throw new EndOfStreamException("read past the end of the message");
            char[] chars = new char[count];
            for (int i = 0; i < chars.Length; ++i)
                chars[i] = (char)Bits(16);
            return new string(chars);
        }
    }
}
