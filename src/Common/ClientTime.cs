using System;

namespace Common
{
    /// <summary>
    /// Client and server clocks in milliseconds. The server tick comes with each visual property
    /// update; between updates it runs on with the client's clock.
    /// </summary>
    public class ClientTime : FenteDex.RealSingleton<ClientTime>
    {
        private uint mServerTick;
        private uint mTickAtServerTick;

        public uint TickTime
        {
            get { return (uint)(UnityEngine.Time.realtimeSinceStartup * 1000f); }
        }

        public uint SynServerTick
        {
            get { return mServerTick + (TickTime - mTickAtServerTick); }
        }

        public void UpdateCurClientTick(uint serverTick)
        {
            mServerTick = serverTick;
            mTickAtServerTick = TickTime;
        }

        public void Clear()
        {
            UpdateCurClientTick(0);
        }

        public static uint GetSecondsSince1970()
        {
            return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>Local date and time of seconds since 1970 (UTC).</summary>
        public static DateTime GetDataTime(uint secondsSince1970)
        {
            return DateTimeOffset.FromUnixTimeSeconds(secondsSince1970).LocalDateTime;
        }
    }
}
