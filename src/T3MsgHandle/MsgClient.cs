using System.Collections.Generic;
using Common;
using FenteDex;
using ZenraLix;
using ZentaRix;

namespace T3MsgHandle
{
    /// <summary>
    /// The session's messages: the account's characters, creating and deleting them, random names,
    /// entering the world and the map, the server database and the server's settings. mOutMsg is
    /// the one stream every named message is written in before it is sent.
    /// </summary>
    public class MsgClient : MsgSuperFather
    {
        public static BitMemStream mOutMsg = new BitMemStream();

        public override void RegisterMessageHandler()
        {
            AddMessageHandler("CONNECTION:USER_CHARS", ImpulseUserChars);
            AddMessageHandler("CONNECTION:RANDOM_NAME", ImpulseRandomName);
            AddMessageHandler("DB:UPDATE", ImpulseDBUpdate);
            AddMessageHandler("CONF:BASIC_INFO", ConfigInfo.OnBasicInfoReceived);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_StartPlay_Response, OnStartPlayResponse);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_Teleport_Inform, OnTeleportInform);
        }

        /// <summary>
        /// mOutMsg, emptied and holding the message's name; null when the name is unknown.
        /// </summary>
        internal static BitMemStream Begin(string name)
        {
            mOutMsg.Reset();
            BitMemStream msg = mOutMsg;
            return GenericXmlMsgHeaderManager.Instance.PushNameToStream(name, ref msg) ? msg : null;
        }

        public static void CreateChar(CharSummary summary)
        {
            BitMemStream msg = Begin("CONNECTION:CREATE_CHAR");
            if (msg != null)
            {
                summary.Serial(ref msg);
                PushToServer(msg);
            }
        }

        public static void DeleteCharNew(byte slot)
        {
            SendSlot("CONNECTION:DELETE_CHAR", slot);
        }

        public static void CancelDelete(byte slot)
        {
            SendSlot("CONNECTION:CANCEL_DELETE", slot);
        }

        private static void SendSlot(string name, byte slot)
        {
            BitMemStream msg = Begin(name);
            if (msg != null)
            {
                msg.Serial(ref slot);
                PushToServer(msg);
            }
        }

        /// <summary>
        /// Asks for count names for a sex (as the server counts it).
        /// </summary>
        public static void GetRandomRoleName(int sex, int count)
        {
            BitMemStream msg = Begin("CONNECTION:RANDOM_NAME");
            if (msg != null)
            {
                msg.Serial(ref sex);
                msg.Serial(ref count);
                PushToServer(msg);
            }
        }

        public static void SendStartPlay(byte slot)
        {
            PBStartPlayRequest req = new PBStartPlayRequest();
            req.char_slot = slot;
            SendToServer(EDalrotecMessageId.MSG_StartPlay_Request, req);
        }

        /// <summary>
        /// The scene is loaded: the server may send the world around the character.
        /// </summary>
        public static void LoadNewSceneComplete()
        {
            SendToServer(EDalrotecMessageId.MSG_SceneReady_Request);
        }

        public static void RequestFbStart()
        {
            BitMemStream msg = Begin("DUNGN:FB_START");
            if (msg != null)
            {
                PushToServer(msg);
            }
        }

        /// <summary>
        /// Shows a dungeon talk line and tells the server that line seqId was shown.
        /// </summary>
        public static void FBTalk(uint seqId, ref string text)
        {
            ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIFBInfo);
            if (e != null)
            {
                e.SetID(GameEventID.GEUIFBInfo);
                e.AddParameter(text);
            }
            BitMemStream msg = Begin("DUNGN:FB_TALK");
            if (msg != null)
            {
                msg.Serial(ref seqId);
                PushToServer(msg);
            }
        }

        /// <summary>
        /// The account's characters: a count (8 bits), then each CharSummary. GELoginGameEnd carries
        /// one parameter a character.
        /// </summary>
        public void ImpulseUserChars(ref BitMemStream impulse)
        {
            byte count = 0;
            impulse.Serial(ref count);
            List<CharSummary> summaries = new List<CharSummary>();
            for (int i = 0; i < count; ++i)
            {
                CharSummary summary = new CharSummary();
                summary.Serial(ref impulse);
                summaries.Add(summary);
            }
            Singleton<GameClient>.GetInstance().SetCharSummaries(summaries);

            ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GELoginGameEnd);
            if (e != null)
            {
                e.SetID(GameEventID.GELoginGameEnd);
                foreach (CharSummary summary in summaries)
                {
                    e.AddParameter(summary);
                }
            }
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GECharacterSummaryChanged);
        }

        /// <summary>
        /// Proposed names: the sex (as the server counts it, 32 bits), a count (8 bits), the names.
        /// </summary>
        public void ImpulseRandomName(ref BitMemStream impulse)
        {
            int sex = 0;
            byte count = 0;
            impulse.Serial(ref sex);
            impulse.Serial(ref count);
            List<string> names = new List<string>();
            for (int i = 0; i < count; ++i)
            {
                string name = string.Empty;
                impulse.Serial(ref name);
                names.Add(name);
            }
            Singleton<GameClient>.GetInstance().SetRandomNames((uint)Singleton<GameStateManager>.GetInstance().ConvertGenderToClient(sex), names);
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFillRoleName);
        }

        /// <summary>
        /// Database values: a count (16 bits), then each leaf's path from the root ("USER:LEVEL")
        /// and its value (64 bits).
        /// </summary>
        public void ImpulseDBUpdate(ref BitMemStream impulse)
        {
            ushort count = 0;
            impulse.Serial(ref count);
            for (int i = 0; i < count; ++i)
            {
                string path = string.Empty;
                long value = 0;
                impulse.Serial(ref path);
                impulse.Serial(ref value);
                if (!RSingleton<DBRoot>.GetInstance().SetValue(path, value))
                {
                    UnityEngine.Debug.LogWarning("No database leaf " + path);
                }
            }
        }

        /// <summary>
        /// The character is in the world: its position and map. The scene is loaded next.
        /// </summary>
        public void OnStartPlayResponse(ref BitMemStream msg)
        {
            PBCharPosition pos = msg.ReadPB<PBCharPosition>();
            Singleton<GameClient>.GetInstance().MapID = (ushort)pos.map_id;
            Singleton<GameStateManager>.GetInstance().OnServerReady(null);
        }

        /// <summary>
        /// The character was moved; another map is loaded.
        /// </summary>
        public void OnTeleportInform(ref BitMemStream msg)
        {
            PBCharPosition pos = msg.ReadPB<PBCharPosition>();
            GameClient client = Singleton<GameClient>.GetInstance();
            client.MapID = (ushort)pos.map_id;
            if (client.MapID != client.LastMapID)
            {
                Singleton<GameStateManager>.GetInstance().SetActiveState(GameStateType.ELoadScene);
            }
        }
    }
}
