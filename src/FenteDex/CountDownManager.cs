/*
 * Keeps a list of countdowns that Update walks each frame. It calls a change callback whenever the
 * whole-second ceiling of the remaining time changes, and a final callback at zero. Each countdown
 * reads its own clock through Now, so real-time and game-time countdowns share one list.
 * RegisterCountDown returns the record itself, and that record is the handle CancleCountDown
 * takes. The other members turn seconds into clock strings and Unix times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// 倒计时：每帧（GameStateManager）更新，按秒回调剩余时间，到时回调一次后移除。
    /// GameClientTime按现实时间计，UnityEngineTime按游戏时间（Time.time）计。
    /// </summary>
    public class CountDownManager : Singleton<CountDownManager>
    {
        public enum TimeChangeType
        {
            Second,
        }

        public enum TimeType
        {
            UnityEngineTime,
            GameClientTime,
        }

        public delegate void TimeChange(float remainTime);
        public delegate void TimeUp();

        public class CountDonwRegisterInfo
        {
            public float mEndTime;
            public int mLastSecond;
            public TimeChange mOnChange;
            public TimeUp mOnTimeUp;
            public TimeType mTimeType;
        }

        private List<CountDonwRegisterInfo> mInfos = new List<CountDonwRegisterInfo>();

        private static float Now(TimeType type)
        {
            // Time.time follows the game's time scale and pauses with it; realtimeSinceStartup
            // does not.
            return type == TimeType.GameClientTime ? Time.realtimeSinceStartup : Time.time;
        }

        public CountDonwRegisterInfo RegisterCountDown(float time, TimeChange onChange, TimeUp onTimeUp, TimeChangeType changeType, float startDelay = 0f, TimeType timeType = TimeType.UnityEngineTime)
        {
            CountDonwRegisterInfo info = new CountDonwRegisterInfo();
            // The end time is absolute on the chosen clock. mLastSecond starts at the ceiling of
            // time without the delay, so during a delay the first Update sees a larger second and
            // reports it. For example, time 3 with startDelay 2 gives mLastSecond 3, and a first
            // remain near 5 then calls onChange with about 5.
            info.mEndTime = Now(timeType) + startDelay + time;
            info.mLastSecond = Mathf.CeilToInt(time);
            info.mOnChange = onChange;
            info.mOnTimeUp = onTimeUp;
            info.mTimeType = timeType;
            mInfos.Add(info);
            return info;
        }

        public void CancleCountDown(ref CountDonwRegisterInfo info)
        {
            mInfos.Remove(info);
            info = null;
        }

        public void Update()
        {
            // The loop walks backwards and rechecks Count, so it stays valid when a callback
            // cancels countdowns or registers new ones. New ones land past the current index and
            // wait for the next frame.
            for (int i = mInfos.Count - 1; i >= 0 && i < mInfos.Count; i--)
            {
                CountDonwRegisterInfo info = mInfos[i];
                float remain = info.mEndTime - Now(info.mTimeType);
                if (remain <= 0f)
                {
                    // The countdown is removed before its callbacks run, so a callback that
                    // cancels or re-registers cannot meet it again. The final onChange always
                    // receives exactly 0.
                    mInfos.Remove(info);
                    if (info.mOnChange != null) info.mOnChange(0f);
                    if (info.mOnTimeUp != null) info.mOnTimeUp();
                    continue;
                }
                // Example: registered with 2.5 seconds, mLastSecond is 3. A remain of 2.4 rounds
                // up to 3 and stays silent; a remain of 2.0 gives 2 and calls onChange with 2.0.
                int second = Mathf.CeilToInt(remain);
                if (second != info.mLastSecond)
                {
                    info.mLastSecond = second;
                    if (info.mOnChange != null) info.mOnChange(remain);
                }
            }
        }

        //现在的时间，1970年起的秒数
        public uint GetTimeNow()
        {
            return Common.ClientTime.GetSecondsSince1970();
        }

        public uint GetTimeNow(DateTime time)
        {
            // DateTimeOffset follows the DateTime's Kind: Utc values are read as UTC, Local and
            // Unspecified ones at the local offset. The seconds are then cast to uint.
            return (uint)new DateTimeOffset(time).ToUnixTimeSeconds();
        }

        //时:分:秒
        public string GetSecondMinuteHourStr(float seconds)
        {
            // Negative input shows as zero and fractions round up: 3725.2 becomes 3726, printed
            // 01:02:06. Hours are not wrapped.
            int s = Mathf.Max(0, Mathf.CeilToInt(seconds));
            return string.Format("{0:D2}:{1:D2}:{2:D2}", s / 3600, s / 60 % 60, s % 60);
        }

        //分:秒
        public string GetSecondMinuteStr(float seconds)
        {
            // Minutes are not folded into hours: 3600 seconds prints 60:00, and 125.1 rounds to
            // 126 and prints 02:06.
            int s = Mathf.Max(0, Mathf.CeilToInt(seconds));
            return string.Format("{0:D2}:{1:D2}", s / 60, s % 60);
        }
    }
}
