using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

// In-process tests share the engine stand-in's static world, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Client.Tests
{
    /// <summary>
    /// Runs the program as a user would: the server stand-ins on free ports, then the Player with a
    /// file of commands on its input, on a copy of Assets whose login-service address points at the
    /// server. Output is what the Player printed.
    /// </summary>
    public sealed class Harness : IDisposable
    {
        public static readonly string RepoRoot = FindRoot();
        public readonly string Assets;
        public readonly string Persistent;
        public int HttpPort { get; private set; }
        public int GamePort { get; private set; }
        readonly string mWork;
        Process mServer;
        int mOthers;

        public Harness()
        {
            mWork = Path.Combine(Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N"));
            Assets = Path.Combine(mWork, "Assets");
            Persistent = Path.Combine(mWork, "persistent");
            Copy(Path.Combine(RepoRoot, "Assets"), Assets);
            Directory.CreateDirectory(Persistent);
        }

        /// <summary>Starts the server stand-ins and points the client's config at them.</summary>
        public Harness StartServer()
        {
            mServer = Start("GameServer.dll", "--http-port 0 --game-port 0 --assets \"" + Path.Combine(RepoRoot, "Assets") + "\"");
            string line;
            while ((line = mServer.StandardOutput.ReadLine()) != null)
            {
                Match m = Regex.Match(line, @"listening http 127\.0\.0\.1:(\d+) game 127\.0\.0\.1:(\d+)");
                if (m.Success)
                {
                    HttpPort = int.Parse(m.Groups[1].Value);
                    GamePort = int.Parse(m.Groups[2].Value);
                    break;
                }
            }
            if (HttpPort == 0) throw new InvalidOperationException("the server stand-in did not start");
            string url = Path.Combine(Assets, "Resources", "srvlist_url.json");
            File.WriteAllText(url, Regex.Replace(File.ReadAllText(url), @"127\.0\.0\.1:\d+", "127.0.0.1:" + HttpPort));
            return this;
        }

        /// <summary>Runs the Player with these commands (one a line) and returns what it printed.</summary>
        public string Play(params string[] commands)
        {
            (string output, string log) = Run(Persistent, commands);
            Log = log;
            return output;
        }

        /// <summary>
        /// A second user: a Player with its own PlayerPrefs that runs beside the next Play, against
        /// the same server; what it printed when it stops.
        /// </summary>
        public Task<string> PlayBeside(params string[] commands)
        {
            string persistent = Persistent + "-" + ++mOthers;
            Directory.CreateDirectory(persistent);
            return Task.Run(() => Run(persistent, commands).Output);
        }

        (string Output, string Log) Run(string persistent, string[] commands)
        {
            Process p = Start("Player.dll", "--assets \"" + Assets + "\" --persistent \"" + persistent + "\"");
            Task<string> output = p.StandardOutput.ReadToEndAsync();
            Task<string> log = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            p.StandardInput.Close();
            if (!p.WaitForExit(120000))
            {
                p.Kill(true);
                throw new TimeoutException("the Player did not stop:\n" + output.Result);
            }
            return (output.Result, log.Result);
        }

        /// <summary>What the engine logged during the last Play.</summary>
        public string Log { get; private set; }

        /// <summary>The lines that `screen` printed for one window, from the last screen in output.</summary>
        public static string Window(string output, string window)
        {
            int screen = output.LastIndexOf("> screen", StringComparison.Ordinal);
            int at = output.IndexOf("[" + window + "]", Math.Max(screen, 0), StringComparison.Ordinal);
            if (at < 0) return null;
            int end = output.IndexOf("\n[", at + 1, StringComparison.Ordinal);
            int next = output.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
            if (end < 0 || (next >= 0 && next < end)) end = next;
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }

        static Process Start(string dll, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, dll) + "\" " + args)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            return Process.Start(info);
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        // The checkout that these tests were built from (their build output may lie elsewhere).
        static string FindRoot([CallerFilePath] string source = null)
        {
            for (DirectoryInfo d = new DirectoryInfo(Path.GetDirectoryName(source)); d != null; d = d.Parent)
            {
                if (File.Exists(Path.Combine(d.FullName, "Client.sln"))) return d.FullName;
            }
            throw new DirectoryNotFoundException("Client.sln");
        }

        public void Dispose()
        {
            if (mServer != null && !mServer.HasExited)
            {
                mServer.StandardInput.Close();
                if (!mServer.WaitForExit(5000)) mServer.Kill(true);
            }
            try { Directory.Delete(mWork, true); } catch (IOException) { }
        }
    }
}
