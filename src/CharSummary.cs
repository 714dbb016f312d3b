/*
 * Holds one character's summary for a character list and moves it through a BitMemStream field by
 * field. Serial makes the same ref call for each field, so the order of the calls is the record's
 * bit layout. A few fields are not serialized on their own but are copied from another field.
 */
using Common;
using ZenraLix;
using FenteDex;
using UnityEngine;

public class CharSummary
{
    public string Name = string.Empty;
    public uint MainLand;
    public int People;
    public uint Location;
    public uint Level;
    public uint SheetID;
    public int Title;
    public byte CharacterSlot;
    public bool InRingSession;
    public bool HasEditSession;
    public bool InNewbieland;
    public int PosX;
    public int PosY;
    public int PosZ;
    public uint RoleID;
    public TLoginState LoginState;
    public int DeleteCountDown;
    public bool IsNewPlayer;
    public VisualPropertyInfo.UnionVPA VisualPropA = new VisualPropertyInfo.UnionVPA(); //视觉属性A
    public VisualPropertyInfo.UnionVPB VisualPropB = new VisualPropertyInfo.UnionVPB();//视觉属性B
    public VisualPropertyInfo.UnionVPC VisualPropC = new VisualPropertyInfo.UnionVPC();//视觉属性C

    /// <summary>
    /// MainLand is serialized first, and the visual unions go between Level and SheetID. Moving any
    /// call shifts every later field.
    /// </summary>
    public void Serial(ref BitMemStream stream)
    {
        stream.Serial(ref MainLand);
        // LoginState has no slot of its own in the stream. It is cast from the same number just
        // placed in MainLand.
        LoginState = (TLoginState)MainLand;
        stream.SerialUnicodeString(ref Name);
        stream.Serial(ref People);
        stream.Serial(ref Location);
        stream.Serial(ref Level);

        // A property can't be passed by ref. So each union's 64-bit value goes through a local,
        // and the result is stored back into the union after the call.
        ulong vpInfo = VisualPropA.VProperty64;
        stream.Serial(ref vpInfo, true);
        VisualPropA.VProperty64 = vpInfo;

        ulong vpInfo2 = VisualPropB.VProperty64;
        stream.Serial(ref vpInfo2, true);
        VisualPropB.VProperty64 = vpInfo2;

        ulong vpInfo3 = VisualPropC.VProperty64;
        stream.Serial(ref vpInfo3, true);
        VisualPropC.VProperty64 = vpInfo3;


        stream.Serial(ref SheetID);
        stream.Serial(ref Title);

        stream.Serial(ref CharacterSlot);
        stream.Serial(ref InRingSession);
        stream.Serial(ref HasEditSession);
        stream.Serial(ref InNewbieland);
        stream.Serial(ref PosX);
        stream.Serial(ref PosY);
        stream.Serial(ref PosZ);
        // DeleteCountDown has no slot in the stream either. It takes the PosZ value that was just
        // serialized.
        DeleteCountDown = PosZ;
        stream.Serial(ref RoleID);
    }
}
