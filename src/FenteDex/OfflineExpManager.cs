/*
 * Keeps a per-day list of offline experience values read from a network stream, plus the index of
 * the selected day. reveiveOfflineExpInfo rebuilds the list from a one-byte count followed by that
 * many ints, then raises GEOfflineExpChange so listeners can refresh. Readers then pick one value
 * by the selected index.
 */
using Common;
using System.Collections.Generic;

//离线经验管理器
namespace FenteDex
{
    class OfflineExpManager : Singleton<OfflineExpManager>
    {
        /// <summary>
        /// Values are stored in message order, so position n is the entry that mCurrentDayIndex n
        /// selects.
        /// </summary>
        private List<int> mOfflineExpInfo = new List<int>();
        
        //当前已选经验的天数标志
        private byte mCurrentDayIndex = 0;

        public void reveiveOfflineExpInfo(ref ZenraLix.BitMemStream stream)
        {
            DebugLog.Log("receive something for offline exp ");
            byte size = 0;
            // The count is a single byte, so one message carries at most 255 values.
            stream.Serial(ref size);

            // Clearing first makes each message replace the previous list rather than append to
            // it.
            mOfflineExpInfo.Clear();

            for (int index = 0; index < size; ++index)
            {
                int value = 0;
                stream.Serial(ref value);
                mOfflineExpInfo.Add(value);
            }

            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEOfflineExpChange);
        }

        public List<int> GetOfflineExpList()
        {
            // Returns the field itself, so callers see later rebuilds and can change the stored
            // list.
            return mOfflineExpInfo;
        }

        public byte GetOfflineDayCount()
        {
            byte count = (byte)(mOfflineExpInfo == null ? 0 : mOfflineExpInfo.Count);
            return count;
        }

        //当前离线经验天数
        public byte GetCurrentDayIndex()
        {
            return mCurrentDayIndex;
        }

        //设置当前离线经验天数
        public void SetCurrentDayIndex(byte index)
        {
            // No range check here; an index past the list makes GetCurrentExpValue return 0.
            mCurrentDayIndex = index;
        }

        //当前所选择天数的经验数值
        public int GetCurrentExpValue()
        {
            // With two stored values and index 2, the Count <= index test sends this to the 0
            // branch.
            if ((null == mOfflineExpInfo)
                || (mOfflineExpInfo.Count <= mCurrentDayIndex))
            {
                return 0;
            }
            else
            {
                return mOfflineExpInfo[mCurrentDayIndex];
            }
        }

        public byte GetOfflinExpCount()
        {
            byte count = (byte)(mOfflineExpInfo == null ? 0 : mOfflineExpInfo.Count);
            return count;
        }
    }
}
