/*
 * Declares the serializer contracts. IProtoSerializer writes a value to a ProtoWriter and reads
 * one from a ProtoReader. IProtoTypeSerializer adds instance creation and lifecycle callbacks for
 * a whole type, and ISerializerProxy exposes an underlying serializer.
 */
using System;
using ProtoBuf.Meta;

namespace ProtoBuf.Serializers
{
    internal interface IProtoSerializer
    {
        Type ExpectedType { get; }
        void Write(object value, ProtoWriter dest);
        object Read(object value, ProtoReader source);
        bool RequiresOldValue { get; }
        bool ReturnsValue { get; }
    }

    internal interface IProtoTypeSerializer : IProtoSerializer
    {
        bool HasCallbacks(TypeModel.CallbackType callbackType);
        bool CanCreateInstance();
        object CreateInstance(ProtoReader source);
        void Callback(object value, TypeModel.CallbackType callbackType, SerializationContext context);
    }

    internal interface ISerializerProxy
    {
        IProtoSerializer Serializer { get; }
    }
}
