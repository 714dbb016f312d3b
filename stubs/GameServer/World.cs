// Stands in for the game's servers (login service and game server): keeps what they share (settings, msg names, sheet ids, addresses, clock, lock).
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    public static class World
    {
        public static readonly object Lock = new object();
        public static Settings Settings;
        public static MsgNames Names;
        /// <summary>The client's StreamingAssets/DataAndroid folder.</summary>
        public static string DataDir;
        /// <summary>"http://127.0.0.1:port" of the login service.</summary>
        public static string HttpAddress;
        /// <summary>"127.0.0.1:port" of the game server.</summary>
        public static string GameAddress;

        private static readonly Dictionary<string, uint> sSheetIds = new Dictionary<string, uint>();
        private static readonly long sStart = Environment.TickCount64;

        /// <summary>Milliseconds since the server started.</summary>
        public static uint Tick { get { return (uint)(Environment.TickCount64 - sStart); } }

        public static void Load(Settings settings, string assets)
        {
            Settings = settings;
            string data = DataDir = Path.Combine(assets, "StreamingAssets", "DataAndroid");
            Names = new MsgNames(Path.Combine(data, "config.ab", "data", "msg.xml"));
            foreach (string line in File.ReadAllLines(Path.Combine(data, "sheet.ab", "data", "sheet_index.txt")))
            {
                string[] parts = line.Split(' ', 2, StringSplitOptions.TrimEntries);
                if (parts.Length == 2 && uint.TryParse(parts[0], out uint id))
                    sSheetIds[parts[1]] = id;
            }
            foreach (string sheet in settings.RaceSheets)
            {
                if (SheetId(sheet) == 0)
                    Console.Error.WriteLine("warning: sheet " + sheet + " is not in sheet_index.txt");
            }
        }

        /// <summary>The sheet's id in sheet_index.txt, 0 when it is not there.</summary>
        public static uint SheetId(string name)
        {
            return sSheetIds.TryGetValue(name, out uint id) ? id : 0;
        }
    }
}
