// Stands in for the game's server (game server): its calendar, the day that daily tasks, liveness, login rewards and timed activities count by (day 0 the day the server opened); the GM command "addDay" moves it on.
using System;

namespace GameServer
{
    public static class Calendar
    {
        static readonly DateTime sOpened = DateTime.Today;
        static int sSkipped;

        /// <summary>The server's days since it opened (0 the first day).</summary>
        public static int Today { get { return (DateTime.Today - sOpened).Days + sSkipped; } }

        /// <summary>Runs for each logged-in character when the day changes, after the change.</summary>
        public static event Action<GameConnection> NewDay;

        /// <summary>The calendar goes days on; each character in the world starts its new day.</summary>
        public static void Skip(int days)
        {
            sSkipped += days;
            foreach (GameConnection c in GameConnection.Sessions)
            {
                if (c.Character != null)
                    NewDay?.Invoke(c);
            }
        }
    }
}
