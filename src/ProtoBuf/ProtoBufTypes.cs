/*
 * Defines the protobuf-net enums and extension interfaces that serialization code shares. They
 * cover how numbers are encoded, how length prefixes are written, which members are picked up
 * implicitly, and per-member options. IExtensible hands out an IExtension, whose Begin and End
 * calls pass a Stream in pairs for appending and querying extra data.
 */
using System;
using System.IO;

namespace ProtoBuf
{
    public enum DataFormat
    {
        Default = 0,
        ZigZag,
        TwosComplement,
        FixedSize,
        Group
    }

    public interface IExtensible
    {
        IExtension GetExtensionObject(bool createIfMissing);
    }

    public interface IExtension
    {
        Stream BeginAppend();
        void EndAppend(Stream stream, bool commit);
        Stream BeginQuery();
        void EndQuery(Stream stream);
        int GetLength();
    }

    public enum ImplicitFields
    {
        None = 0,
        AllPublic,
        AllFields
    }

    /// <summary>
    /// Values are powers of two, so options combine by bitwise OR: Packed | Required is 3.
    /// </summary>
    [Flags]
    public enum MemberSerializationOptions
    {
        None = 0,
        Packed = 1,
        Required = 2,
        AsReference = 4,
        DynamicType = 8,
        OverwriteList = 16,
        AsReferenceHasValue = 32
    }

    public enum PrefixStyle
    {
        None = 0,
        Base128,
        Fixed32,
        Fixed32BigEndian
    }

    /// <summary>
    /// Numbers from Empty to String line up with System.TypeCode; types that TypeCode lacks start
    /// at 100.
    /// </summary>
    internal enum ProtoTypeCode
    {
        Empty = 0,
        Unknown = 1,
        Boolean = 3,
        Char,
        SByte,
        Byte,
        Int16,
        UInt16,
        Int32,
        UInt32,
        Int64,
        UInt64,
        Single,
        Double,
        Decimal,
        DateTime,
        String = 18,
        TimeSpan = 100,
        ByteArray,
        Guid,
        Uri,
        Type
    }

    internal enum TimeSpanScale
    {
        Days = 0,
        Hours,
        Minutes,
        Seconds,
        Milliseconds,
        Ticks,
        MinMax = 15
    }

    public enum WireType
    {
        None = -1,
        Variant = 0,
        Fixed64 = 1,
        String = 2,
        StartGroup = 3,
        EndGroup = 4,
        Fixed32 = 5,
        SignedVariant = 8
    }
}
