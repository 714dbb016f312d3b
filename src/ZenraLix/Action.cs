/*
 * Defines the base action type and the factory that writes and reads its header. A header is a
 * flag bit followed by either a 2-bit code (codes below 4) or an 8-bit code. Size adds those 3 or
 * 9 bits to the action's own bit count. Unpack reads the header, lets Create choose an instance,
 * then lets that instance read its own body.
 */
using System;

namespace ZenraLix
{
public class Action
{
  public const byte INVALID_SLOT = byte.MaxValue;
  public const byte ACTION_POSITION_CODE = 0;
  public const byte ACTION_GENERIC_CODE = 1;
  public const byte ACTION_PROTO_CODE = 2;
  public const byte ACTION_SINT64 = 3;
  public const byte ACTION_RPC_CODE = 4;
  public const byte ACTION_NAME_STRING = 6;
  public const byte ACTION_DISCONNECTION_CODE = 11;
  public const byte ACTION_LOGIN_CODE = 13;
  public const byte ACTION_TARGET_SLOT_CODE = 40;
  public const byte ACTION_TARGET_POS = 50;
  public uint _Timeout;
  public uint _GameCycle;
  private byte _Code;
  protected byte _Slot = Action.INVALID_SLOT;
  private uint _Priority = 1;

  public Action(byte typeCode)
  {
    this._Code = typeCode;
  }

  public byte Code
  {
    get { return _Code; }
    set { _Code = value; }
  }

  public byte Slot
  {
    get { return _Slot; }
    set { _Slot = value; }
  }

  public virtual uint Size()
  {
    return 0;
  }

  public uint Priority
  {
    get { return _Priority; }
  }

  public virtual void Reset()
  {
  }

  public virtual void Serial(ref IStream stream)
  {
  }

  public virtual void Pack(ref BitMemStream to)
  {
  }

  public virtual void Unpack(ref BitMemStream from)
  {
  }

  public virtual bool IsContinuous()
  {
    return false;
  }
}

public class ActionFactory
{
  public ActionFactory()
  {
  }

  private static ActionGeneric GenericAct = new ActionGeneric();
  private static ActionPosition PositionAct = new ActionPosition();
  private static ActionSint64 Sint64Act = new ActionSint64();
  private static ActionString NameString = new ActionString();

  public static uint Size(Action action)
  {
    uint size;
    // Example: a generic action with a 10-byte message costs 3 + (4 + 10) * 8 = 115 bits.
    if (action.Code < 4)
    {
      size = 3;
    }
    else
    {
      size = 1 + 8;
    }
    return size + action.Size();
  }

  public static void Pack(Action action, ref BitMemStream message)
  {
    if (action.Code < 4)
    {
      bool packed = true;
      uint codeWord = action.Code;
      message.Serial(ref packed);
      // Only codes 0 to 3 fit in the 2 bits written here, which is why the branch tests Code < 4.
      message.SerialAndLog(ref codeWord,2);
    }
    else
    {
      // Codes 4 and above are marked with a false flag and written as a full byte.
      bool full = false;
      byte typeCode = action.Code;
      message.Serial(ref full);
      message.Serial(ref typeCode);
    }
    action.Pack(ref message);
  }

  public static Action Unpack(ref BitMemStream message)
  {
    Action pAction = null;
    // At least 8 bits must remain; otherwise no action is read and null is returned.
    if ((message.Length() * 8 - message.GetPosInBit()) >= 8)
    {
      byte typeCode = 0;
      bool packed = false;
      message.Serial(ref packed);
      if (packed)
      {
        uint codeWord = 0;
        message.Serial(ref codeWord, 2,true);
        typeCode = (byte)codeWord;
      }
      else
      {
        message.Serial(ref typeCode);
      }
      pAction = Create(Action.INVALID_SLOT,typeCode);
      if (pAction != null)
      {
        pAction.Unpack(ref message);
      }
    }
    return pAction;
  }

  /// <summary>
  /// 根据typeCode创建不同类型的action
  /// </summary>
  /// <param name="slot"></param>
  /// <param name="code"></param>
  /// <returns></returns>
  public static Action Create(byte slot,byte code)
  {
    // Each call returns one of four shared static instances after Reset. A second Create for the
    // same kind therefore reuses and clears the object the first call returned.
    Action act = null;
    switch (code)
    {
      case Action.ACTION_GENERIC_CODE:
        GenericAct.Reset();
        act = GenericAct;
        break;
      case Action.ACTION_POSITION_CODE:
          PositionAct.Reset();
          act = PositionAct;
        break;
      case Action.ACTION_SINT64:
        {
          act = Sint64Act;
          if (act != null)
          {
            (act as ActionSint64).Reset();
            (act as ActionSint64).SetNbBits(code);
          }
        }
        break;
      case Action.ACTION_NAME_STRING:
        {
          NameString.Reset();
          act = NameString;
        }
        break;
      // Any code without its own case, including ACTION_PROTO_CODE and ACTION_RPC_CODE, gets the
      // shared ActionSint64 with SetNbBits given that code.
      default:
        {
          act = Sint64Act;
          if (act != null)
          {
            (act as ActionSint64).Reset();
            (act as ActionSint64).SetNbBits(code);
          }
        }
        break;
    }
    if (act != null)
    {
      act.Slot = slot;
    }
    return act;
  }
}
}
