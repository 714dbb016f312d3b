global using ClientEvent = FenteDex.ClientEvent;

using System;
using System.Collections.Generic;
using System.Globalization;
using Common;

namespace FenteDex
{
    /// <summary>
    /// One queued event (many files name it bare, through the alias above): its id, its
    /// parameters in the order added, and the game time before which it is not dispatched.
    /// </summary>
    public class ClientEvent
    {
        private GameEventID mID;
        private List<object> mParams = new List<object>();
        public float mActiveTime;

        public ClientEvent(GameEventID id)
        {
            mID = id;
        }

        public void SetID(GameEventID id)
        {
            mID = id;
        }

        public GameEventID GetID()
        {
            return mID;
        }

        /// <summary>Dispatched no sooner than this many seconds from now.</summary>
        public void SetTimeLapse(float seconds)
        {
            mActiveTime = UnityEngine.Time.time + seconds;
        }

        /// <summary>Dispatched no sooner than this game time.</summary>
        public void SetTimelock(float time)
        {
            mActiveTime = time;
        }

        public void AddParameter(object param)
        {
            mParams.Add(param);
        }

        public int GetParametersCout()
        {
            return mParams.Count;
        }

        public T GetParameter<T>(int index)
        {
            T value = default(T);
            GetParameter(ref value, index);
            return value;
        }

        /// <summary>
        /// Leaves value as it is when there is no such parameter. A parameter of another type is
        /// converted (config events carry their numbers as text).
        /// </summary>
        public bool GetParameter<T>(ref T value, int index)
        {
            if (index < 0 || index >= mParams.Count)
                return false;
            object p = mParams[index];
            Type t = typeof(T);
            if (p == null || p is T)
                value = (T)p;
            else if (t.IsEnum)
                value = (T)(p is string ? Enum.Parse(t, (string)p) : Enum.ToObject(t, p));
            else
                value = (T)Convert.ChangeType(p, t, CultureInfo.InvariantCulture);
            return true;
        }

        public bool GetParameterBool(ref bool value, int index) { return GetParameter(ref value, index); }
        public bool GetParameterByte(ref byte value, int index) { return GetParameter(ref value, index); }
        public bool GetParameterFloat(ref float value, int index) { return GetParameter(ref value, index); }
        public bool GetParameterInt32(ref int value, int index = 0) { return GetParameter(ref value, index); }
        public bool GetParameterInt64(ref long value, int index) { return GetParameter(ref value, index); }
        public bool GetParameterUInt32(ref uint value, int index) { return GetParameter(ref value, index); }
        public bool GetParameterUInt64(ref ulong value, int index) { return GetParameter(ref value, index); }
        public bool GetParameterString(ref string value, int index) { return GetParameter(ref value, index); }
    }
}
