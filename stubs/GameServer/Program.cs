// Stands in for the game's servers (login service and game server) as one program on 127.0.0.1; keeps nothing itself.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace GameServer
{
    /// <summary>
    /// Ports from settings.json, overridden by --http-port N --game-port N (0 = a free port);
    /// --assets DIR is the client's Assets folder. Once listening it prints both ports on one line
    /// and runs until standard input closes.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Settings settings = Settings.Load(Path.Combine(AppContext.BaseDirectory, "settings.json"));
            settings.HttpPort = IntOption(args, "--http-port") ?? settings.HttpPort;
            settings.GamePort = IntOption(args, "--game-port") ?? settings.GamePort;
            int i = Array.IndexOf(args, "--assets");
            World.Load(settings, i >= 0 && i + 1 < args.Length ? Path.GetFullPath(args[i + 1]) : FindAssets());

            TcpListener http = new TcpListener(IPAddress.Loopback, settings.HttpPort);
            TcpListener game = new TcpListener(IPAddress.Loopback, settings.GamePort);
            http.Start();
            game.Start();
            int httpPort = ((IPEndPoint)http.LocalEndpoint).Port;
            int gamePort = ((IPEndPoint)game.LocalEndpoint).Port;
            World.HttpAddress = "http://127.0.0.1:" + httpPort;
            World.GameAddress = "127.0.0.1:" + gamePort;
            Http.Start(http);
            GameConnection.Start(game);
            Console.WriteLine("listening http 127.0.0.1:" + httpPort + " game 127.0.0.1:" + gamePort);
            Console.Out.Flush();

            while (Console.In.Read() >= 0)
            {
            }
            return 0;
        }

        static int? IntOption(string[] args, string name)
        {
            int i = Array.IndexOf(args, name);
            return i >= 0 && i + 1 < args.Length ? int.Parse(args[i + 1]) : (int?)null;
        }

        // The Assets folder of the checkout that the server runs from.
        static string FindAssets()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets")))
                        return Path.Combine(d.FullName, "Assets");
                }
            }
            return Path.GetFullPath("Assets");
        }
    }
}
