/*
 * Links PvP matchmaking, challenges and battle-scene entry between the server and PvPManager. Most
 * registered named events read nothing from the stream and only trigger a PvPManager callback. The
 * challenge event reads one string, and the enter and wait-state events hand the stream on.
 * Outgoing requests are written into the shared MsgClient.mOutMsg buffer and pushed only when the
 * header manager knows the message name. The remaining-PvP-times request and its reply use the
 * Dalrotec channel with PB bodies instead of a named stream.
 */
namespace T3MsgHandle
{
	internal class MsgPvP : MsgSuperFather
	{
		public MsgPvP()
		{
			
		}
		
		public override void RegisterMessageHandler ()
		{
			AddMessageHandler("PVP:MATCH_OK", ImpulseMatchOk);
			AddMessageHandler("PVP:OTHER_PLAYER_DENY_IN", ImpulseDenyIn);
			AddMessageHandler("PVP:ASK_MATCH_OK", ImpulseAskingOk);
			AddMessageHandler("PVP:OTHER_PLAYER_LATE_IN", ImpulseOtherLateIn);
			AddMessageHandler("PVP:LATE_IN", ImpulseLateIn);
			AddMessageHandler("PVP:ASK_MATCH_AGAIN", ImpulseMatchAgain);
			AddMessageHandler("PVP:CHALENGE_YOU", ImpulseChallengeYou);
			AddMessageHandler("PVP:ENTER", ImpulsePlayerEnter);
            AddMessageHandler("PVP:PVP_WAIT_STATE", ImpulsePvPWaitStateChange);

            // This response arrives through the Dalrotec channel, not the name-keyed handler list.
            AddDalrotecMessageHandler(ZentaRix.EDalrotecMessageId.MSG_SinglePvPTimes_Response, OnSinglePvPTimesResponse);
		}

        //匹配成功
		public void ImpulseMatchOk (ref ZenraLix.BitMemStream impulse)
		{
			FenteDex.Singleton<PvPManager>.GetInstance().OnMatchOk();
		}
        //有人拒绝匹配
		public void ImpulseDenyIn (ref ZenraLix.BitMemStream impulse)
		{
			FenteDex.Singleton<PvPManager>.GetInstance().OnOtherMatchCanceled();
		}

        //有人请求匹配
		public void ImpulseAskingOk (ref ZenraLix.BitMemStream impulse)
		{
			FenteDex.Singleton<PvPManager>.GetInstance().OnAskOk();
		}
        //有人迟到
		public void ImpulseOtherLateIn (ref ZenraLix.BitMemStream impulse)
		{
			FenteDex.Singleton<PvPManager>.GetInstance().OnOtherLateIn();
		}
        //自己迟到
		public void ImpulseLateIn (ref ZenraLix.BitMemStream impulse)
		{
			FenteDex.Singleton<PvPManager>.GetInstance().OnLateIn();
		}
        //有人重新匹配
		public void ImpulseMatchAgain (ref ZenraLix.BitMemStream impulse)
		{
			FenteDex.Singleton<PvPManager>.GetInstance().OnReMatching();
		}
        //玩家邀请
		public void ImpulseChallengeYou (ref ZenraLix.BitMemStream impulse)
		{
			string nameGoRight = string.Empty;
			// The payload is one string read with SerialUnicodeString, not Serial, and nameGoRight
			// is the only value passed on.
			impulse.SerialUnicodeString(ref nameGoRight);
			
			FenteDex.Singleton<PvPManager>.GetInstance().OnSBChallengeYou(nameGoRight);
		}
        //玩家进入战斗场景
		public void ImpulsePlayerEnter (ref ZenraLix.BitMemStream impulse)
		{
			// The rest of the stream is handed to GetEnemyInfo, which does the reading.
			FenteDex.Singleton<PvPManager>.GetInstance().GetEnemyInfo(ref impulse);
		}

        public void ImpulsePvPWaitStateChange(ref ZenraLix.BitMemStream impulse)
        {
            FenteDex.Singleton<PvPManager>.GetInstance().PvPWaitStateChange(ref impulse);
        }

        //请求进入pvp匹配
		public static void AskForMatchPvP ()
		{
			// Reset comes before the name is written because mOutMsg is the single buffer shared
			// by all senders.
			MsgClient.mOutMsg.Reset ();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			if(FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("PVP:ASK_FOR_MATCH",ref msg) == true)
			{
				// A single byte follows the name and is always 0 here; CancleMatchPvP writes the
				// same byte.
				byte typeMark = 0;
				msg.Serial(ref typeMark);
				
				PushToServer(msg);
			}
		}

        //取消pvp匹配
		public static void CancleMatchPvP ()
		{
			MsgClient.mOutMsg.Reset ();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if(FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("PVP:CANCLE_MATCH",ref msg) == true)
			{
				byte typeMark = 0;
				msg.Serial(ref typeMark);
				
				PushToServer (msg) ;
			}
		}

        //同意进入pvp战斗场景
		public static void OkInPvP ()
		{
			MsgClient.mOutMsg.Reset ();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			// With no payload the message is just the name; an unknown name silently sends
			// nothing, unlike the present senders, which log it.
			if(FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("PVP:OK_IN",ref msg) == true)
			{
				PushToServer (msg) ;
			}
		}

        //拒绝进入pvp战斗场景
		public static void CancleInPvP ()
		{
			MsgClient.mOutMsg.Reset ();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if(FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("PVP:CANCLE_IN",ref msg) == true)
			{
				PushToServer (msg) ;
			}
		}

        //请求进入野外战斗场景
		public static void EnterWild()
		{
			MsgClient.mOutMsg.Reset ();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;

			if(FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("PVP:ENTER_WILD",ref msg) == true)
			{
				PushToServer (msg) ;
			}
		}

        //请求进入高玩酒泉野外战斗场景
		public static void EnterHLWild()
		{
			MsgClient.mOutMsg.Reset ();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;

			if(FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("PVP:ENTER_HL_WILD",ref msg) == true)
			{
				PushToServer (msg) ;
			}
		}

        //向玩家发起挑战
		public static void Challenge(ulong id)
		{
			MsgClient.mOutMsg.Reset ();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;

			if(FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("PVP:CHALLENGE",ref msg) == true)
			{
				// The target id is written as a 64-bit value with SerialUInt64.
				msg.SerialUInt64(ref id);
				
				PushToServer (msg) ;
			}
		}

		public static void AcceptChallenge(bool bAccept)
		{
			MsgClient.mOutMsg.Reset ();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;

			if(FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("PVP:AGREE_CHALLENGE",ref msg) == true)
			{
				// The answer is written as a bool right after the name.
				msg.Serial(ref bAccept);

				PushToServer (msg) ;
			}
		}

        //加载战斗场景完成
		public static void SendLoadPvPSceneEnd()
		{
			MsgClient.mOutMsg.Reset ();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
			
			if(FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("PVP:LOAD_SCENE_END",ref msg) == true)
			{
				PushToServer (msg) ;
			}
		}

        
        // 请求剩余pvp次数
        public static void SendPvPTimesRequest()
        {
            // The request body is an empty PBCommonNoParam; the answer comes back through
            // OnSinglePvPTimesResponse, registered for MSG_SinglePvPTimes_Response.
            ZentaRix.PBCommonNoParam pb = new ZentaRix.PBCommonNoParam();
            SendToServer(ZentaRix.EDalrotecMessageId.MSG_SinglePvPTimes_Request, pb);
        }

        public static void OnSinglePvPTimesResponse(ref ZenraLix.BitMemStream msg)
        {
            // ReadPB decodes the body as PBSinglePvPTimes, and only its times field reaches
            // PvPManager.
            ZentaRix.PBSinglePvPTimes pb = msg.ReadPB<ZentaRix.PBSinglePvPTimes>();

            FenteDex.Singleton<PvPManager>.GetInstance().SetPvPTimes(pb.times);
        }
	}
}
