/*
 * Mirrors the server's view of the user's team in two fixed arrays of slot objects. Each slot's
 * DataSetIndex equals its array index, and its Present flag marks whether the slot is in use. The
 * OnImpulse handlers read the server messages into these slots and post UI events. The action
 * methods only send requests through MsgTeam and change no local state, so the slots change only
 * when the server's reply arrives as an impulse.
 */
using Common;
using T3MsgHandle;
using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// The user's team as the server's team messages (MsgTeam.ImpulseTeamEx) give it: three
    /// member slots, twenty applicant slots, whether the user is in a team and the leader's slot.
    /// The actions go to the server through MsgTeam.
    /// </summary>
    public class TeamManager : Singleton<TeamManager>
    {
        public const int MaxMembers = 3;
        public const int MaxApplyers = 20;

        /// <summary>
        /// Both arrays hold an object in every slot after Clear, so the getters return null only
        /// for an index outside the array.
        /// </summary>
        private CTeamMemberDataEx[] mMembers = new CTeamMemberDataEx[MaxMembers];
        private CTMBasicData[] mApplyers = new CTMBasicData[MaxApplyers];
        private bool mInTeam;
        private int mLeaderIndex;

        /// <summary>
        /// Filling the slots in the constructor means an impulse can never arrive before the arrays
        /// are populated.
        /// </summary>
        public TeamManager()
        {
            Clear();
        }

        public static TeamManager instance
        {
            get { return GetInstance(); }
        }

        public static bool IsShortIdEqual(ulong fullId1, ulong fullId2)
        {
            return FriendManager.IsShortIdEqual(fullId1, fullId2);
        }

        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// Puts new slot objects in place instead of just clearing flags, so references taken
        /// earlier no longer reflect the slots.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < MaxMembers; i++)
            {
                mMembers[i] = new CTeamMemberDataEx();
                mMembers[i].DataSetIndex = (uint)i;
            }
            for (int i = 0; i < MaxApplyers; i++)
            {
                mApplyers[i] = new CTMBasicData();
                mApplyers[i].DataSetIndex = (uint)i;
            }
            mInTeam = false;
            mLeaderIndex = 0;
        }

        public bool IsInTeam()
        {
            return mInTeam;
        }

        public int GetLeaderIndex()
        {
            return mLeaderIndex;
        }

        /// <summary>
        /// Requires all three conditions: in a team, the leader slot occupied, and that slot's full
        /// id being the user's own.
        /// </summary>
        public bool IsLeader()
        {
            CTeamMemberDataEx leader = GetTeamMember(mLeaderIndex);
            return mInTeam && leader != null && leader.Present && Singleton<FriendManager>.GetInstance().IsMySelf(leader.FullId);
        }

        public ulong getLeaderId()
        {
            CTeamMemberDataEx leader = GetTeamMember(mLeaderIndex);
            // Returns 0 whenever the user is not in a team or the leader slot is empty.
            return mInTeam && leader != null && leader.Present ? leader.FullId : 0;
        }

        public CTeamMemberDataEx GetTeamMember(int index)
        {
            // Bounds-checked: an index below 0 or at least MaxMembers gives null instead of an
            // exception.
            return index >= 0 && index < MaxMembers ? mMembers[index] : null;
        }

        public CTMBasicData GetTeamApplyer(int index)
        {
            return index >= 0 && index < MaxApplyers ? mApplyers[index] : null;
        }

        /// <summary>
        /// Counts only slots whose Present flag is set; the array is always full length.
        /// </summary>
        public int GetApplyersCount()
        {
            int count = 0;
            for (int i = 0; i < MaxApplyers; i++)
            {
                if (mApplyers[i] != null && mApplyers[i].Present)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// These actions only send a request, and the slots change later when the server's impulses
        /// arrive.
        /// </summary>
        public void SetLeader(uint dataSetIndex) { MsgTeam.SetLeader(dataSetIndex); }

        public void KickMember(uint dataSetIndex) { MsgTeam.KickMember(dataSetIndex); }

        public void ApplyAccept(uint dataSetIndex) { MsgTeam.ApplyAccept(dataSetIndex); }

        public void ApplyDecline(uint dataSetIndex) { MsgTeam.ApplyDecline(dataSetIndex); }

        public void LeaveTeam() { MsgTeam.Leave(); }

        public void DisMissTeam() { MsgTeam.Dismiss(); }

        public void JoinProposal(ulong fullId) { MsgTeam.JoinProposal(fullId); }

        public void ApplyTeam(ulong fullId) { MsgTeam.Apply(fullId); }

        /// <summary>
        /// An out-of-range index is ignored. Otherwise the slot reads its own basic data from the
        /// stream and is marked present.
        /// </summary>
        public void OnImpulseMemberBasic(byte index, ref BitMemStream impulse)
        {
            CTeamMemberDataEx member = GetTeamMember(index);
            if (member == null)
            {
                return;
            }
            member.Serial(ref impulse);
            member.Present = true;
            ClientEventManager.GetInstance().AddEvent(GameEventID.GEUITeamMemberChanged);
        }

        /// <summary>
        /// Hit points, then mana points (32 bits each).
        /// </summary>
        public void OnImpulseMemberHPMP(byte index, ref BitMemStream impulse)
        {
            CTeamMemberDataEx member = GetTeamMember(index);
            if (member != null)
            {
                // The stream order is HP then MP, and the values go straight into the slot's
                // fields without any event.
                impulse.Serial(ref member.HP);
                impulse.Serial(ref member.MP);
            }
        }

        /// <summary>
        /// The server position, x then y (32 bits each).
        /// </summary>
        public void OnImpulseMemberPos(byte index, ref BitMemStream impulse)
        {
            CTeamMemberDataEx member = GetTeamMember(index);
            if (member != null)
            {
                // Written straight into the fields, and no event is posted.
                impulse.Serial(ref member.PosX);
                impulse.Serial(ref member.PosY);
            }
        }

        public void OnImpulseClearMember(byte index)
        {
            CTeamMemberDataEx member = GetTeamMember(index);
            if (member != null)
            {
                // Only the Present flag is cleared, so the old data stays in the slot until it is
                // next filled.
                member.Present = false;
                ClientEventManager.GetInstance().AddEvent(GameEventID.GEUITeamMemberChanged);
            }
        }

        /// <summary>
        /// The applicant's slot (8 bits), then its basic data.
        /// </summary>
        public void OnImpulseApplyerBasic(ref BitMemStream impulse)
        {
            byte index = 0;
            // The slot index comes first in the stream, before the applicant data.
            impulse.Serial(ref index);
            CTMBasicData applyer = GetTeamApplyer(index);
            if (applyer == null)
            {
                return;
            }
            applyer.Serial(ref impulse);
            applyer.Present = true;
            ClientEventManager.GetInstance().AddEvent(GameEventID.GEUITeamApplyerChanged);
        }

        public void OnImpulseClearApplyer(uint dataSetIndex)
        {
            // The uint is cast to int, and the bounds check in GetTeamApplyer then rejects any
            // value that is not a valid slot.
            CTMBasicData applyer = GetTeamApplyer((int)dataSetIndex);
            if (applyer != null)
            {
                applyer.Present = false;
                ClientEventManager.GetInstance().AddEvent(GameEventID.GEUITeamApplyerChanged);
            }
        }

        /// <summary>
        /// Whether the user is in a team (1 bit) and the leader's slot (8 bits). Leaving a team
        /// empties every slot.
        /// </summary>
        public void OnImpulseTeamFlag(ref BitMemStream impulse)
        {
            // Both values are read before anything changes, in the order in-team then leader slot.
            bool inTeam = false;
            byte leader = 0;
            impulse.Serial(ref inTeam);
            impulse.Serial(ref leader);
            if (!inTeam)
            {
                // Clear runs before the two fields are assigned, so its resets to false and slot 0
                // do not override the values just read.
                Clear();
            }
            mInTeam = inTeam;
            mLeaderIndex = leader;
            // All three events are posted on every flag message, so the identity, member and
            // applicant views all refresh.
            ClientEventManager.GetInstance().AddEvent(GameEventID.GEUITeamIdentityChanged);
            ClientEventManager.GetInstance().AddEvent(GameEventID.GEUITeamMemberChanged);
            ClientEventManager.GetInstance().AddEvent(GameEventID.GEUITeamApplyerChanged);
        }

        /// <summary>
        /// An invitation: the inviter's full id (64 bits) and name. The user accepts (TEAM:JOIN) or
        /// declines it.
        /// </summary>
        public void OnImpulseTeamInvite(ref BitMemStream impulse)
        {
            ulong fullId = 0;
            string name = string.Empty;
            impulse.SerialUInt64(ref fullId);
            impulse.Serial(ref name);
            // The static string "team_invite" is used as a format with the inviter's name as
            // argument {0}.
            string text = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("team_invite"), name);
            // Accepting calls MsgTeam.Join and declining calls MsgTeam.JoinPropersalDecline; the
            // window does the rest.
            AffrimManager.GetInstance().ShowAffrimWindow(text, MsgTeam.Join, MsgTeam.JoinPropersalDecline);
        }
    }
}
