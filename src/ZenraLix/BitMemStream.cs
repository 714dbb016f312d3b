using System;
using System.IO;
using System.Net;
using System.Text;

namespace ZenraLix
{
    /// <summary>
    /// Bit-packed message stream. The same Serial call writes a value or reads it back, as
    /// IsReading says. Values are packed most significant bit first with no alignment (a bool is
    /// one bit); multi-byte values are thus big-endian. The buffer keeps 4 bytes in front of the
    /// data for the frame's size, which FixMsg writes.
    /// </summary>
    public class BitMemStream : IStream
    {
        private const int HEADER = 4;

        private byte[] _Buffer = new byte[HEADER + 256];
        private int _BitPos;
        private int _Length;
        private bool _IsReading;

        public BitMemStream(bool isReading = false)
        {
            _IsReading = isReading;
        }

        public bool IsReading
        {
            get { return _IsReading; }
        }

        /// <summary>
        /// The whole buffer: the 4 size bytes, then the data.
        /// </summary>
        public byte[] Buffer()
        {
            return _Buffer;
        }

        /// <summary>
        /// Data bytes: those loaded when reading, those written so far when writing.
        /// </summary>
        public uint Length()
        {
            return _IsReading ? (uint)_Length : (uint)((_BitPos + 7) >> 3);
        }

        public int GetPosInBit()
        {
            return _BitPos;
        }

        /// <summary>
        /// Empties the stream.
        /// </summary>
        public void Reset()
        {
            _BitPos = 0;
            _Length = 0;
        }

        /// <summary>
        /// Goes back to the first bit and keeps the data.
        /// </summary>
        public void Clear()
        {
            _BitPos = 0;
        }

        /// <summary>
        /// Writing to reading: what was written is read from its start. Reading to writing: the
        /// next writes append to the data.
        /// </summary>
        public void Invert()
        {
            if (_IsReading)
            {
                _BitPos = _Length * 8;
            }
            else
            {
                _Length = (_BitPos + 7) >> 3;
                _BitPos = 0;
            }
            _IsReading = !_IsReading;
        }

        public void LoadBytes(byte[] bytes, int offset, int length)
        {
            _BitPos = 0;
            Reserve(length * 8);
            System.Buffer.BlockCopy(bytes, offset, _Buffer, HEADER, length);
            _Length = length;
        }

        /// <summary>
        /// Makes room for size data bytes and returns the buffer to copy them in at offset 4.
        /// </summary>
        public byte[] BufferToFill(uint size)
        {
            _BitPos = 0;
            Reserve((int)size * 8);
            _Length = (int)size;
            return _Buffer;
        }

        /// <summary>
        /// Writes the data size, big-endian, in the 4 bytes before the data.
        /// </summary>
        public void FixMsg()
        {
            int size = IPAddress.HostToNetworkOrder((int)Length());
            System.Buffer.BlockCopy(BitConverter.GetBytes(size), 0, _Buffer, 0, HEADER);
        }

        private void Reserve(int bits)
        {
            int need = HEADER + ((_BitPos + bits + 7) >> 3);
            if (need > _Buffer.Length)
            {
                Array.Resize(ref _Buffer, Math.Max(need, _Buffer.Length * 2));
            }
        }

        private ulong SerialBits(ulong value, int nbits)
        {
            if (_IsReading)
            {
                if (_BitPos + nbits > _Length * 8)
                {
                    throw new EndOfStreamException("BitMemStream: read past the end");
                }
                value = 0;
                for (int i = 0; i < nbits; ++i, ++_BitPos)
                {
                    value = (value << 1) | (uint)((_Buffer[HEADER + (_BitPos >> 3)] >> (7 - (_BitPos & 7))) & 1);
                }
                return value;
            }
            Reserve(nbits);
            for (int i = nbits - 1; i >= 0; --i, ++_BitPos)
            {
                int index = HEADER + (_BitPos >> 3);
                byte mask = (byte)(0x80 >> (_BitPos & 7));
                if (((value >> i) & 1) != 0)
                    _Buffer[index] |= mask;
                else
                    _Buffer[index] &= (byte)~mask;
            }
            return value;
        }

        public void Serial(ref bool b)
        {
            b = SerialBits(b ? 1u : 0u, 1) != 0;
        }

        public void SerialBit(ref bool b)
        {
            Serial(ref b);
        }

        public void Serial(ref byte b)
        {
            b = (byte)SerialBits(b, 8);
        }

        public void Serial(ref sbyte b)
        {
            b = (sbyte)SerialBits((byte)b, 8);
        }

        public void Serial(ref short b)
        {
            b = (short)SerialBits((ushort)b, 16);
        }

        public void Serial(ref ushort b)
        {
            b = (ushort)SerialBits(b, 16);
        }

        public void Serial(ref int b)
        {
            b = (int)SerialBits((uint)b, 32);
        }

        public void Serial(ref uint b)
        {
            b = (uint)SerialBits(b, 32);
        }

        /// <summary>
        /// The low nbits of value. Reading with resetValue false ors the bits into value.
        /// </summary>
        public void Serial(ref uint value, int nbits, bool resetValue = true)
        {
            uint read = (uint)SerialBits(value, nbits);
            if (_IsReading)
            {
                value = resetValue ? read : value | read;
            }
        }

        public void SerialAndLog(ref uint value, int nbits)
        {
            Serial(ref value, nbits);
        }

        public void Serial(ref long b)
        {
            b = (long)SerialBits((ulong)b, 64);
        }

        public void Serial(ref ulong value, bool resetValue = true)
        {
            ulong read = SerialBits(value, 64);
            if (_IsReading)
            {
                value = resetValue ? read : value | read;
            }
        }

        public void SerialUInt64(ref ulong b)
        {
            b = SerialBits(b, 64);
        }

        public void Serial(ref float b)
        {
            b = BitConverter.Int32BitsToSingle((int)SerialBits((uint)BitConverter.SingleToInt32Bits(b), 32));
        }

        public void Serial(ref double b)
        {
            b = BitConverter.Int64BitsToDouble((long)SerialBits((ulong)BitConverter.DoubleToInt64Bits(b), 64));
        }

        /// <summary>
        /// UTF-8: the byte count (32 bits), then the bytes.
        /// </summary>
        public void Serial(ref string s)
        {
            byte[] bytes = _IsReading ? null : Encoding.UTF8.GetBytes(s ?? string.Empty);
            uint size = _IsReading ? 0 : (uint)bytes.Length;
            SerialBufferWithSize(ref bytes, 0, ref size);
            if (_IsReading)
            {
                s = Encoding.UTF8.GetString(bytes, 0, (int)size);
            }
        }

        /// <summary>
        /// UTF-16: the char count (32 bits), then 16 bits a char.
        /// </summary>
        public void SerialUnicodeString(ref string s)
        {
            uint count = _IsReading ? 0 : (uint)(s ?? string.Empty).Length;
            Serial(ref count);
            if (_IsReading)
            {
                char[] chars = new char[count];
                for (int i = 0; i < chars.Length; ++i)
                {
                    chars[i] = (char)SerialBits(0, 16);
                }
                s = new string(chars);
            }
            else
            {
                for (int i = 0; i < count; ++i)
                {
                    SerialBits(s[i], 16);
                }
            }
        }

        /// <summary>
        /// The stream's bytes with their count (32 bits) first.
        /// </summary>
        public void Serial(ref MemoryStream ms)
        {
            byte[] bytes = _IsReading ? null : ms.ToArray();
            uint size = _IsReading ? 0 : (uint)bytes.Length;
            SerialBufferWithSize(ref bytes, 0, ref size);
            if (_IsReading)
            {
                ms.SetLength(0);
                ms.Write(bytes, 0, (int)size);
                ms.Position = 0;
            }
        }

        public void SerialBuffer(ref byte[] buffer, int offset, uint size)
        {
            for (int i = 0; i < size; ++i)
            {
                buffer[offset + i] = (byte)SerialBits(buffer[offset + i], 8);
            }
        }

        /// <summary>
        /// size (32 bits), then size bytes of buffer from offset. Reading makes buffer big enough.
        /// </summary>
        public void SerialBufferWithSize(ref byte[] buffer, int offset, ref uint size)
        {
            Serial(ref size);
            if (_IsReading && (buffer == null || buffer.Length < offset + size))
            {
                Array.Resize(ref buffer, offset + (int)size);
            }
            SerialBuffer(ref buffer, offset, size);
        }

        /// <summary>
        /// A protobuf message as its byte count (32 bits), then its bytes.
        /// </summary>
        public T ReadPB<T>()
        {
            MemoryStream ms = new MemoryStream();
            Serial(ref ms);
            return ProtoBuf.Serializer.Deserialize<T>(ms);
        }

        public void WirtePB<T>(T pb)
        {
            MemoryStream ms = new MemoryStream();
            ProtoBuf.Serializer.Serialize<T>(ms, pb);
            Serial(ref ms);
        }
    }
}
