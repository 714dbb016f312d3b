/*
 * Requests the line count from the server and handles two stream replies. A count reply stores the
 * value in mLines and opens the PBa_branch window. A new-line reply reads one byte and forwards it
 * through GEFLUSHNEWLINE without storing it.
 */
using UnityEngine;
using FenteDex;
using Common;

public class ServerBranchManager : Singleton<ServerBranchManager>
{
    public uint mLines = 0;

    public void GetBranchNum()
    {
        T3MsgHandle.MsgBranchCast.SendToGetLineNum();
    }

    public void OnGetLineNum(ref ZenraLix.BitMemStream stream)
    {
        if (stream == null)
        {
            return;
        }
        // Seeded with 1 before Serial reads the uint from the stream. clear puts back the same
        // value, not the field's initial 0.
        mLines = 1;
        stream.Serial(ref mLines);

        ClientEvent evt = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEShowWindow);
        if (evt != null)
        {
            evt.SetID(GameEventID.GEShowWindow);
            evt.AddParameter("PBa_branch");
        }
    }

    public void OnNewLine(ref ZenraLix.BitMemStream stream)
    {
        if (stream == null)
        {
            return;
        }
        byte tempLine = 1;
        stream.Serial(ref tempLine);

        ClientEvent evt = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFLUSHNEWLINE);
        if (evt != null)
        {
            evt.SetID(GameEventID.GEFLUSHNEWLINE);
            evt.AddParameter(tempLine);
        }
    }

    public void clear()
    {
        mLines = 1;
    }
}
