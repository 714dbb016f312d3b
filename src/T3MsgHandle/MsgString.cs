/*
 * Handles server string traffic: replies to string-id lookups, dynamic phrases and strings,
 * message keys, dynamic notices, and broadcast text that becomes either a VIP top message or a
 * plain announcement. Each named handler reads its fields in a fixed order, or passes the stream
 * on, and forwards them to the string, chat, notice or message-code managers. The Dalrotec notice
 * is decoded as a PBDynStr. GetStringC2S requests a string by id through the shared
 * MsgClient.mOutMsg buffer. The fields mNameSB and mLastHudShowTime are state used only by
 * ImpulseRecvString.
 */
using System;
using UnityEngine;

namespace T3MsgHandle
{
    public class MsgString : MsgSuperFather
    {
        public MsgString()
        {
            
        }

        public override void RegisterMessageHandler ()
		{
			AddMessageHandler ("STRING_MANAGER:STRING_RESP", impulseStringResp);
			AddMessageHandler ("STRING_MANAGER:PHRASE_SEND", impulsePhraseSend);
			AddMessageHandler ("STRING:DYN_STRING", ImpulseDynString);
			AddMessageHandler ("STRING:UCSTRING", ImpulseRecvString);
			AddMessageHandler ("STRING:MSG_KEY", ImpulseMsgKey);

            AddDalrotecMessageHandler(ZentaRix.EDalrotecMessageId.MSG_DynamicNotice_Response, ImpluseDynamicNotice);
		}


        private void ImpluseDynamicNotice(ref ZenraLix.BitMemStream impulse)
        {
            ZentaRix.PBDynStr rsp = impulse.ReadPB<ZentaRix.PBDynStr>();
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().OnReceiveDynStr(rsp);
        }

		public void ImpulseRecvString (ref ZenraLix.BitMemStream impulse)
		{
			string chatString = string.Empty;
			// The chat text and the top flag are read first; the nickname and role id are read
			// only when the flag is set.
			impulse.Serial (ref chatString);
			bool isTop = false;
			impulse.Serial (ref isTop);

			if (isTop) 
			{
				uint timeNow = FenteDex.Singleton<FenteDex.CountDownManager>.GetInstance().GetTimeNow();
				string timeStr = string.Empty;


				ClientRTextSupport.GetLocalTimeRTextEx (timeNow, ClientRTextSupport.TDateTimeType.enDateTimeHHmmss, ref timeStr);

				string nickName = string.Empty;
                ulong roleID = 0;
				impulse.Serial(ref nickName);
                impulse.SerialUInt64(ref roleID);

                // A blacklisted sender is dropped after its fields are read, so no notice, chat
                // line or HUD event is produced.
                if (FenteDex.Singleton<FenteDex.FriendManager>.GetInstance().IsInBlackList(roleID))
                {
                    return;
                }

                FenteDex.Singleton<ExpressionManager>.GetInstance().PhraseExpressions(ref chatString);

				FenteDex.Singleton<HornMsgManager>.GetInstance().PushNotice(false, chatString, nickName, roleID);

				// mNameSB is reused across calls, so its length is cleared before each
				// AppendFormat. This first text is the sender header with the local time, sent to
				// the universe chat window.
				mNameSB.Length = 0;
				mNameSB.AppendFormat ("<S=ChnVIP>{0}<E=29,{1},{2}>{3}</E></S> {4}", new object[] { T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_logo_vip"), roleID, nickName, nickName, timeStr });
				FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().SendNewChatToWindow(Common.TChatChannel.universe, roleID, mNameSB.ToString(), chatString);

				mNameSB.Length = 0;
				
				// The second text puts the chat message itself inside the same markup, for the HUD
				// event.
				mNameSB.AppendFormat ("<S=ChnVIP>{0}<E=29,{1},{2}>{3}</E>: {4}</S>", new object[] { T3StringManager.StringManagerParser.instance().GetStaticStringVal("chat_logo_vip"), roleID, nickName, nickName, chatString });
				
				// Spaces HUD events at least DeltaChatInfoTime apart. With a delta of 3 and
				// mLastHudShowTime 10: at Time.time 11 the gap 1 is not over 3, so the event is
				// set for 13. Another at 11.5 gets 16. One at 20 gets 20, since 20 minus 16
				// exceeds 3.
				mLastHudShowTime = Time.time - mLastHudShowTime > xyjClient.Setting.DeltaChatInfoTime ? Time.time : mLastHudShowTime + xyjClient.Setting.DeltaChatInfoTime;

				ClientEvent e = FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEShowChannelChanged);
				// The event is filled in only when AddEvent returns an object.
				if(e != null)
				{
					e.SetID(Common.GameEventID.GEShowChannelChanged);
					e.AddParameter(mNameSB.ToString());
					e.SetTimelock(mLastHudShowTime);
				}
			}
			else 
			{
				// Without the top flag the text goes to the announcement notices only; no chat
				// window or HUD event is touched.
				FenteDex.Singleton<AnnounceNoticeManagerEx>.GetInstance().PushNotice(chatString);
			}
		}

		System.Text.StringBuilderEx mNameSB = new System.Text.StringBuilderEx();
		float  mLastHudShowTime = 0.0f;

		public void ImpulseMsgKey(ref ZenraLix.BitMemStream impulse)
		{
			string msgKey = string.Empty;
			impulse.Serial (ref msgKey);
			
			FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage(msgKey);
		}

		public void impulseStringResp(ref ZenraLix.BitMemStream impulse)
		{
			UInt32 stringID = 0;
			string retString = string.Empty;
			// A uint id is read before the string, and both go to receiveString.
			impulse.Serial(ref stringID);
			impulse.Serial(ref retString);
			T3StringManager.StringManagerClient.instance().receiveString(stringID, retString);
			
		}
		
		public  void impulsePhraseSend(ref ZenraLix.BitMemStream impulse)
		{
			T3StringManager.StringManagerClient.instance().receiveDynString(impulse);
		}
		
		public  void impulseLoadCache(ref ZenraLix.BitMemStream impulse)
		{
			
		}
		
		private  void ImpulseDynString (ref ZenraLix.BitMemStream impulse)
		{
			UInt32 id = 0;
			impulse.Serial (ref id);
            
            // The id is forwarded as a chat entry on the clintdynstring channel, cast to byte.
            FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().ReceivedChat((byte)Common.TChatChannel.clintdynstring, id);
		}


		public static void GetStringC2S(UInt32 stringID)
	    {
			MsgClient.mOutMsg.Reset();
			ZenraLix.BitMemStream msg = MsgClient.mOutMsg;
		    
			string messageName = "STRING_MANAGER:STRING_RQ";
			if(FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream(messageName,ref msg) == true)
			{
				msg.Serial(ref stringID);
				
				PushToServer(msg);
			}
			else 
			{
				Common.DebugLog.Log("<CStringManagerClient::getString> unknown message name 'STRING_MANAGER:STRING_RQ'");
				
				string str = "<CStringManagerClient::getString> unknown message name 'STRING_MANAGER:STRING_RQ'";
                System.Text.StringBuilderCache.Acquire();
				System.Text.StringBuilderCache.TheStringBuilder.Append(str);
				
				
				System.Text.StringBuilderCache.TheStringBuilder.Append(";");
				
				uint temp = (uint)stringID;
				
				System.Text.StringBuilderCache.TheStringBuilder.Append(temp);
				
				string up = string.Empty;
				System.Text.StringBuilderCache.GetStringWithRelease(ref up);
			}
	    }
    }
}
