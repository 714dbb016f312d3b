/*
 * Binds server messages about dungeons and battlefields to their handlers and provides the
 * requests the client sends back. Named messages are read field by field from the BitMemStream in
 * the order the server wrote them, so each handler's Serial calls must keep that order. Protobuf
 * messages are decoded whole with ReadPB and given to a manager. Dungeon handlers update the
 * DungeonManager singleton and raise GEUIDungeonRunChanged so listeners refresh, while battlefield
 * answers go to BattlefieldManager. Requests are built through MsgClient.Begin or SendToServer,
 * and named ones are dropped silently when Begin returns null.
 */
using FenteDex;
using ZenraLix;
using ZentaRix;

namespace T3MsgHandle
{
    /// <summary>
    /// Dungeon and battlefield messages. Dungeon requests are named messages "DUNGN:..."; the
    /// battlefield and the dungeon's next, again and clear reward requests are protobuf messages.
    /// </summary>
    public class MsgDungeon : MsgSuperFather
    {
        /// <summary>
        /// Protobuf answers are keyed by message id and named messages by their string, and both
        /// kinds go through the same registration.
        /// </summary>
        public override void RegisterMessageHandler()
        {
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_BtlMatchStatus_Response, OnBtlMatchStatus);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_BtlHarvestStatus_Response, OnBtlHarvestStatus);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_BtlStat_Inform, OnBtlStat);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_BtlEndStat_Inform, OnBtlEndStat);
            // These handlers are bound to the manager instances that exist at registration, so
            // each manager receives its own message body to read.
            AddMessageHandler("DUNGN:CQ_REWARD", Singleton<CangQiongPKManager>.GetInstance().OnRecvReward);
            AddMessageHandler("DUNGN:CQ_KILL", Singleton<CangQiongPKManager>.GetInstance().OnRecvKill);
            AddMessageHandler("DUNGN:CQ_STATE", Singleton<CangQiongPKManager>.GetInstance().OnSetState);
            AddMessageHandler("DUNGN:CQ_DEATH_NUMBER", Singleton<CangQiongPKManager>.GetInstance().OnDeathNumber);
            AddMessageHandler("DUNGN:SKY_FIGHT_NUMBER", Singleton<SkyFightManager>.GetInstance().OnReportSkyFightNumber);
            AddMessageHandler("DUNGN:MULTI_ACTIVITY_OPEN", Singleton<TeamPvEManager>.GetInstance().OnMultiPveOpen);
            AddMessageHandler("DUNGN:RECORDS", Singleton<DungeonManager>.GetInstance().SerialAllDungeonRecords);
            AddMessageHandler("DUNGN:START", OnDungeonStart);
            AddMessageHandler("DUNGN:FAIL", OnDungeonFail);
            AddMessageHandler("DUNGN:EXIT", OnDungeonExit);
            // The lottery loot body is read directly by the gamble manager's Serial method.
            AddMessageHandler("DUNGN:LOTTERY_LOOT", Singleton<GameClient>.GetInstance().gambleManger.Serial);
            AddDalrotecMessageHandler(EDalrotecMessageId.MSG_DungeonState_Response, OnDungeonState);
        }

        /// <summary>
        /// A run starts: sheet id (32 bits), Common.TDungeonType (32 bits), its seconds (32 bits).
        /// </summary>
        public static void OnDungeonStart(ref BitMemStream msg)
        {
            // The type is read as a uint and cast to Common.TDungeonType below, so its number must
            // match that enum.
            uint sheetId = 0, type = 0;
            int seconds = 0;
            msg.Serial(ref sheetId);
            msg.Serial(ref type);
            msg.Serial(ref seconds);
            DungeonManager mgr = Singleton<DungeonManager>.GetInstance();
            // Statistics are reset for the new sheet first, and then the run's remaining seconds
            // are stored into the fresh statistics.
            mgr.ResetStatistics(sheetId);
            mgr.GetStatistics().SetTimeRemaining(seconds);
            mgr.SetDunType((Common.TDungeonType)type);
            // Playing is set before the event is raised, so listeners that handle
            // GEUIDungeonRunChanged see the run as started.
            mgr.SetPlaying(true);
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEUIDungeonRunChanged);
        }

        /// <summary>The run failed (its time is out, or it was left): the fail window.</summary>
        public static void OnDungeonFail(ref BitMemStream msg)
        {
            // The failed flag is set before the fail window opens, so the window can read it.
            Singleton<DungeonManager>.GetInstance().SetDunFailed(true);
            GameUIManager.instance.ShowWindow("PCF_CalculateFail", true, null);
        }

        /// <summary>The character is out of the dungeon.</summary>
        public static void OnDungeonExit(ref BitMemStream msg)
        {
            // Playing is cleared before the event, in the same order as at the start, so listeners
            // see the run as over.
            Singleton<DungeonManager>.GetInstance().SetPlaying(false);
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEUIDungeonRunChanged);
        }

        public static void OnDungeonState(ref BitMemStream msg)
        {
            PBDungeonState state = msg.ReadPB<PBDungeonState>();
            // The record is updated from the decoded fields: sheet id, clear count, best star and
            // whether the reward was taken.
            Singleton<DungeonManager>.GetInstance().UpdateDungeonRecord2(state.sheet_id, state.clear_times, state.best_star, state.reward_got);
        }

        /// <summary>
        /// The overload with no value sends only the name; the other one adds a single 32-bit
        /// value.
        /// </summary>
        private static void Send(string name)
        {
            BitMemStream msg = MsgClient.Begin(name);
            if (msg != null)
            {
                PushToServer(msg);
            }
        }

        private static void Send(string name, uint value)
        {
            BitMemStream msg = MsgClient.Begin(name);
            if (msg != null)
            {
                msg.Serial(ref value);
                PushToServer(msg);
            }
        }

        /// <summary>
        /// sheetId (32 bits), mode (32 bits), the id of a borrowed pet or 0 (64 bits).
        /// </summary>
        public static void SendEnterDungeon(uint sheetId, int mode, ulong helpPetId)
        {
            BitMemStream msg = MsgClient.Begin("DUNGN:ENTER");
            if (msg != null)
            {
                msg.Serial(ref sheetId);
                msg.Serial(ref mode);
                // The pet id is written as 64 bits, after sheetId and mode, and 0 means no pet is
                // borrowed.
                msg.SerialUInt64(ref helpPetId);
                PushToServer(msg);
            }
        }

        public static void EnterMultiDirectory(uint sheetId) { Send("DUNGN:ENTER_MULTI", sheetId); }

        public static void SendLeaveDungeon() { Send("DUNGN:LEAVE"); }

        public static void SendSelectReward() { Send("DUNGN:SELECT_REWARD"); }

        /// <summary>
        /// The cast keeps the bits, so a negative cost type such as -1 goes out as 4294967295.
        /// </summary>
        public static void SendDungeonLottery(int costType) { Send("DUNGN:LOTTERY", (uint)costType); }

        public static void SendDungeonAccess() { Send("DUNGN:RUSH_ACCESS"); }

        public static void SendDungeonRushStart() { Send("DUNGN:RUSH_START"); }

        public static void SendDungeonRushForceStop() { Send("DUNGN:RUSH_STOP"); }

        /// <summary>
        /// This request has no payload; the message id alone says what is asked.
        /// </summary>
        public static void SendDungeonNext()
        {
            SendToServer(EDalrotecMessageId.MSG_DungeonNext_Request);
        }

        public static void SendDungeonOnceMore()
        {
            SendToServer(EDalrotecMessageId.MSG_DungeonRestart_Request);
        }

        public static void SendReuireClearReward(uint sheetId)
        {
            PBDungeonId req = new PBDungeonId();
            req.dungeon_id = sheetId;
            SendToServer(EDalrotecMessageId.MSG_DungeonReward_Requrest, req);
        }

        public static void SendBtlCancelMatch()
        {
            SendToServer(EDalrotecMessageId.MSG_BtlMatchCancel_Request, new PBBattlefieldMatchCancelRequest());
        }

        public static void SendBtlInspireRequest(uint inspireType)
        {
            PBBattlefieldInspireRequest req = new PBBattlefieldInspireRequest();
            req.inspire_type = inspireType;
            SendToServer(EDalrotecMessageId.MSG_BtlInspire_Request, req);
        }

        public static void SendBtlDeliverMaterial(int campId)
        {
            PBBattlefieldDeliverMaterialRequest req = new PBBattlefieldDeliverMaterialRequest();
            // The camp id is cast to uint for the protobuf field, so a negative id goes out as a
            // large unsigned number.
            req.camp_id = (uint)campId;
            SendToServer(EDalrotecMessageId.MSG_BtlDeliver_Request, req);
        }

        public static void SendBtlTryHarvest(uint materialSheetId, uint materialId)
        {
            PBBattlefieldHarvestRequest req = new PBBattlefieldHarvestRequest();
            req.material_sheet_id = materialSheetId;
            req.material_id = materialId;
            SendToServer(EDalrotecMessageId.MSG_BtlHarvest_Request, req);
        }

        public static void SendBtlCancelHarverst(uint materialSheetId)
        {
            PBBattlefieldHarvestCancelRequest req = new PBBattlefieldHarvestCancelRequest();
            req.material_sheet_id = materialSheetId;
            SendToServer(EDalrotecMessageId.MSG_BtlHarvestCancel_Request, req);
        }

        public static void OnBtlMatchStatus(ref BitMemStream msg)
        {
            Singleton<BattlefieldManager>.GetInstance().OnMatchStatusResponse(msg.ReadPB<PBBattlefieldMatchStatusResponse>());
        }

        public static void OnBtlHarvestStatus(ref BitMemStream msg)
        {
            PBBattlefieldHarvestStatusResponse resp = msg.ReadPB<PBBattlefieldHarvestStatusResponse>();
            // The raw harvest_status number is cast to THarvestStatus and passed along with the
            // harvest time.
            Singleton<BattlefieldManager>.GetInstance().OnHarvestStatusResponse((THarvestStatus)resp.harvest_status, resp.harvest_time);
        }

        public static void OnBtlStat(ref BitMemStream msg)
        {
            Singleton<BattlefieldManager>.GetInstance().OnStatInformResponse(msg.ReadPB<PBBattlefieldStatInform>());
        }

        public static void OnBtlEndStat(ref BitMemStream msg)
        {
            Singleton<BattlefieldManager>.GetInstance().OnEndStatInformResponse(msg.ReadPB<PBBattlefieldEndStatInform>());
        }
    }
}
