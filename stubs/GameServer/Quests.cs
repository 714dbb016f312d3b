// Stands in for the game's server (game server): the quests of the settings, each character's quest states (can accept, accepted, can hand in, handed in), sent as the can-accept and accepted lists and, with the missions' (Missions.SendAll), the daily and other (achievement...) lists; accepting, handing in (refused while the goal is not reached; the quest's story told), giving up, awarding an other quest whose goal is reached, and the states that follow the character's level.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZentaRix;

namespace GameServer
{
    public static class Quests
    {
        /// <summary>The quest states as enQuestState numbers them.</summary>
        const uint CanAccept = (uint)enQuestState.enCanAcc, Running = (uint)enQuestState.enCannotCommit, Done = (uint)enQuestState.enCanCommit;
        const uint HandedIn = 100;

        /// <summary>Each character's quest states by quest id (a quest not there has not been offered).</summary>
        static readonly Dictionary<uint, Dictionary<uint, uint>> sStates = new Dictionary<uint, Dictionary<uint, uint>>();

        static IEnumerable<QuestDef> All { get { return World.Settings.Quests ?? new QuestDef[0]; } }

        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => SendAll(c));
            GameConnection.OnProto(EDalrotecMessageId.MSG_QuestAccept_Request, (c, pb) => Accept(c, Id(pb)));
            GameConnection.OnProto(EDalrotecMessageId.MSG_QuestCommit_Request, (c, pb) => HandIn(c, Id(pb), false));
            GameConnection.OnProto(EDalrotecMessageId.MSG_DailyCommit_Request, (c, pb) => HandIn(c, Id(pb), true));
            GameConnection.OnProto(EDalrotecMessageId.MSG_QuestAbandon_Request, (c, pb) => GiveUp(c, Id(pb)));
            GameConnection.OnProto(EDalrotecMessageId.MSG_QuestAward_Ruquest, (c, pb) => Award(c, Id(pb)));
        }

        static uint Id(MemoryStream pb)
        {
            return ProtoBuf.Serializer.Deserialize<PBQuest>(pb).quest_id;
        }

        static bool Daily(QuestDef q)
        {
            return q.Type == (uint)enQuestType.MISSION_TYPE_DAILY;
        }

        /// <summary>Achievements and the other quests that are awarded, not handed in (the other list).</summary>
        static bool Other(QuestDef q)
        {
            return q.Type >= (uint)enQuestType.MISSION_TYPE_ACHIEVE && q.Type < (uint)enQuestType.MISSION_TYPE_UNKNOWN;
        }

        /// <summary>The quests of the can-accept and accepted lists.</summary>
        static bool Main(QuestDef q)
        {
            return !Daily(q) && !Other(q);
        }

        /// <summary>
        /// The character's states, brought up to date: a quest whose first quest is handed in is
        /// offered (a daily or other one runs at once), and a running quest whose level is reached
        /// is done (and a done one below it runs again); an other quest done may be awarded.
        /// </summary>
        static Dictionary<uint, uint> States(Character ch)
        {
            if (!sStates.TryGetValue(ch.Id, out Dictionary<uint, uint> states))
                sStates[ch.Id] = states = new Dictionary<uint, uint>();
            foreach (QuestDef q in All)
            {
                if (!states.ContainsKey(q.Id) && (q.After == 0 || states.GetValueOrDefault(q.After) == HandedIn))
                    states[q.Id] = Main(q) ? CanAccept : Running;
                if (states.TryGetValue(q.Id, out uint state) && (state == Running || state == Done))
                    states[q.Id] = ch.Level >= q.Level ? Done : Running;
            }
            return states;
        }

        static PBQuest Pb(QuestDef q, uint state, Character ch)
        {
            PBQuest pb = new PBQuest
            {
                quest_id = q.Id, quest_state = state, quest_type = q.Type, quest_title = q.Title, quest_desc = q.Desc,
                npc_accept = q.NpcAccept, npc_commit = q.NpcCommit, may_giveup = q.MayGiveup, dlg_accept = q.DlgAccept ?? string.Empty, dlg_commit = q.DlgCommit ?? string.Empty,
                goal = new PBGoal { dyn_str = new PBDynStr { str_name = q.Goal }, process_str = System.Math.Min(ch.Level, (uint)q.Level) + "/" + q.Level },
                award_state = !Other(q) ? 0 : state == Done ? (uint)enOtherAwardState.enCanAward : state == HandedIn ? (uint)enOtherAwardState.enAwarded : 0,
            };
            foreach (StartingItem reward in q.Rewards ?? new StartingItem[0])
                pb.rewards.Add(new PBReward { sheet_id = World.SheetId(reward.Sheet), quantity = reward.Quantity });
            return pb;
        }

        static void Send(GameConnection c, EDalrotecMessageId id, enOpType op, IEnumerable<QuestDef> quests)
        {
            Dictionary<uint, uint> states = States(c.Character);
            PBQuestChangeResponse answer = new PBQuestChangeResponse { op_type = (uint)op };
            answer.quest_list.AddRange(quests.Select(q => Pb(q, states.GetValueOrDefault(q.Id), c.Character)));
            c.SendProto(id, answer);
        }

        /// <summary>The can-accept and accepted lists (INIT).</summary>
        static void SendAll(GameConnection c)
        {
            if (c.Character == null)
                return;
            Dictionary<uint, uint> states = States(c.Character);
            Send(c, EDalrotecMessageId.MSG_QuestCanAcc_Response, enOpType.enINIT, All.Where(q => Main(q) && states.GetValueOrDefault(q.Id) == CanAccept));
            Send(c, EDalrotecMessageId.MSG_QuestAccepted_Response, enOpType.enINIT, All.Where(q => Main(q) && (states.GetValueOrDefault(q.Id) == Running || states.GetValueOrDefault(q.Id) == Done)));
        }

        /// <summary>For the missions, which send the daily and other lists whole: the character's running or done daily quests, or its other quests.</summary>
        public static IEnumerable<PBQuest> Listed(Character ch, bool daily)
        {
            Dictionary<uint, uint> states = States(ch);
            return All.Where(q => daily ? Daily(q) && (states.GetValueOrDefault(q.Id) == Running || states.GetValueOrDefault(q.Id) == Done) : Other(q))
                .Select(q => Pb(q, states.GetValueOrDefault(q.Id), ch)).ToList();
        }

        /// <summary>
        /// After a level change: the running or done quests whose state changed (MODIFY), and the
        /// can-accept list again when it changed; a quest's goal reached is told (QUEST_GOAL_REACHED,
        /// the target complete notice).
        /// </summary>
        public static void Update(GameConnection c)
        {
            if (c.Character == null)
                return;
            Dictionary<uint, uint> before = new Dictionary<uint, uint>(sStates.GetValueOrDefault(c.Character.Id) ?? new Dictionary<uint, uint>());
            Dictionary<uint, uint> after = States(c.Character);
            List<QuestDef> changed = All.Where(q => before.GetValueOrDefault(q.Id) != after.GetValueOrDefault(q.Id)).ToList();
            if (changed.Count == 0)
                return;
            Send(c, EDalrotecMessageId.MSG_QuestAccepted_Response, enOpType.enMODIFY, changed.Where(Main));
            Send(c, EDalrotecMessageId.MSG_Daily_RESPONSE, enOpType.enMODIFY, changed.Where(Daily));
            Send(c, EDalrotecMessageId.MSG_QuestOther_Response, enOpType.enMODIFY, changed.Where(Other));
            if (changed.Any(q => !Other(q) && before.GetValueOrDefault(q.Id) == Running && after.GetValueOrDefault(q.Id) == Done))
                c.SendMsgKey("QUEST_GOAL_REACHED");
        }

        static void Accept(GameConnection c, uint id)
        {
            QuestDef q = All.FirstOrDefault(d => d.Id == id);
            if (c.Character == null || q == null || Daily(q) || States(c.Character).GetValueOrDefault(id) != CanAccept)
                return;
            States(c.Character)[id] = Running;
            Send(c, EDalrotecMessageId.MSG_QuestCanAcc_Response, enOpType.enDELETE, new[] { q });
            Send(c, EDalrotecMessageId.MSG_QuestAccepted_Response, enOpType.enAPPEND, new[] { q });
        }

        /// <summary>
        /// Handing in a quest whose goal is reached: its rewards, the quest gone from its list (a daily
        /// one counts for the day's liveness), its story told and the quests that it opens offered.
        /// One not done is refused (QUEST_NOT_DONE).
        /// </summary>
        static void HandIn(GameConnection c, uint id, bool daily)
        {
            QuestDef q = All.FirstOrDefault(d => d.Id == id);
            if (c.Character == null || q == null || Daily(q) != daily || Other(q) || !Take(c, q))
                return;
            Dictionary<uint, uint> states = States(c.Character);
            Send(c, daily ? EDalrotecMessageId.MSG_Daily_RESPONSE : EDalrotecMessageId.MSG_QuestAccepted_Response, enOpType.enDELETE, new[] { q });
            if (daily)
                Liveness.Done(c, "PDT_Dailytasks");
            if (q.Story != null)
                c.SendMsgKey(q.Story);
            List<QuestDef> opened = All.Where(d => d.After == id && Main(d)).ToList();
            if (opened.Count > 0)
            {
                Send(c, EDalrotecMessageId.MSG_QuestCanAcc_Response, enOpType.enINIT, All.Where(d => Main(d) && states.GetValueOrDefault(d.Id) == CanAccept));
            }
        }

        /// <summary>A quest done is handed in and its rewards given; one not done is refused (QUEST_NOT_DONE).</summary>
        static bool Take(GameConnection c, QuestDef q)
        {
            Dictionary<uint, uint> states = States(c.Character);
            if (states.GetValueOrDefault(q.Id) != Done)
            {
                c.SendMsgKey("QUEST_NOT_DONE");
                return false;
            }
            states[q.Id] = HandedIn;
            foreach (StartingItem reward in q.Rewards ?? new StartingItem[0])
                Rewards.Give(c, reward.Sheet, reward.Quantity);
            return true;
        }

        /// <summary>An other quest whose goal is reached gives its rewards once (then awarded); one not reached is refused (QUEST_NOT_DONE).</summary>
        static void Award(GameConnection c, uint id)
        {
            QuestDef q = All.FirstOrDefault(d => d.Id == id);
            if (c.Character == null || q == null || !Other(q) || !Take(c, q))
                return;
            Send(c, EDalrotecMessageId.MSG_QuestOther_Response, enOpType.enMODIFY, new[] { q });
        }

        /// <summary>An accepted quest that may be given up is offered again.</summary>
        static void GiveUp(GameConnection c, uint id)
        {
            QuestDef q = All.FirstOrDefault(d => d.Id == id);
            Dictionary<uint, uint> states = c.Character == null ? null : States(c.Character);
            if (q == null || states == null || !q.MayGiveup || (states.GetValueOrDefault(id) != Running && states.GetValueOrDefault(id) != Done))
                return;
            states[id] = CanAccept;
            Send(c, EDalrotecMessageId.MSG_QuestAccepted_Response, enOpType.enDELETE, new[] { q });
            Send(c, EDalrotecMessageId.MSG_QuestCanAcc_Response, enOpType.enINIT, All.Where(d => Main(d) && states.GetValueOrDefault(d.Id) == CanAccept));
        }
    }
}
