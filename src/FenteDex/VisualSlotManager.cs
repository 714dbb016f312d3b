/*
 * Holds visible equipment for each visual slot type, decoded from a byte stream into a list of
 * element lists indexed by slot. Load wraps the bytes in a MemStream, and Serial reads a count of
 * slot lists, each made of a count of Elements that carry an index and a sheet id. GetSheetID then
 * looks up the sheet for a slot and index and returns 0 when there is none.
 */
using System.Collections.Generic;
using SLOTTYPE;
using ZenraLix;

namespace FenteDex
{
    public class Element
    {
        public uint Index;
        public uint SheetId;

        public Element() {  }
        /// <summary>
        /// Reads Index before SheetId, so the stream must hold them in that order.
        /// </summary>
        public void Serial(ref MemStream S)
        {
            S.Serial(ref Index);
            S.Serial(ref SheetId);
        }
    }

    public class VisualSlotManager : Singleton<VisualSlotManager>
    {
        //按类型保存所有可视装备
        private List<List<Element>> VisualSlot = new List<List<Element>>();

        /// <summary>
        /// Scans the slot's list and returns the first element whose Index matches; no match also
        /// gives 0.
        /// </summary>
        public uint GetSheetID(EVisualSlot slot, int index)
        {
            //该类型可能没有可视装备
            if ((int)slot >= VisualSlot.Count)
                return 0;

            List<Element> eList = VisualSlot[(int)slot];
            for (int i = 0; i < eList.Count; i++)
            {
                if (eList[i].Index == index)
                    return eList[i].SheetId;
            }

            return 0;
        }

        private void Serial(ref MemStream S, ref List<Element> emtList)
        {
            int count = 0;
            S.Serial(ref count);
            for (int i = 0; i < count; i++)
            {
                Element e = new Element();
                e.Serial(ref S);
                emtList.Add(e);
            }
        }
        /// <summary>
        /// Decoded lists are appended after any already held, so Clear or Init must run before
        /// loading a new state for slot positions to start from zero.
        /// </summary>
        public void Serial(ref MemStream S)
        {
            int count = 0;
            S.Serial(ref count);
            for (int i = 0; i < count; i++)
            {
                List<Element> eList = new List<Element>();
                Serial(ref S, ref eList);
                VisualSlot.Add(eList);
            }
        }

        public void Init()
        {
            Clear();
        }

        public void Clear()
        {
            if (VisualSlot != null)
                VisualSlot.Clear();
        }

        public void Load(byte[] stream, int lengh)
        {
            if (stream == null || lengh == 0)
                return;

            MemStream S = new MemStream(stream, stream.Length, false);
            S.Move(-4);
            Serial(ref S);
        }
    }
}
