// Stands in for the game's server (game server): the missions of settings "missions" that reward a character once (daily tasks, login days, new server, grow-up, rank and VIP rewards): each one's progress comes from what the character did or is, and its reward is handed out once when it is reached, within its time.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZentaRix;

namespace GameServer
{
    public static class Missions
    {
        /// <summary>A character's progress in a mission; a daily one's starts again each day.</summary>
        class Progress
        {
            public int Day, Count;
            public bool Done;
        }

        static readonly Dictionary<(uint, int), Progress> sProgress = new Dictionary<(uint, int), Progress>();
        /// <summary>The day each character last entered the world or saw a day begin, and how many days it did.</summary>
        static readonly Dictionary<uint, (int Last, int Days)> sLogins = new Dictionary<uint, (int, int)>();
        /// <summary>What each character was last sent of its missions (by id: reached).</summary>
        static readonly Dictionary<uint, Dictionary<int, bool>> sSent = new Dictionary<uint, Dictionary<int, bool>>();

        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => { if (c.Character != null) { LoggedIn(c); SendAll(c, enOpType.enINIT); } });
            GameConnection.OnProto(EDalrotecMessageId.MSG_DailyCommit_Request, (c, pb) => Award(c, pb, enQuestType.MISSION_TYPE_DAILY));
            GameConnection.OnProto(EDalrotecMessageId.MSG_QuestAward_Ruquest, (c, pb) => Award(c, pb, null));
            GameConnection.OnProto(EDalrotecMessageId.MSG_QuestOther_Commit, (c, pb) => Award(c, pb, null));
            GameConnection.OnProto(EDalrotecMessageId.MSG_QuestVIPAward_Request, (c, pb) => Award(c, pb, enQuestType.MISSION_TYPE_VIP));
            Calendar.NewDay += c => { LoggedIn(c); SendAll(c, enOpType.enMODIFY); };
        }

        static enQuestType Type(MissionInfo m)
        {
            return System.Enum.Parse<enQuestType>(m.Type);
        }

        /// <summary>New server and rank rewards last the first NewServerDays of the server.</summary>
        static bool InTime(MissionInfo m)
        {
            enQuestType type = Type(m);
            return (type != enQuestType.MISSION_TYPE_SERVER_OPEN && type != enQuestType.MISSION_TYPE_BATTLE_RANK && type != enQuestType.MISSION_TYPE_PVP_RANK)
                || Calendar.Today < World.Settings.NewServerDays;
        }

        static Progress Of(Character ch, MissionInfo m)
        {
            if (!sProgress.TryGetValue((ch.Id, m.Id), out Progress p) || (Type(m) == enQuestType.MISSION_TYPE_DAILY && p.Day != Calendar.Today))
                sProgress[(ch.Id, m.Id)] = p = new Progress { Day = Calendar.Today };
            return p;
        }

        /// <summary>How far the character is: what it did, its level, VIP level or days of login; a rank mission counts its place.</summary>
        static int Count(Character ch, MissionInfo m)
        {
            switch (m.Event)
            {
                case "level": return (int)ch.Level;
                case "vipLevel": return (int)ch.Info.GetValueOrDefault("VIP_LEVEL");
                case "login": return sLogins.GetValueOrDefault(ch.Id).Days;
                case "battleRank": return Ranks.Place(ch, "BATTLE_SCORE");
                case "pvpRank": return Ranks.Place(ch, "PVP_SCORE");
                default: return Of(ch, m).Count;
            }
        }

        static bool Reached(Character ch, MissionInfo m)
        {
            int count = Count(ch, m);
            return m.Event.EndsWith("Rank") ? count > 0 && count <= m.Count : count >= m.Count;
        }

        /// <summary>Done: state 0 (awarded 2); reached: 3 (1); else 2 (0). The goal shows the progress against the target.</summary>
        static PBQuest Quest(Character ch, MissionInfo m)
        {
            bool done = Of(ch, m).Done, reached = Reached(ch, m);
            PBQuest q = new PBQuest
            {
                quest_id = (uint)m.Id,
                quest_type = (uint)Type(m),
                quest_title = m.Title,
                quest_desc = m.Desc,
                quest_state = done ? 0u : reached ? (uint)enQuestState.enCanCommit : (uint)enQuestState.enCannotCommit,
                award_state = done ? (uint)enOtherAwardState.enAwarded : reached ? (uint)enOtherAwardState.enCanAward : 0u,
                goal = new PBGoal
                {
                    dyn_str = new PBDynStr
                    {
                        str_name = m.Goal,
                        str_params =
                        {
                            new PBParam { param_type = (uint)param_type.param_str, param_str = System.Math.Min(Count(ch, m), m.Count).ToString() },
                            new PBParam { param_type = (uint)param_type.param_str, param_str = m.Count.ToString() },
                        },
                    },
                },
            };
            foreach (RewardInfo r in m.Rewards)
                q.rewards.Add(new PBReward { sheet_id = World.SheetId(r.Sheet), quantity = r.Quantity });
            return q;
        }

        /// <summary>
        /// The daily tasks not handed in (MSG_Daily_RESPONSE, always the whole list), the VIP rewards
        /// in level order (MSG_QuestVIP_Response) and the others (MSG_QuestOther_Response), whole
        /// (enINIT) or each one's new state (enMODIFY); the daily and other lists with the quests' (Quests.Listed).
        /// </summary>
        static void SendAll(GameConnection c, enOpType op)
        {
            Character ch = c.Character;
            List<MissionInfo> all = World.Settings.Missions.ToList();
            sSent[ch.Id] = all.ToDictionary(m => m.Id, m => Reached(ch, m));
            PBQuestChangeResponse daily = new PBQuestChangeResponse { op_type = (uint)enOpType.enINIT }, vip = new PBQuestChangeResponse { op_type = (uint)op }, others = new PBQuestChangeResponse { op_type = (uint)op };
            foreach (MissionInfo m in all)
            {
                enQuestType type = Type(m);
                if (type == enQuestType.MISSION_TYPE_DAILY)
                {
                    if (!Of(ch, m).Done)
                        daily.quest_list.Add(Quest(ch, m));
                }
                else
                    (type == enQuestType.MISSION_TYPE_VIP ? vip : others).quest_list.Add(Quest(ch, m));
            }
            daily.quest_list.AddRange(Quests.Listed(ch, true));
            others.quest_list.AddRange(Quests.Listed(ch, false));
            c.SendProto(EDalrotecMessageId.MSG_Daily_RESPONSE, daily);
            c.SendProto(EDalrotecMessageId.MSG_QuestVIP_Response, vip);
            c.SendProto(EDalrotecMessageId.MSG_QuestOther_Response, others);
        }

        /// <summary>Sends the missions again when one of them has been reached or lost since they were last sent.</summary>
        public static void Update(GameConnection c)
        {
            if (c.Character == null || !sSent.TryGetValue(c.Character.Id, out Dictionary<int, bool> sent))
                return;
            if (World.Settings.Missions.Any(m => sent.GetValueOrDefault(m.Id) != Reached(c.Character, m)))
                SendAll(c, enOpType.enMODIFY);
        }

        /// <summary>The character did what missions of this event count ("join", "offline").</summary>
        public static void Did(GameConnection c, string what)
        {
            foreach (MissionInfo m in World.Settings.Missions.Where(m => m.Event == what))
                ++Of(c.Character, m).Count;
            SendAll(c, enOpType.enMODIFY);
        }

        /// <summary>A day of login counts once, the first time the character is in the world that day.</summary>
        static void LoggedIn(GameConnection c)
        {
            (int Last, int Days) login = sLogins.GetValueOrDefault(c.Character.Id, (-1, 0));
            if (login.Last != Calendar.Today)
                sLogins[c.Character.Id] = (Calendar.Today, login.Days + 1);
        }

        /// <summary>
        /// A PBQuest with the mission's id: its rewards, once. Refused when it is none of this kind,
        /// was awarded (MISSION_AWARDED), is not reached (MISSION_NOT_REACHED) or is over (ACTIVITY_OVER).
        /// </summary>
        static void Award(GameConnection c, MemoryStream pb, enQuestType? kind)
        {
            uint id = ProtoBuf.Serializer.Deserialize<PBQuest>(pb).quest_id;
            MissionInfo m = World.Settings.Missions.FirstOrDefault(x => x.Id == id);
            if (c.Character == null || m == null)
                return;
            enQuestType type = Type(m);
            if (kind == null ? type == enQuestType.MISSION_TYPE_DAILY || type == enQuestType.MISSION_TYPE_VIP : type != kind)
                return;
            Progress p = Of(c.Character, m);
            if (p.Done)
                c.SendMsgKey("MISSION_AWARDED");
            else if (!InTime(m))
                c.SendMsgKey("ACTIVITY_OVER");
            else if (!Reached(c.Character, m))
                c.SendMsgKey("MISSION_NOT_REACHED");
            else
            {
                p.Done = true;
                foreach (RewardInfo r in m.Rewards)
                    Rewards.Give(c, r.Sheet, r.Quantity);
                if (type == enQuestType.MISSION_TYPE_DAILY)
                    Liveness.Done(c, "PDT_Dailytasks");
                SendAll(c, enOpType.enMODIFY);
            }
        }
    }
}
