using Common;
using FenteDex;
using ZenraLix;

namespace T3MsgHandle
{
    /// <summary>
    /// Pet (magic weapon) messages, named "PET:...". Pet and character ids travel in 64 bits,
    /// sheet ids, slots and formation ids in 32, lists as a count (32 bits) and their ids.
    /// </summary>
    public class MsgMagicWeapon : MsgSuperFather
    {
        /// <summary>
        /// Set while a request for a borrowed pet waits for an answer.
        /// </summary>
        public static bool mWaitingForHelpRequest;

        public override void RegisterMessageHandler()
        {
            AddMessageHandler("PET:CALL_INFO", Singleton<CallPetManager>.GetInstance().GetCallPetInfo);
            AddMessageHandler("PET:EXPENSIVE_TIP", Singleton<CallPetManager>.GetInstance().GetExpensiveTip);
            AddMessageHandler("PET:CALL_SUCCESS", Singleton<CallPetManager>.GetInstance().GetCallPetSuccess);
            AddMessageHandler("PET:EXCHANGE_SUCCESS", Singleton<PetBagManager>.GetInstance().ExchangeSuccess);
            AddMessageHandler("PET:REQUEST_DEBRIS_INFO", Singleton<PetBagManager>.GetInstance().LoadData);
            AddMessageHandler("PET:RESOLVE_RESULT", Singleton<MagicWeaponManager>.GetInstance().ResolveReuslt);
            AddMessageHandler("PET:FORMATION_INFO", Singleton<FormationManager>.GetInstance().GetFormationInfo);
            AddMessageHandler("PET:SWALLOW_PREVIEW", SwallowPreview);
            AddMessageHandler("PET:ADVANCE_SUCCESS", AdvanceSuccess);
            AddMessageHandler("PET:FLUSH_SKILL", FlushSkill);
            AddMessageHandler("PET:HELP_LIST", Singleton<MagicWeaponManager>.GetInstance().BuildFakeMWListEx);
            AddMessageHandler("PET:HOUSE_INFO", Singleton<PetHouseManager>.GetInstance().GetPetHouseInfo);
        }

        /// <summary>
        /// A pet's skills or gifts (or their candidates) changed; raises GEFLushPetSkill.
        /// </summary>
        static void FlushSkill(ref BitMemStream impulse)
        {
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFLushPetSkill);
        }

        /// <summary>
        /// What swallowing the foods would make of the pet: level (8 bits), experience and its
        /// maximum (64), the money it costs (32) and the five properties (32 each); raises
        /// GEMWSwallowPreview.
        /// </summary>
        static void SwallowPreview(ref BitMemStream impulse)
        {
            MagicWeaponManager manager = Singleton<MagicWeaponManager>.GetInstance();
            impulse.Serial(ref manager.mLevelPreview);
            impulse.Serial(ref manager.mPreViewExp);
            impulse.Serial(ref manager.mPreViewMaxExp);
            impulse.Serial(ref manager.mPreViewMoneyNeed);
            for (int i = 0; i < manager.mPropertyPrevie.Length; ++i)
            {
                impulse.Serial(ref manager.mPropertyPrevie[i]);
            }
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEMWSwallowPreview);
        }

        /// <summary>
        /// The pet (64 bits) that advanced; raises GEPetAdvanceFx with its id.
        /// </summary>
        static void AdvanceSuccess(ref BitMemStream impulse)
        {
            ulong petId = 0;
            impulse.SerialUInt64(ref petId);
            ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPetAdvanceFx);
            if (e != null)
            {
                e.AddParameter(petId);
            }
        }

        private static void Send(string name, ulong id = 0, bool withId = false, ulong[] list = null, uint value = 0, bool withValue = false)
        {
            BitMemStream msg = MsgClient.Begin(name);
            if (msg == null)
            {
                return;
            }
            if (withId)
            {
                msg.SerialUInt64(ref id);
            }
            if (withValue)
            {
                msg.Serial(ref value);
            }
            if (list != null)
            {
                uint count = (uint)list.Length;
                msg.Serial(ref count);
                for (int i = 0; i < list.Length; ++i)
                {
                    msg.SerialUInt64(ref list[i]);
                }
            }
            PushToServer(msg);
        }

        public static void SendActive(ulong petId) { Send("PET:ACTIVE", petId, true); }

        public static void SendAdvance(ulong petId) { Send("PET:ADVANCE", petId, true); }

        public static void SendRecast(ulong petId) { Send("PET:RECAST", petId, true); }

        public static void SendSwapSkill(ulong petId) { Send("PET:SWAP_SKILL", petId, true); }

        public static void SendLearnSkillAffirm(ulong petId) { Send("PET:LEARN_SKILL_AFFIRM", petId, true); }

        public static void SendLearnSkill(ulong petId, uint bookSlot) { Send("PET:LEARN_SKILL", petId, true, null, bookSlot, true); }

        public static void SendKillHatchCDTime(ulong petId) { Send("PET:KILL_HATCH_CD", petId, true); }

        public static void SendKillPlayCDTime() { Send("PET:KILL_PLAY_CD"); }

        public static void SendPlayPet(ulong petId, uint sheetId) { Send("PET:PLAY", petId, true, null, sheetId, true); }

        /// <summary>
        /// Enters the pet house of a character (the user's own or a friend's).
        /// </summary>
        public static void SendEnterPetHouse(ulong charId) { Send("PET:ENTER_HOUSE", charId, true); }

        public static void SendExchangePet(uint sheetId) { Send("PET:EXCHANGE", 0, false, null, sheetId, true); }

        public static void SendResolvePet(ulong[] petIds) { Send("PET:RESOLVE", 0, false, petIds); }

        public static void SendSwallow(ulong petId, ulong[] foodIds) { Send("PET:SWALLOW", petId, true, foodIds); }

        /// <summary>
        /// Asks what swallowing the food pets would give, before doing it.
        /// </summary>
        public static void SendTrySwallow(ulong petId, ulong[] foodIds) { Send("PET:TRY_SWALLOW", petId, true, foodIds); }

        public static void SendRequestCallPetInfo() { Send("PET:REQUEST_CALL_INFO"); }

        public static void SendRequestDebrisInfo() { Send("PET:REQUEST_DEBRIS_INFO"); }

        public static void SendRequestFormationInfo() { Send("PET:REQUEST_FORMATION_INFO"); }

        public static void SendTryFreeCallPet(TCallType callType) { Send("PET:FREE_CALL", 0, false, null, (uint)callType, true); }

        public static void SendTryExpensiveCallPet(TCallType callType) { Send("PET:EXPENSIVE_CALL", 0, false, null, (uint)callType, true); }

        public static void SendFormUpgrade(uint formationId) { Send("PET:FORM_UPGRADE", 0, false, null, formationId, true); }

        public static void SendFormDowngrade(uint formationId) { Send("PET:FORM_DOWNGRADE", 0, false, null, formationId, true); }

        public static void SendStartUse(uint formationId) { Send("PET:FORM_USE", 0, false, null, formationId, true); }

        /// <summary>
        /// Puts a pet at a place (data) of the formation.
        /// </summary>
        public static void SendSetFormationMember(int data, ulong petId) { Send("PET:FORM_MEMBER", petId, true, null, (uint)data, true); }

        /// <summary>
        /// Asks friends to lend a pet for the next dungeon.
        /// </summary>
        public static void SendRequirHelp()
        {
            mWaitingForHelpRequest = true;
            Send("PET:REQUIRE_HELP");
        }
    }
}
