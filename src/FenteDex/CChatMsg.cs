/*
 * Holds one chat message as public fields with no checks. The default constructor and Clear reset
 * every field to zero or an empty string, except TeamId, which is set to 0xffff. The other
 * constructor copies its arguments, sets TeamId the same way and defaults the VIP level to 0.
 */
using System;

namespace FenteDex
{
    public class CChatMsg
    {
        public UInt64 CharId;
        public UInt32 SenderNameId;
        public byte Channel;
        public byte VipLevel;
        public UInt32 PhraseId;
        public String Content;
        public UInt16 TeamId;

        public CChatMsg()
        {
            CharId = 0;
            SenderNameId = 0;
            Channel = 0;
            PhraseId = 0;
            Content = String.Empty;
            VipLevel = 0;
            TeamId = 0xffff;
        }
        
        public CChatMsg(UInt64 charId, UInt32 senderNameId, byte channel, UInt32 phraseId, String content, byte vipLvl = 0)
        {
            CharId = charId;
            SenderNameId = senderNameId;
            Channel = channel;
            PhraseId = phraseId;
            Content = content;
            VipLevel = vipLvl;
            TeamId = 0xffff;
        }

        /// <summary>
        /// Has no condition, so every message counts as complete.
        /// </summary>
        public bool IsComplete()
        {
            return true;
        }

        public void Clear()
        {
            CharId = 0;
            SenderNameId = 0;
            Channel = 0;
            PhraseId = 0;
            Content = String.Empty;
            VipLevel = 0;
            TeamId = 0xffff;
        }
    }
}
