/*
 * Turns message clauses into on-screen output. Load builds a map from module name to a bracketed
 * template, using the channel strings in xyjClient.Setting.Channels. ShowClauseText splits an
 * incoming clause into a module header and a body, then looks up that module's template. It sends
 * the body, wrapped in colour markup, to each location the template names. ShowMessage,
 * ShowServerMessageCode and OnReceiveDynStr feed ShowClauseText from a string key, a raw clause or
 * a protobuf dynamic string. ShowMessageByLoc passes the text to the panel, chat, event or audio
 * system for each location. Init must run before Load, and Load before any clause can show,
 * because clauses for an unmapped module are dropped without output.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FenteDex;
using T3StringManager;

namespace Common
{
    internal class MessageCodeMgr : FenteDex.RSingleton<MessageCodeMgr>
    {
        public static MessageCodeMgr instance { get { return GetInstance(); } }

        /// <summary>
        /// Maps a module name to its template, which is the part of a channel string from its first
        /// '[' on. It is filled by Load, read by ShowClauseText, and null until Init runs.
        /// </summary>
        private Dictionary<string, string> mChanelMap;

        /// <summary>
        /// Audio name taken from an AD: entry in a clause header. It is reset at the start of each
        /// ShowClauseText call and played at its end if non-empty.
        /// </summary>
        private string mAudioFile = string.Empty;

        /// <summary>
        /// Scratch builder shared by Load, ShowMessage and ShowClauseText. Each use first sets
        /// Length to 0, and the text is copied out with ToString before the next step reuses the
        /// builder.
        /// </summary>
        private System.Text.StringBuilderEx mSB = new System.Text.StringBuilderEx();

        /// <summary>
        /// In the shown code only DEFAULT is used, as the fallback module string when a header or
        /// channel string gives no module.
        /// </summary>
        public enum ClauseType
        {
            DEFAULT = 0,
            SCRSYS,
            CREERR,
            WINTIP,
            CHAT,
            LINGXU,
            FBTALK,
            FBINFO,
            SYSPROMPT,
            GMMSG,
            AROUND,
            MIDSTORY,
            PLYMSG,
            HORNMSG,
            QUESTMSG,
            SELLMSG,
			IU_GUILD_CHAT,
			IU_UNIVERSE_CHAT,
            UIFX,
            AUDIO,
            MEET_NOTICE,
            SYSINFO
        };

        /// <summary>
        /// Parsed by name, case-insensitively, from a template's location label, so the names
        /// matter rather than the numbers. AROUND and GMMSG sit in a different order than in
        /// ClauseType, so the two enums do not line up by value.
        /// </summary>
        public enum TextLocation
        {
            DEFAULT = 0,
            SCRSYS,
            CREERR,
            WINTIP,
            CHAT,
            LINGXU,
            FBTALK,
            FBINFO,
            SYSPROMPT,
            AROUND,
            GMMSG,
            MIDSTORY,
            PLYMSG,
            HORNMSG,
            QUESTMSG,
            SELLMSG,
		    IU_GUILD_CHAT,
			IU_UNIVERSE_CHAT,
            UIFX,
            AUDIO,
            MEET_NOTICE,
            SYSINFO
        };

        /// <summary>
        /// Creates an empty map. Load returns false until this has run, and Clear would throw on
        /// the null map.
        /// </summary>
        public void Init()
        {
            mChanelMap = new Dictionary<string, string>();
            mAudioFile = string.Empty;
        }

        public void Clear()
        {
            mChanelMap.Clear();
            mAudioFile = string.Empty;
        }

        /// <summary>
        /// Returns false when there is no map, no channel list or an empty one, or when any
        /// exception occurs. An exception partway through leaves the entries added so far in the
        /// map.
        /// </summary>
        public bool Load()
        {
            if (mChanelMap == null)
            {
                return false;
            }

            if (xyjClient.Setting.Channels == null || xyjClient.Setting.Channels.Count == 0)
            {
                return false;
            }

            try
            {
                for (var i = 0; i < xyjClient.Setting.Channels.Count; i++)
                {
                    mSB.Length = 0;
                    // Null or empty channel strings are skipped; mSB was already cleared, so
                    // nothing carries over to the next channel.
                    if(string.IsNullOrEmpty(xyjClient.Setting.Channels[i].Chanel))
                    {
                        continue;
                    }

                    mSB.Append(xyjClient.Setting.Channels[i].Chanel);
                    StringBuilderEx clause = new StringBuilderEx();
                    string module = ClauseType.DEFAULT.ToString(); 
                    bool bFirst = true;
                    // Splits the channel string at its first '['. The trimmed text before it
                    // becomes the key, and the rest, starting with '[', becomes the template. For
                    // example, "SCRSYS [SCRSYS]" gives key SCRSYS and template "[SCRSYS]". With no
                    // '[' at all, the key stays DEFAULT and the whole string is the template.
                    for (int j = 0, count = mSB.Length; j < count; j++)
                    {
                        // Only the first '[' ends the key. Later brackets are copied like any
                        // other character, and this '[' itself is appended after clause is reset.
                        if (mSB[j] == '[' && bFirst)
                        {
                            try
                            {
                                module = clause.ToString().Trim();
                            }
                            catch (Exception _Exception)
                            {
                                UnityEngine.Debug.LogWarning(_Exception);
                                module = ClauseType.DEFAULT.ToString();
                            }
                            clause.Length = 0;
                            bFirst = false;
                        }

                        clause.Append(mSB[j]);
                    }

                    // For duplicate keys the first channel's template is kept, and later ones are
                    // ignored without error.
                    if (!mChanelMap.ContainsKey(module))
                    {
                        mChanelMap.Add(module, clause.ToString());
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 对外支持使用 key 调用接口
        /// </summary>
        /// <param name="key"></param>
        public void ShowMessage(string key)
        {
            // Resolves the key to clause text through StrMgrEx. A null result instead shows a
            // SCRSYS-module clause that names the unresolved key, which appears only if Load
            // mapped a SCRSYS module.
            string strKey = Singleton<StrMgrEx>.GetInstance().GetStr(key);
            if (strKey != null)
            {
                ShowClauseText(strKey);
            }
            else
            {
                mSB.Length = 0;
                mSB.AppendFormat("&SCRSYS&Unknow Error [{0}]", key);
                ShowClauseText(mSB.ToString());
            }
        }

        /// <summary>
        /// Shows a clause as given, without any key lookup.
        /// </summary>
        public void ShowServerMessageCode(string clause)
        {
            ShowClauseText(clause);
        }


        public void OnReceiveDynStr(ZentaRix.PBDynStr pb)
        {
            if (pb == null)
                return;

            // The text StrMgrEx builds from the protobuf goes to ShowClauseText; unlike
            // ShowMessage, there is no fallback message.
            string strMsgKey = Singleton<StrMgrEx>.GetInstance().GetStr(pb);
            ShowClauseText(strMsgKey);
        }

        /// <summary>
        /// SCRSYS output ends here, as a string-type message panel.
        /// </summary>
        public void ShowMsgText(string msgText)
        {
            Singleton<MsgPanelManager>.GetInstance().ShowMsgPanel(TMsgType.MsgString, msgText);
        }

        private void ShowCreatePlayerMsgText(string msgText)
        {
            // Raises GECreateCharError with the text as its only parameter; parameters are added
            // only when AddEvent returns an event.
            ClientEvent evt = ClientEventManager.GetInstance().AddEvent(GameEventID.GECreateCharError);
            if (evt != null)
            {
                evt.SetID(GameEventID.GECreateCharError);
                evt.AddParameter(msgText);
            }
        }

        /// <summary>
        /// 副本中的提示
        /// </summary>
        /// <param name="msgText"></param>
        private void ShowDungeonMsgText(string msgText)
        {
            // If the PFP_FBPrompt window already exists, the text reaches it through a GEUIFBInfo
            // event. Otherwise the window is opened and the text is handed to DungeonMsgPanel
            // directly.
            if (GameUIManager.instance.GetWindow("PFP_FBPrompt"))
            {
                ClientEvent evt = ClientEventManager.GetInstance().AddEvent(GameEventID.GEUIFBInfo);
                if (evt != null)
                {
                    evt.SetID(GameEventID.GEUIFBInfo);
                    evt.AddParameter(msgText);
                }
            }
            else
            {
                GameUIManager.instance.ShowWindow("PFP_FBPrompt");
                DungeonMsgPanel.InitContext(msgText);
            }
        }

        /// <summary>
        /// output is the body wrapped in &lt;S=colour&gt;…&lt;/S&gt;, and outputNoStyle is the bare
        /// body. QUESTMSG, UIFX and AUDIO use the bare body because they parse it or use it as a
        /// name, while the other cases display the styled text. CHAT and locations with no case,
        /// such as LINGXU and AROUND, do nothing.
        /// </summary>
        private void ShowMessageByLoc(TextLocation location, ref string output, ref string outputNoStyle)
        {
            switch (location)
            {
                case TextLocation.SCRSYS:
                {
                    ShowMsgText(output);
                }
                    break;
                case TextLocation.CREERR:
                    {
                        ShowCreatePlayerMsgText(output);
                    }
                    break;
                case TextLocation.WINTIP:
                    {
                        // Parameters are appended in this order: prompt type, a false flag, then
                        // the text.
                        ClientEvent evt = ClientEventManager.GetInstance().AddEvent(GameEventID.GEUIPromptMsgShow);
                        if (evt != null)
                        {
                            evt.SetID(GameEventID.GEUIPromptMsgShow);
                            evt.AddParameter(PromptUIType.UnKnown);
                            evt.AddParameter(false);
                            evt.AddParameter(output);
                        }
                    }
                    break;
                case TextLocation.CHAT:
                    break;
                case TextLocation.FBTALK:
                    {
                        // Example: the styled output "<S=c>a|5|b</S>" splits into "<S=c>a", "5"
                        // and "b</S>", giving the text "<S=c>ab</S>" and sequence id 5. With fewer
                        // than three parts, or a non-numeric id, nothing is sent.
                        string [] msg = output.Split('|');
                        if (msg.Length >= 3)
                        {
                            uint seqId = 0;
                            string strOutPut = msg[0] + msg[2];
                            if (uint.TryParse(msg[1], out seqId))
                            {
                                T3MsgHandle.MsgClient.FBTalk(seqId, ref strOutPut);
                            }
                        }
                    }
                    break;
                case TextLocation.FBINFO:
                    {
                        ShowDungeonMsgText(output);
                    }
                    break;
                case TextLocation.SYSPROMPT:
                    {
                        Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(output);
                    }
                    break;
                case TextLocation.GMMSG:
                    {
                        Singleton<AnnounceNoticeManagerEx>.GetInstance().PushNotice(@output);
                    }
                    break;
                case TextLocation.MIDSTORY:
                    {
                        StoryMessagePanel.mWords = output;
                        GameUIManager.instance.ShowWindow("PGM_GuideMessage");
                    }
                    break;
                case TextLocation.PLYMSG:
                    {
                        Singleton<PlayerMsgNoticeManager>.GetInstance().PushNotice(output);
                    }
                    break;
                case TextLocation.HORNMSG:
                    {
                        Singleton<HornMsgManager>.GetInstance().PushNotice(true, output);
                    }
                    break;
                case TextLocation.QUESTMSG:
                    {
                        // The bare body must split on ':' into exactly two parts. "A:B" passes A
                        // and B to the goals panel, while no colon or more than one shows nothing.
                        string[] quest = outputNoStyle.Trim().Split(':');
                        if (quest.Length == 2)
                        {
                            Singleton<UIGoalsDoneManager>.GetInstance().ShowGoalsDonePanel(quest[0], quest[1]);
                        }
                    }
                    break;
                case TextLocation.SELLMSG:
                    {
                        if (!String.IsNullOrEmpty(output))
                        {
                            Singleton<UIDragBagSellSuccessPanelManager>.GetInstance().ShowDragBagSellPrompt(output, true);
                        }
                    }
                    break;
                case TextLocation.IU_GUILD_CHAT:
                    {
                        GroupManager.GetInstance().sendMsgToGuildIU(output);
                    }
                    break;
                case TextLocation.IU_UNIVERSE_CHAT:
                    {
                        GroupManager.GetInstance().sendMsgToUniverseIU(output);
                    }
                    break;
                case TextLocation.UIFX:
                    {
                        // Opens the effects window with the bare body as its parameter, but only
                        // while that window is not already visible. A UIFX clause arriving during
                        // display is dropped.
                        if (!String.IsNullOrEmpty(outputNoStyle) && !GameUIManager.instance.IsPanelVisible("PSE_SpecialEffects"))
                        {
                            List<string> param = new List<string>();
                            param.Add(outputNoStyle);
                            GameUIManager.instance.ShowWindow("PSE_SpecialEffects", true, param);
                        }
                    }
                    break;
                //此案例用来播放 语音。语音文件客户端写死，所以仅播放 语音
                case TextLocation.AUDIO:
                    {
                        // Here the bare body is the audio name itself.
                        if (!String.IsNullOrEmpty(outputNoStyle))
                        {
                            Singleton<AudioManager>.GetInstance().PlayAudioSimple(outputNoStyle);
                        }
                    }
                    break;
                case TextLocation.MEET_NOTICE:
                    {
                        // A meeting notice goes to the guild channel twice: once as a new-chat
                        // entry and once through refreshChat.
                        Singleton<ChatManager>.GetInstance().refreshNewChat(TChatChannel.guild, 0, string.Empty, output, true);
                        Singleton<ChatManager>.GetInstance().refreshChat(TChatChannel.guild, output);
                    }
                    break;
                case TextLocation.SYSINFO:
                    {
                        Singleton<ChatManager>.GetInstance().disPlaySysNewChat(output);
                    }
                    
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 对于客户端内嵌的条款，视客户端自定义的条款格式进行解析
        /// </summary>
        /// <param name="text"></param>
        public void ShowClauseText(string text)
        {
            // Clause format is an optional leading '&', a header up to the next '&', then the
            // body. The header splits on '#': part 0 is the module, and parts 1 and 2 may be
            // AD:name or FX:name. For example, "&SCRSYS#AD:v&Hi" gives module SCRSYS, audio v and
            // body Hi. Without a second '&', the whole text becomes the body and the module stays
            // DEFAULT.
            mAudioFile = string.Empty;
            string strFX = string.Empty;
            string strModule = ClauseType.DEFAULT.ToString();
            bool bFirst = false;

            mSB.Length = 0;
            mSB.Append(text);
            StringBuilderEx strBuilderEx = new StringBuilderEx();
            for (int i = 0, count = mSB.Length; i < count; ++i)
            {

                // A '&' at index 0 only marks the start and is dropped.
                if (mSB[i] == '&' && i == 0)
                {
                    continue;
                }

                // The first '&' after index 0 ends the header, whether or not the text began with
                // '&'. Any later '&' characters stay in the body.
                if (mSB[i] == '&' && i != 0 && !bFirst)
                {
                    bFirst = true;
                    string[] strArray = strBuilderEx.ToString().Split('#');
                    if (strArray.Length >= 1)
                    {
                        try
                        {
                            strModule = strArray[0].Trim();
                        }
                        catch (Exception _Exception)
                        {
                            UnityEngine.Debug.LogWarning(_Exception);
                            strModule = ClauseType.DEFAULT.ToString();
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("Parse Error!!!");
                        return;
                    }

                    // Only header parts 1 and 2 are read, and anything after them is ignored. Keys
                    // are trimmed and upper-cased, so "ad:x" also works, and a second entry of the
                    // same kind overwrites the first.
                    for (var j = 1; j < strArray.Length; j++)
                    {
                        if (j == 3)
                        {
                            break;
                        }

                        string[] strParam = strArray[j].Split(':');
                        if (strParam.Length >= 2 && "AD" == strParam[0].Trim().ToUpper())
                        {
                            mAudioFile = strParam[1].Trim();
                        }
                        else if (strParam.Length >= 2 && "FX" == strParam[0].Trim().ToUpper())
                        {
                            strFX = strParam[1].Trim();
                        }
                    }

                    strBuilderEx.Length = 0;
                }
                else
                {
                    // Collects the header until it is closed, then the body.
                    strBuilderEx.Append(mSB[i]);
                }
            }

            string strTemp = string.Empty;
            // A module with no template ends the call before anything is shown, including FX and
            // audio.
            if (mChanelMap.ContainsKey(strModule))
            {
                strTemp = mChanelMap[strModule];
            }
            else
            {
                return;
            }

            // An empty template stops the call the same way.
            if (string.Empty == strTemp)
            {
                return;
            }

            StringBuilderEx strBuilderTemp = new StringBuilderEx(strTemp);
            int idx = 0;
            int length = strBuilderTemp.Length;

            // parse clause id, eg. "[]" in mind "[RequestFreq]"
            while (idx != length)
            {
                // Each '[' in the template starts one location entry, so one template can send the
                // same body to several locations. Characters outside these entries are stepped
                // over one at a time.
                if (strBuilderTemp[idx] == '[')
                {
                    idx++;
                    // Empty brackets "[]" end the whole call, so no later entry, FX or audio runs.
                    if (strBuilderTemp[idx] == ']')
                    {
                        return;
                    }

                    // parse out line color and text location
                    StringBuilderEx strColor = new StringBuilderEx();
                    StringBuilderEx strPos = new StringBuilderEx();
                    CI18N.skipWhiteSpace(ref strBuilderTemp, ref idx, ref length);
                    // The location label is required; if it is missing, the call ends.
                    if (!CI18N.parseLabel(ref strBuilderTemp, ref idx, ref length, ref strPos))
                    {
                        return;
                    }
                    CI18N.skipWhiteSpace(ref strBuilderTemp, ref idx, ref length);
                    // The colour label is optional; without it strColor stays empty and the markup
                    // becomes <S=>.
                    if (!CI18N.parseLabel(ref strBuilderTemp, ref idx, ref length, ref strColor))
                    {
                    }
                    string oldoutput = strBuilderEx.ToString();
                    mSB.Length = 0;
                    // Reusing mSB is possible because the header and body scan has finished.
                    // output is the styled body, and oldoutput stays the bare one.
                    mSB.AppendFormat("<S={0}>{1}</S>", strColor.ToString(), oldoutput);
                    string output = mSB.ToString();

                    TextLocation pos = TextLocation.DEFAULT;
                    try
                    {
                        // Parses the name case-insensitively; Enum.Parse also accepts a numeric
                        // string. An unknown label logs a warning and becomes DEFAULT, which is
                        // not dispatched.
                        pos = (TextLocation)(int)Enum.Parse(typeof(TextLocation), strPos.ToString().Trim(), true);
                    }
                    catch (Exception _Exception)
                    {
                        UnityEngine.Debug.LogWarning(_Exception);
                        pos = TextLocation.DEFAULT;
                    }

                    // A SELLMSG entry returns at once, skipping later entries as well as FX and
                    // audio.
                    if (pos == TextLocation.SELLMSG)
                    {
                        return;
                    }

                    // run what I should do
                    if (TextLocation.DEFAULT != pos && string.Empty != oldoutput)
                    {
                        // Reached only for a known location with a non-empty body.
                        ShowMessageByLoc(pos, ref output, ref oldoutput);
                    }
                }
                else
                {
                    idx++;
                }
            }

            // FX and audio run only when every template entry was processed without an early
            // return.
            if (string.Empty != strFX)
            {
                GameUIManager.instance.PlaySpecialFx(strFX);
            }


            if (string.Empty != mAudioFile)
            {
                Singleton<AudioManager>.GetInstance().PlayAudioSimple(mAudioFile);
            }
        }
        }
}
