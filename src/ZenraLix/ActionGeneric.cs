/*
 * Carries an embedded BitMemStream message as an action body, stored as a length plus bytes. Size
 * counts 4 bytes plus the payload, in bits: a 10-byte message gives (4 + 10) * 8 = 112.
 */
using System;

namespace ZenraLix
{
public class ActionGeneric : Action
{
  public ActionGeneric()
      : base(Action.ACTION_GENERIC_CODE)
  {
      _Message = new BitMemStream();
      AllowExceedingMaxSize = false;
      _MessageLength = 0;
  }

  public bool AllowExceedingMaxSize;
  public BitMemStream _Message;
  private uint _MessageLength;

  public override uint Size()
  {
      return (4 + _MessageLength) * 8;
  }

  public virtual void Set(BitMemStream message)
  {
      _MessageLength = message.Length();
      _Message.Reset();
      if (!_Message.IsReading)
          _Message.Invert();
      _Message.LoadBytes(message.Buffer(), 4, (int)message.Length());
  }

  public static Action create()
  {
    return new ActionGeneric();
  }

  public override void Pack(ref BitMemStream to)
  {
      byte[] bytes = _Message.Buffer();
      to.SerialBufferWithSize(ref bytes,4,ref _MessageLength);
  }

  public static bool ServerSide = false;
  public override void Unpack(ref BitMemStream from)
  {
      _Message.Clear();
      if (!_Message.IsReading)
          _Message.Invert();
      uint size = 0;
      from.Serial(ref size);
      // The size is widened to long before multiplying by 8, so a declared size such as 0x20000000
      // cannot wrap to 0 in uint arithmetic. A size larger than the bits that remain throws
      // EndOfStreamException.
      if ((long)size * 8 > (long)(from.Length() * 8) - (long)from.GetPosInBit())
      {
          throw new System.IO.EndOfStreamException("Generic action size exceeds remaining message data");
      }
      _MessageLength = size;
      Byte[] buffer = _Message.BufferToFill(size);
      from.SerialBuffer(ref buffer, 4, size);

      _Message.Invert(); 
  }

  public override void Reset()
  {
      AllowExceedingMaxSize= false;
      _Message.Reset();
  }

  /// <summary>
  /// Returns the _Message field itself after Clear, so its content changes on the next Set or
  /// Unpack.
  /// </summary>
  public BitMemStream Get()
  {
      if (!_Message.IsReading)
          _Message.Invert();
      _Message.Clear();
      return _Message;
  }
}
}
