/*
 * Keeps the user's trial-run state from server messages. OnReceiveShilianInfo sets both values
 * straight from the stream. The two result messages carry a one-byte code, and OnResult maps that
 * code to the running or free state.
 */
using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// The trial run (SHILIAN_RUSH) as the server tells it: the highest wave reached and whether a
    /// rush is running.
    /// </summary>
    class ShilianRushManager : Singleton<ShilianRushManager>
    {
        /// <summary>
        /// Written straight from the stream in OnReceiveShilianInfo; nothing else changes it apart
        /// from Clear.
        /// </summary>
        private byte mHighestWave = 0;
        private ShilianRushStatu mStatus = ShilianRushStatu.IsFree;

        public void Clear()
        {
            mHighestWave = 0;
            mStatus = ShilianRushStatu.IsFree;
        }

        public void OnUpdate()
        {
        }

        public byte GetHighestWave()
        {
            return mHighestWave;
        }

        // status, then the highest wave
        public void OnReceiveShilianInfo(ref BitMemStream bms)
        {
            // The status is read into a byte first and cast afterwards, while the wave is read
            // directly into the field, keeping the stream order status then wave.
            byte status = 0;
            bms.Serial(ref status);
            bms.Serial(ref mHighestWave);
            mStatus = (ShilianRushStatu)status;
        }

        public void OnReceiveShilianResult(ref BitMemStream bms)
        {
            OnResult(ReadResult(ref bms));
        }

        public void OnReceiveClearResult(ref BitMemStream bms)
        {
            OnResult(ReadResult(ref bms));
        }

        /// <summary>
        /// Both result messages share this one-byte layout and the same handling.
        /// </summary>
        CShilianRushResultCode ReadResult(ref BitMemStream bms)
        {
            byte code = 0;
            bms.Serial(ref code);
            return (CShilianRushResultCode)code;
        }

        void OnResult(CShilianRushResultCode code)
        {
            // RushBegin marks a rush as running, and RushEnd or ClaerTimeOk marks it free. Any
            // other code leaves the status as it was.
            if (code == CShilianRushResultCode.RushBegin)
            {
                mStatus = ShilianRushStatu.IsInRush;
            }
            else if (code == CShilianRushResultCode.RushEnd || code == CShilianRushResultCode.ClaerTimeOk)
            {
                mStatus = ShilianRushStatu.IsFree;
            }
        }
    }
}
