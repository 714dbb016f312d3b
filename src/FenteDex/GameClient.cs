using System;
using System.Collections.Generic;
using ZenraLix;
using T3MsgHandle;

namespace FenteDex
{
    /// <summary>
    /// The client's session with the game server: it owns the connection (NetManager), updated each
    /// frame, the message handlers, the account's characters and the map the character is on.
    /// </summary>
    public class GameClient : Singleton<GameClient>
    {
        private NetManager mNetManager = new NetManager();
        private List<MsgSuperFather> mMsgHandlers;
        private List<CharSummary> mSummaries = new List<CharSummary>();
        private int mSelectCharIndex;
        private Queue<string> mRandomNames = new Queue<string>();
        private ushort mMapID;

        public bool mIsLogin;
        public bool mIsNewPlayer;
        public uint mRolesex;
        public GambleManager gambleManger = new GambleManager();

        public GameClient()
        {
            mNetManager.CbUpdateChanges = OnUpdateChanges;
        }

        public static GameClient Singleton
        {
            get { return GetInstance(); }
        }

        public static GameClient instance
        {
            get { return GetInstance(); }
        }

        public NetManager GetNetManager()
        {
            return mNetManager;
        }

        public void UpdateGameClient(float deltaTime)
        {
            mNetManager.UpdateNetwork(deltaTime);
        }

        /// <summary>
        /// Loads the message definitions and gives every handler class's messages their handlers.
        /// The handler classes are made once, from all MsgSuperFather classes.
        /// </summary>
        public void InitMsg(byte[] msgBin)
        {
            mNetManager.InitGenericMsg(msgBin);
            if (mMsgHandlers == null)
            {
                mMsgHandlers = new List<MsgSuperFather>();
                foreach (Type type in typeof(MsgSuperFather).Assembly.GetTypes())
                {
                    if (type.IsSubclassOf(typeof(MsgSuperFather)) && !type.IsAbstract)
                    {
                        MsgSuperFather handler = (MsgSuperFather)Activator.CreateInstance(type, true);
                        handler.RegisterMessageHandler();
                        mMsgHandlers.Add(handler);
                    }
                }
            }
            foreach (MsgSuperFather handler in mMsgHandlers)
            {
                foreach (MsgSuperFather.MsgAndHandler item in handler._HandlerList)
                {
                    mNetManager.AddActionGenericDelegate(item.Name, item.Callback);
                }
            }
        }

        public void InitServerDatabase()
        {
            RSingleton<DBRoot>.GetInstance().Init();
        }

        /// <summary>
        /// Connects to the game server at "ip:port"; the login message goes when it is connected.
        /// </summary>
        public void BeginEnterGameService(string frontendAddr, bool spanning)
        {
            int colon = frontendAddr.LastIndexOf(':');
            mNetManager.SpanningMode = spanning;
            mNetManager.BeginConnectServer(frontendAddr.Substring(0, colon), int.Parse(frontendAddr.Substring(colon + 1)));
        }

        public void SetFSDisconnectCallback(NetManager.FSDisconnect callback)
        {
            mNetManager.OnFSDisconnect = callback;
        }

        public void SetConnectedFailedCallback(NetManager.ConnectedFailed callback)
        {
            mNetManager.OnConnectedFailed = callback;
        }

        /// <summary>
        /// Forgets the characters and names of the last session.
        /// </summary>
        public void Clear()
        {
            mSummaries.Clear();
            mSelectCharIndex = 0;
            mRandomNames.Clear();
        }

        public void SetCharSummaries(List<CharSummary> summaries)
        {
            mSummaries = summaries;
        }

        public int GetSummaryCount()
        {
            return mSummaries.Count;
        }

        public CharSummary GetCharSummary(int index)
        {
            return (index >= 0 && index < mSummaries.Count) ? mSummaries[index] : null;
        }

        public void SetSelectCharIndex(int index)
        {
            mSelectCharIndex = index;
        }

        public int GetAutoSelectIndex()
        {
            return mSelectCharIndex;
        }

        public CharSummary GetSelectChar()
        {
            return GetCharSummary(mSelectCharIndex);
        }

        /// <summary>
        /// Keeps names the server proposed for a sex (as the client counts it).
        /// </summary>
        public void SetRandomNames(uint sex, List<string> names)
        {
            mRolesex = sex;
            mRandomNames = new Queue<string>(names);
        }

        /// <summary>
        /// The next proposed name, or empty when none is left or they were for the other sex.
        /// </summary>
        public string getRandomName(bool sameSex)
        {
            if (!sameSex || mRandomNames.Count == 0)
            {
                return string.Empty;
            }
            return mRandomNames.Dequeue();
        }

        public ushort MapID
        {
            get { return mMapID; }
            set
            {
                LastMapID = mMapID;
                mMapID = value;
            }
        }

        public ushort LastMapID { get; private set; }

        public ushort getCurrentMapId()
        {
            return mMapID;
        }

        /// <summary>
        /// Server positions are in millimetres on the ground plane (x, y) with z up; the client's
        /// are metres with y up.
        /// </summary>
        public static void ServerPosToClientPos(int x, int y, int z, ref float cx, ref float cy, ref float cz, uint mapId)
        {
            cx = x / 1000f;
            cy = z / 1000f;
            cz = y / 1000f;
        }

        public void OpenBBS(object param)
        {
            UnityEngine.Application.OpenURL(xyjClient.mPlatFormCfg.mContact.BBS);
        }

        public void OpenFB(object param)
        {
            UnityEngine.Application.OpenURL(xyjClient.Setting.FBInviteUrl);
        }

        /// <summary>
        /// Gives the decoded visual property changes to the entities.
        /// </summary>
        private void OnUpdateChanges()
        {
            BetterList<Change> changes = mNetManager.GetChanges();
            uint tick = mNetManager.GetServerTick();
            EntityManager entities = Singleton<EntityManager>.GetInstance();
            for (int i = 0; i < changes.size; ++i)
            {
                Change change = changes[i];
                if (change.Property == Change.AddNewEntity)
                {
                    entities.AddEntity(change.Slot, change.SheetId, new TNewEntityInfo { DataSetIndex = change.DataSetIndex, Alias = change.Alias });
                }
                else if (change.Property == Change.RemoveOldEntity)
                {
                    entities.RemoveEntity(change.Slot);
                }
                else
                {
                    entities.UpdateVisualProperty(tick, change.Slot, change.Property, (int)change.Value, change.StrValue);
                }
            }
            changes.size = 0;
        }
    }
}
