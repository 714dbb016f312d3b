/*
 * Packs a numeric property value in a bit width chosen per action code: SetNbBits looks the width
 * up in a static table, and Pack and Unpack share one Serial path, since BitMemStream either
 * writes or reads.
 */
namespace ZenraLix
{
    /// <summary>
    /// A numeric property value. Its width in bits depends on the action code, as registered by
    /// RegisterNumericProperties4Triton3.
    /// </summary>
    public class ActionSint64 : ContinuousAction
    {
        /// <summary>
        /// Indexed by the byte action code. An entry of 0 means unregistered.
        /// </summary>
        private static uint[] _PropertyBits = new uint[256];

        private long _Value;
        private uint _NbBits = 64;

        public ActionSint64()
            : base(Action.ACTION_SINT64)
        {
        }

        /// <summary>
        /// Every code that has no action class of its own is a 64-bit numeric property.
        /// </summary>
        public static void RegisterNumericProperties4Triton3()
        {
            for (int i = 0; i < _PropertyBits.Length; ++i)
            {
                _PropertyBits[i] = 64;
            }
        }

        public void SetNbBits(byte code)
        {
            Code = code;
            // A zero entry, such as before RegisterNumericProperties4Triton3 runs, falls back to
            // 64 bits.
            _NbBits = _PropertyBits[code] != 0 ? _PropertyBits[code] : 64;
        }

        public override uint Size()
        {
            return _NbBits;
        }

        public override void Reset()
        {
            _Value = 0;
        }

        public override long GetValue()
        {
            return _Value;
        }

        public override void Pack(ref BitMemStream to)
        {
            Serial(ref to);
        }

        public override void Unpack(ref BitMemStream from)
        {
            Serial(ref from);
        }

        private void Serial(ref BitMemStream stream)
        {
            // Above 32 bits, the high part goes in NbBits−32 bits, then all 32 low bits. For 64
            // bits that is 32 + 32, so the high word comes first on the wire.
            if (_NbBits > 32)
            {
                uint high = (uint)((ulong)_Value >> 32);
                uint low = (uint)_Value;
                stream.Serial(ref high, (int)_NbBits - 32);
                stream.Serial(ref low);
                _Value = (long)(((ulong)high << 32) | low);
            }
            else
            {
                // For 32 bits or fewer, a read widens the unsigned value, so _Value is never
                // negative here.
                uint value = (uint)_Value;
                stream.Serial(ref value, (int)_NbBits);
                _Value = value;
            }
        }
    }
}
