/*
 * Holds one debris entry, a sheet id and a count, which Serial reads from a server stream in that
 * order: sheet id first, then count.
 */
using ZenraLix;
using UnityEngine;

namespace FenteDex
{
    class DebrisInfo
    {
        //碎片sheet 
        uint _SheetId;

        //数量
        int _Count;

        public DebrisInfo() { }

        public void Serial(ref ZenraLix.BitMemStream stream)
        {
            stream.Serial(ref _SheetId);
            stream.Serial(ref _Count);
        }

        public uint SheetId { get { return _SheetId; } }
        public int  Count   { get { return _Count;   } }
    }
}
