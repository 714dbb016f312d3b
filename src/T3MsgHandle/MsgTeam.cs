/*
 * Sends team requests to the server as named messages and turns the one registered incoming event
 * into TeamManager calls. Every sender resets the shared MsgClient.mOutMsg and writes its message
 * name and at most one argument, either a uint dataSetIndex or a 64-bit character id. It sends
 * nothing if the header manager does not know the name. ImpulseTeamEx reads a leading type byte
 * and switches on it. Depending on the case, it reads a one-byte index or a uint itself, or leaves
 * the remainder for TeamManager to decode.
 */
namespace T3MsgHandle
{
    public class MsgTeam : MsgSuperFather
    {
        public MsgTeam()
        {
            
        }

        public override void RegisterMessageHandler()
        {
			AddMessageHandler ("TEAM:TEAM_IMPULSE_EX", ImpulseTeamEx);
        }
		
		public static void Build()
		{
			MsgClient.mOutMsg.Reset();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream  ("TEAM:BUILD",ref msg) == true) 
			{
				PushToServer (msg);
			}
		}
		
		public static void Dismiss()
		{
			MsgClient.mOutMsg.Reset();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if(FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream ("TEAM:DISMISS",ref msg) == true) 
			{
				PushToServer (msg);
			}
		}
		
		public static void SetLeader(uint dataSetIndex)
		{
			MsgClient.mOutMsg.Reset();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			// dataSetIndex is written here as a 32-bit uint, while incoming team events read the
			// member index as a single byte.
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream ("TEAM:SET_LEADER",ref msg) == true) 
			{
				msg.Serial(ref dataSetIndex);
				
				PushToServer (msg);
			}
		}
		
		public static void Leave()
		{
			MsgClient.mOutMsg.Reset();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream ("TEAM:LEAVE",ref msg) == true) 
			{
				PushToServer (msg);
			}
		}
		
		public static void Join()
		{
			MsgClient.mOutMsg.Reset();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream ("TEAM:JOIN",ref msg) == true) 
			{
				PushToServer (msg);
			}
		}

		public static void JoinProposal(ulong charId)
		{
			MsgClient.mOutMsg.Reset();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream  ("TEAM:TEAM_JOIN_PROPOSALEX",ref msg) == true) 
			{
				// The character id is written as a 64-bit value.
				msg.SerialUInt64(ref charId);

				PushToServer (msg);
			}
		}

		public static void JoinPropersalDecline()
		{
			MsgClient.mOutMsg.Reset();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream  ("TEAM:JOIN_PROPOSAL_DECLINE",ref msg) == true) 
			{
				PushToServer (msg);
			}
		}
		
		public static void Apply(ulong charId)
		{
			MsgClient.mOutMsg.Reset();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream  ("TEAM:TEAM_APPLYEX",ref msg) == true) 
			{
				msg.SerialUInt64(ref charId);

				PushToServer (msg);
			}
		}
		
		public static void ApplyAccept(uint dataSetIndex)
		{
			MsgClient.mOutMsg.Reset();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream ("TEAM:APPLY_ACCEPT",ref msg) == true) 
			{
				msg.Serial(ref dataSetIndex);
				
				PushToServer (msg) ;
			}
		}
		
		public static void ApplyDecline(uint dataSetIndex)
		{
			MsgClient.mOutMsg.Reset();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if(FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream ("TEAM:APPLY_DECLINE",ref msg) == true) 
			{
				msg.Serial(ref dataSetIndex);
				
				PushToServer (msg);
			}
		}
		
		public static void KickMember(uint dataSetIndex)
		{
			MsgClient.mOutMsg.Reset();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream ("TEAM:KICK",ref msg) == true) 
			{
				msg.Serial(ref dataSetIndex);

				PushToServer (msg);
			}
		}
		
		public static void ImpulseTeamEx(ref ZenraLix.BitMemStream impulse)
		{
			// A null stream is ignored before any read.
			if (impulse == null)
			{
				return;
			}
			
			// type starts at 8, a value no case handles; one type byte then picks the branch
			// below.
			byte type = 8;
			impulse.Serial (ref type);
			
			byte dataSetIndex = 0;
			uint factionUid = 0;
			switch (type) 
			{
			
			// Types 0 to 2 read a one-byte member index and then let TeamManager read the rest of
			// the stream; type 3 reads only the index and passes it to OnImpulseClearMember.
			case 0:
				impulse.Serial(ref dataSetIndex);
				FenteDex.Singleton<FenteDex.TeamManager>.GetInstance ().OnImpulseMemberBasic(dataSetIndex, ref impulse);
				break;
			case 1:
				impulse.Serial(ref dataSetIndex);
				FenteDex.Singleton<FenteDex.TeamManager>.GetInstance ().OnImpulseMemberHPMP(dataSetIndex, ref impulse);
				break;
			case 2:
				impulse.Serial(ref dataSetIndex);
				FenteDex.Singleton<FenteDex.TeamManager>.GetInstance ().OnImpulseMemberPos(dataSetIndex, ref impulse);
				break;
			case 3:
				impulse.Serial(ref dataSetIndex);
				FenteDex.Singleton<FenteDex.TeamManager>.GetInstance ().OnImpulseClearMember(dataSetIndex);
				break;
			// Types 4, 6 and 7 read nothing here and leave the whole remainder to TeamManager.
			case 4:
				FenteDex.Singleton<FenteDex.TeamManager>.GetInstance ().OnImpulseApplyerBasic( ref impulse);
				break;
			case 5:
				// Type 5 carries a uint, read as factionUid and passed to OnImpulseClearApplyer.
				impulse.Serial(ref factionUid);
				FenteDex.Singleton<FenteDex.TeamManager>.GetInstance ().OnImpulseClearApplyer(factionUid);
				break;
			case 6:
				FenteDex.Singleton<FenteDex.TeamManager>.GetInstance ().OnImpulseTeamFlag(ref impulse);
				break;
			case 7:
				FenteDex.Singleton<FenteDex.TeamManager>.GetInstance ().OnImpulseTeamInvite(ref impulse);
				break;
			// Any other type value is ignored and the rest of the stream is left unread.
			default:
				break;
			}
		}
	}
}
