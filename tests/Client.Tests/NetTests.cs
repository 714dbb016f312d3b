using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using FenteDex;
using UnityEngine;
using Xunit;
using ZenraLix;
using ZentaRix;

namespace Client.Tests
{
    public class NetTests
    {
        const string Choose = "PLo_Login/Anchor_Login/Window/choose/b1";

        // The login window shows the recommended server; its list shows every shard that the
        // login service sent (the server's settings), and the one clicked becomes the login's server.
        [Fact]
        public void TheServerListShowsTheShardsOfTheServiceForChoosing()
        {
            using Harness h = new Harness().StartServer();
            JsonElement[] shards = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")))
                .RootElement.GetProperty("shards").EnumerateArray().ToArray();
            string first = shards[0].GetProperty("name").GetString();
            string recommended = Array.Find(shards, s => s.GetProperty("state").GetInt32() == 3).GetProperty("name").GetString();
            Assert.NotEqual(first, recommended);

            string[] screens = h.Play("wait 3", "screen", "click " + Choose, "screen", "click PZo_Zone/Anchor/Window/servers/srv(Clone)", "screen")
                .Split("> screen");
            Assert.Contains(Choose + "  button  " + recommended, Harness.Window("> screen" + screens[1], "PLo_Login"));
            string list = Harness.Window("> screen" + screens[2], "PZo_Zone");
            foreach (JsonElement shard in shards)
                Assert.Contains("servers/srv(Clone)  button  " + shard.GetProperty("name").GetString(), list);
            Assert.Contains(Choose + "  button  " + first, Harness.Window("> screen" + screens[3], "PLo_Login"));
        }

        static Process Start(string dll, string args)
        {
            Process p = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, dll) + "\" " + args)
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            });
            p.BeginErrorReadLine();
            return p;
        }

        // Reads what the Player prints up to (and with) the line of that command's echo.
        static string ReadUpTo(Process player, string command)
        {
            StringBuilder text = new StringBuilder();
            for (string line; (line = player.StandardOutput.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(60)).Result) != null && line != "> " + command;)
                text.AppendLine(line);
            return text.ToString();
        }

        // The server drops the connection (it stops) while the user is at the character
        // windows: the user is told, and the message's button takes the user back to login.
        [Fact]
        public void ADroppedConnectionTellsTheUserAndGoesBackToLogin()
        {
            using Harness h = new Harness();
            Process server = Start("GameServer.dll", "--http-port 0 --game-port 0 --assets \"" + Path.Combine(Harness.RepoRoot, "Assets") + "\"");
            Process player = null;
            try
            {
                string port = Regex.Match(server.StandardOutput.ReadLine(), @"http 127\.0\.0\.1:(\d+)").Groups[1].Value;
                string url = Path.Combine(h.Assets, "Resources", "srvlist_url.json");
                File.WriteAllText(url, Regex.Replace(File.ReadAllText(url), @"127\.0\.0\.1:\d+", "127.0.0.1:" + port));
                string hash = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("netuser secret1"))).ToLower();
                using (HttpClient http = new HttpClient())
                    Assert.Equal("1", http.GetStringAsync("http://127.0.0.1:" + port + "/passport?cmd=register&account=netuser&passwd=" + hash).Result);

                player = Start("Player.dll", "--assets \"" + h.Assets + "\" --persistent \"" + h.Persistent + "\"");
                const string Login = "PLo_Login/Anchor_Login/Window/denglu/";
                player.StandardInput.Write(string.Join("\n", "wait 3", "click PLo_Login/Anchor_Login/Window/choose/b3",
                    "type " + Login + "AccountInput/ss2 netuser", "type " + Login + "PasswdInput/ss2 secret1", "click " + Login + "b3",
                    "wait 3", "screen", "wait 0") + "\n");
                player.StandardInput.Flush();
                Assert.Contains("[PCP_CharCreate]", ReadUpTo(player, "wait 0"));

                server.Kill();
                server.WaitForExit();
                player.StandardInput.Write("wait 1\nscreen\nclick PAF_Affirm/Anchor/Window/b2\nwait 1\nscreen\nquit\n");
                player.StandardInput.Close();
                string output = ReadUpTo(player, "quit");
                Assert.Contains("与服务器的连接已断开", Harness.Window(output.Substring(0, output.IndexOf("> click")), "PAF_Affirm"));
                Assert.NotNull(Harness.Window(output, "PLo_Login"));
                Assert.DoesNotContain("[PCP_", output.Substring(output.LastIndexOf("> screen")));
            }
            finally
            {
                foreach (Process p in new[] { server, player })
                    if (p != null && !p.HasExited) p.Kill(true);
            }
        }

        // The client's own connection (GameClient's NetManager) against a peer played by the test,
        // frames run by the engine stand-in's clock.
        sealed class Peer : IDisposable
        {
            public readonly NetManager Net = GameClient.GetInstance().GetNetManager();
            public bool Dropped;
            readonly TcpListener mListener = new TcpListener(IPAddress.Loopback, 0);
            readonly Socket mSocket;
            readonly NetworkStream mStream;

            public Peer()
            {
                // What the login gives the connection: the channel's game id and the login cookie.
                xyjClient.mADIDConfg = new ADIDConfig { GameID = "1" };
                Type login = typeof(GameClient).Assembly.GetType("FenteDex.LoginManager");
                object manager = typeof(RSingleton<>).MakeGenericType(login).GetMethod("GetInstance").Invoke(null, null);
                login.GetField("mLoginCookie", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(manager, new LoginCookie("7F000001|1|1"));
                Net.InitGenericMsg(File.ReadAllBytes(Path.Combine(Harness.RepoRoot, "Assets", "StreamingAssets", "DataAndroid", "config.ab", "data", "msg.xml")));
                Net.OnFSDisconnect = () => Dropped = true;
                mListener.Start();
                Net.BeginConnectServer("127.0.0.1", ((IPEndPoint)mListener.LocalEndpoint).Port);
                mSocket = mListener.AcceptSocket();
                mSocket.NoDelay = true;
                mSocket.ReceiveTimeout = 5000;
                mStream = new NetworkStream(mSocket);
                ReadFrame(NetManager.SYSTEM_LOGIN_CODE);
            }

            public void Run(float seconds)
            {
                for (float t = 0; t < seconds; t += EngineLoop.FrameTime)
                {
                    EngineLoop.Frame();
                    Net.UpdateNetwork(Time.deltaTime);
                    Thread.Sleep(1);
                }
            }

            /// <summary>The payload of the next frame of that type (pings come at any time); frames run until it comes.</summary>
            public byte[] ReadFrame(byte type)
            {
                byte[] payload;
                do
                {
                    for (int i = 0; i < 100 && mSocket.Available < 4; i++) Run(EngineLoop.FrameTime);
                    payload = Read(BinaryPrimitives.ReadInt32BigEndian(Read(4)));
                }
                while (payload[0] != type);
                return payload;
            }

            byte[] Read(int n)
            {
                byte[] bytes = new byte[n];
                mStream.ReadExactly(bytes);
                return bytes;
            }

            /// <summary>Sends, then lets the client read it.</summary>
            public void Send(byte[] bytes)
            {
                mSocket.Send(bytes);
                Thread.Sleep(50);
                Run(0.1f);
            }

            /// <summary>A frame written with the client's stream, as the server sends it.</summary>
            public void Send(BitMemStream s)
            {
                s.FixMsg();
                Send(s.Buffer()[..(4 + (int)s.Length())]);
            }

            public void Dispose()
            {
                Net.DisconnectServer(0);
                mSocket.Close();
                mListener.Stop();
            }
        }

        static byte[] Frame(byte[] payload)
        {
            byte[] frame = new byte[4 + payload.Length];
            BinaryPrimitives.WriteInt32BigEndian(frame, payload.Length);
            payload.CopyTo(frame, 4);
            return frame;
        }

        static BitMemStream Reader(byte[] payload)
        {
            BitMemStream s = new BitMemStream(true);
            s.LoadBytes(payload, 0, payload.Length);
            return s;
        }

        // A generic message goes out under its msg.xml name and, sent back as the server sends
        // it, reaches that name's handler (not another's) with its fields, even when the frames
        // come split and joined across reads.
        [Fact]
        public void GenericMessagesTravelByNameAcrossSplitFrames()
        {
            using Peer p = new Peer();
            string got = null;
            p.Net.AddActionGenericDelegate("STRING_MANAGER:STRING_RQ", (ref BitMemStream m) => got += "wrong;");
            p.Net.AddActionGenericDelegate("ITEM:SELL", (ref BitMemStream m) =>
            {
                ushort slot = 0; short count = 0; string text = null;
                m.Serial(ref slot);
                m.Serial(ref count);
                m.Serial(ref text);
                got += slot + "," + count + "," + text + ";";
            });
            byte[] both = new byte[0];
            foreach (short n in new short[] { 5, 6 })
            {
                BitMemStream msg = new BitMemStream();
                Assert.True(Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("ITEM:SELL", ref msg));
                ushort slot = 3; short count = n; string text = "花";
                msg.Serial(ref slot);
                msg.Serial(ref count);
                msg.Serial(ref text);
                p.Net.SendActionGeneric(msg);
                both = [.. both, .. Frame(p.ReadFrame(NetManager.SYSTEM_ACTION_CODE))];
            }
            // The two frames back in four pieces: a size cut in two, a payload cut in two, the
            // end of one frame with the start of the next.
            int half = both.Length / 2;
            foreach (Range piece in new[] { ..2, 2..(half / 2), (half / 2)..(half + 3), (half + 3).. })
                p.Send(both[piece]);
            Assert.Equal("3,5,花;3,6,花;", got);
        }

        // A proto message goes out as type, id, sequence and protobuf; one from the server (type,
        // id, protobuf) reaches the handler of its id.
        [Fact]
        public void ProtoMessagesGoOutAndComeInByTheirId()
        {
            using Peer p = new Peer();
            new GameplayMessage().Send(EDalrotecMessageId.MSG_StartPlay_Request, new PBStartPlayRequest { char_slot = 2 });
            BitMemStream sent = Reader(p.ReadFrame(NetManager.SYSTEM_PROTO_CODE));
            byte type = 0; uint id = 0, seq = 0;
            sent.Serial(ref type);
            sent.Serial(ref id);
            sent.Serial(ref seq);
            Assert.Equal((NetManager.SYSTEM_PROTO_CODE, (uint)EDalrotecMessageId.MSG_StartPlay_Request), (type, id));
            Assert.Equal(2u, sent.ReadPB<PBStartPlayRequest>().char_slot);

            // An id that no handler of the client has taken (the first one registered for an id wins).
            uint mapId = 0;
            id = 0xFFFF0001;
            Singleton<DalrotecMessageManager>.GetInstance().AddDalrotecMessageHandler(id, (ref BitMemStream m) => mapId = m.ReadPB<PBCharPosition>().map_id);
            BitMemStream reply = new BitMemStream();
            type = NetManager.SYSTEM_PROTO_CODE;
            reply.Serial(ref type);
            reply.Serial(ref id);
            reply.WirtePB(new PBCharPosition { map_id = 7 });
            p.Send(reply);
            Assert.Equal(7u, mapId);
        }

        // Once checking is on, the client pings every 5 s; a server that answers keeps the
        // connection, one that says nothing for 10 s is dropped (and the owner told).
        [Fact]
        public void PingsKeepTheConnectionAndSilenceTimesItOut()
        {
            using (Peer answering = new Peer())
            {
                answering.Net.SetCheckConnection(true);
                for (int i = 0; i < 6; i++)
                {
                    answering.Run(5.1f);
                    BitMemStream ping = Reader(answering.ReadFrame(NetManager.SYSTEM_PING_CODE));
                    byte type = 0; uint tick = 0;
                    ping.Serial(ref type);
                    ping.Serial(ref tick);
                    BitMemStream pong = new BitMemStream();
                    pong.Serial(ref type);
                    pong.Serial(ref tick);
                    answering.Send(pong);
                }
                Assert.False(answering.Dropped);
            }

            using Peer silent = new Peer();
            silent.Net.SetCheckConnection(true);
            silent.Run(9.5f);
            silent.ReadFrame(NetManager.SYSTEM_PING_CODE);
            Assert.False(silent.Dropped);
            silent.Run(1f);
            Assert.True(silent.Dropped);
        }
    }
}
