/*
 * Pairs a pet id with a position that stays -1 until it is set, as a plain settable data record.
 */
using UnityEngine;
using ZentaRix;

namespace FenteDex
{
    internal class PetMemberInfo
    {
        private ulong _PetId;
        private int _Position = -1;

        public ulong PetId
        {
            get { return _PetId; }
            set { _PetId = value; }
        }

        public int Position
        {
            get { return _Position; }
            set { _Position = value; }
        }

    }
}
