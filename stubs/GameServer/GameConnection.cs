// Stands in for the game's server (game server): keeps the sessions; one connection's framing, login, pings and dispatch to the handlers that the other server files register.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using ZentaRix;

namespace GameServer
{
    /// <summary>
    /// Frames are a big-endian s32 size, then the bit-packed payload whose first byte is its type.
    /// A closed connection forgets its session (not the account or its characters).
    /// </summary>
    public class GameConnection
    {
        public delegate void GenericHandler(GameConnection c, BitReader r);
        public delegate void ProtoHandler(GameConnection c, MemoryStream pb);

        const byte LoginCode = 0;
        const byte PingCode = 1;
        const byte SpanningLoginCode = 2;
        const byte ProtoCode = 3;
        const byte QuitCode = 5;
        const byte ActionCode = 6;
        const byte VpTreeCode = 7;
        const byte GenericAction = 1;

        static readonly Dictionary<string, GenericHandler> sGeneric = new Dictionary<string, GenericHandler>();
        static readonly Dictionary<uint, ProtoHandler> sProto = new Dictionary<uint, ProtoHandler>();
        static readonly List<GameConnection> sSessions = new List<GameConnection>();
        /// <summary>The logged-in connections.</summary>
        public static IReadOnlyList<GameConnection> Sessions { get { return sSessions; } }

        readonly TcpClient mClient;
        readonly NetworkStream mStream;

        public Account Account;
        public Character Character;

        GameConnection(TcpClient client)
        {
            mClient = client;
            mClient.NoDelay = true;
            mStream = client.GetStream();
        }

        public static void OnGeneric(string name, GenericHandler handler)
        {
            if (!World.Names.Has(name))
                throw new ArgumentException("msg.xml has no message " + name);
            sGeneric.Add(name, handler);
        }

        /// <summary>Handlers of one id run in the order they were registered.</summary>
        public static void OnProto(EDalrotecMessageId id, ProtoHandler handler)
        {
            sProto[(uint)id] = sProto.TryGetValue((uint)id, out ProtoHandler first) ? first + handler : handler;
        }

        public static void Start(TcpListener listener)
        {
            Characters.Register();
            Announcements.Register();
            Lines.Register();
            Phrases.Register();
            Gm.Register();
            Items.Register();
            Shops.Register();
            Chat.Register();
            Mail.Register();
            Pets.Register();
            Fashion.Register();
            PetCalls.Register();
            Attributes.Register();
            Friends.Register();
            Teams.Register();
            Groups.Register();
            GroupBoss.Register();
            Ranks.Register();
            Activities.Register();
            Dungeons.Register();
            Quests.Register();
            Pvp.Register();
            Combat.Register();
            Npcs.Register();
            Scenes.Register();
            Fights.Register();
            Sweep.Register();
            SkyFight.Register();
            EquipWork.Register();
            Gems.Register();
            Consignment.Register();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    GameConnection c = new GameConnection(listener.AcceptTcpClient());
                    new Thread(c.Run) { IsBackground = true }.Start();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        void Run()
        {
            try
            {
                byte[] size = new byte[4];
                while (true)
                {
                    mStream.ReadExactly(size);
                    int length = BinaryPrimitives.ReadInt32BigEndian(size);
                    if (length <= 0 || length > 1 << 20)
                        break;
                    byte[] payload = new byte[length];
                    mStream.ReadExactly(payload);
                    lock (World.Lock)
                        Dispatch(payload);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            finally
            {
                lock (World.Lock)
                {
                    sSessions.Remove(this);
                    Account = null;
                    Character = null;
                }
                mClient.Close();
            }
        }

        void Dispatch(byte[] payload)
        {
            BitReader r = new BitReader(payload);
            try
            {
                byte type = r.U8();
                if (type == PingCode)
                {
                    BitWriter w = new BitWriter();
                    w.U8(PingCode);
                    w.U32(r.U32());
                    Send(w);
                }
                else if (type == LoginCode)
                {
                    PBEnterGameRequest request = ProtoBuf.Serializer.Deserialize<PBEnterGameRequest>(new MemoryStream(r.Buffer()));
                    PBLoginToken token = request.login_token ?? new PBLoginToken();
                    LogIn(token.user_addr, token.user_key, token.user_id, request.account);
                }
                else if (type == SpanningLoginCode)
                {
                    uint addr = r.U32(), key = r.U32(), userId = r.U32();
                    LogIn(addr, key, userId, r.String());
                }
                else if (Account == null)
                {
                    Console.Error.WriteLine("game: message of type " + type + " before login");
                }
                else if (type == ProtoCode)
                {
                    uint id = r.U32();
                    r.U32(); // the client's sequence number
                    byte[] pb = r.Buffer();
                    if (sProto.TryGetValue(id, out ProtoHandler handler))
                    {
                        // Each handler reads the message from its start.
                        foreach (ProtoHandler one in handler.GetInvocationList())
                            one(this, new MemoryStream(pb));
                    }
                    else
                        Console.Error.WriteLine("game: no handler for " + (EDalrotecMessageId)id);
                }
                else if (type == ActionCode)
                {
                    uint code = r.Bool() ? (uint)r.Bits(2) : r.U8();
                    if (code == ZenraLix.Action.ACTION_TARGET_POS)
                    {
                        Movement.TargetPos(this, r);
                        return;
                    }
                    if (code != GenericAction)
                    {
                        Console.Error.WriteLine("game: no handler for action " + code);
                        return;
                    }
                    BitReader inner = new BitReader(r.Buffer());
                    string name = World.Names.Read(inner);
                    if (name != null && sGeneric.TryGetValue(name, out GenericHandler handler))
                        handler(this, inner);
                    else
                        Console.Error.WriteLine("game: no handler for " + (name ?? "a bad message header"));
                }
                else
                {
                    Console.Error.WriteLine("game: unknown message type " + type);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("game: message refused: " + e);
            }
        }

        /// <summary>
        /// The token must be the one that the login service handed out last for this account; the
        /// account's other session ends. Then the account's characters go to the client.
        /// </summary>
        void LogIn(uint addr, uint key, uint userId, string accountName)
        {
            Account a = Accounts.FindToken(addr, key, userId);
            if (a == null || !string.Equals(a.Name, accountName, StringComparison.OrdinalIgnoreCase))
            {
                SendQuit("LOGIN_TOKEN_INVALID");
                return;
            }
            foreach (GameConnection other in sSessions.ToArray())
            {
                if (other.Account == a)
                {
                    sSessions.Remove(other);
                    other.mClient.Close();
                }
            }
            Account = a;
            Character = null;
            sSessions.Add(this);
            Characters.SendUserChars(this);
        }

        public void Send(BitWriter w)
        {
            byte[] payload = w.ToArray();
            byte[] frame = new byte[4 + payload.Length];
            BinaryPrimitives.WriteInt32BigEndian(frame, payload.Length);
            payload.CopyTo(frame, 4);
            try
            {
                lock (mStream)
                    mStream.Write(frame);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
        }

        /// <summary>A generic message: its name's header from msg.xml, then the fields.</summary>
        public void SendGeneric(string name, Action<BitWriter> fields)
        {
            BitWriter inner = new BitWriter();
            if (!World.Names.Write(inner, name))
                throw new ArgumentException("msg.xml has no message " + name);
            fields?.Invoke(inner);
            BitWriter w = new BitWriter();
            w.U8(ActionCode);
            w.Bool(true);
            w.Bits(GenericAction, 2);
            w.Buffer(inner.ToArray());
            Send(w);
        }

        public void SendProto<T>(EDalrotecMessageId id, T pb)
        {
            MemoryStream ms = new MemoryStream();
            ProtoBuf.Serializer.Serialize(ms, pb);
            BitWriter w = new BitWriter();
            w.U8(ProtoCode);
            w.U32((uint)id);
            w.Buffer(ms.ToArray());
            Send(w);
        }

        /// <summary>The visual property tree: the server tick, then the changes that write writes.</summary>
        public void SendVpTree(int count, Action<BitWriter> changes)
        {
            BitWriter w = new BitWriter();
            w.U8(VpTreeCode);
            w.U32(World.Tick);
            w.U16((ushort)count);
            changes(w);
            Send(w);
        }

        /// <summary>A message that the client shows by its string key.</summary>
        public void SendMsgKey(string key)
        {
            SendGeneric("STRING:MSG_KEY", w => w.String(key));
        }

        /// <summary>Tells the client to leave, with the message of key.</summary>
        public void SendQuit(string key)
        {
            BitWriter w = new BitWriter();
            w.U8(QuitCode);
            w.S32(0);
            w.String(key);
            Send(w);
        }
    }
}
