// Stands in for the game's server (game server): keeps each character's mailbox (a new one holds settings welcomeMail) and answers read, delete and take attachments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZentaRix;

namespace GameServer
{
    public static class Mail
    {
        /// <summary>Mails of each character (by id).</summary>
        static readonly Dictionary<uint, List<PBMail>> sBoxes = new Dictionary<uint, List<PBMail>>();
        static uint sNextId = 1;

        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => { if (c.Character != null) Send(c, 0, Box(c.Character)); });
            GameConnection.OnProto(EDalrotecMessageId.MSG_MailBox_Require, Require);
        }

        static List<PBMail> Box(Character ch)
        {
            if (!sBoxes.TryGetValue(ch.Id, out List<PBMail> box))
            {
                sBoxes[ch.Id] = box = new List<PBMail>();
                WelcomeMail w = World.Settings.WelcomeMail;
                if (w != null)
                {
                    PBMail mail = new PBMail { mail_id = sNextId++, sender_name = w.Sender, title = w.Title, body = w.Body, send_time = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                    mail.attachment.AddRange(w.Attachments.Select(a => new PBAttachment { sheet_id = World.SheetId(a.Sheet), quantity = a.Quantity, bind = a.Bind }));
                    box.Add(mail);
                }
            }
            return box;
        }

        /// <summary>change: 0 the whole box, 2 changed mails, 3 deleted mails (the client's MailManager).</summary>
        static void Send(GameConnection c, uint change, IEnumerable<PBMail> mails)
        {
            PBMailResponse answer = new PBMailResponse { change_type = change };
            answer.mail_list.AddRange(mails);
            c.SendProto(EDalrotecMessageId.MSG_MailBox_Response, answer);
        }

        /// <summary>
        /// op 1 reads, 2 deletes (not a mail that still has attachments), 3 takes the attachments
        /// into free bag slots (refused when the bag has too few); unknown ids are left out.
        /// </summary>
        static void Require(GameConnection c, MemoryStream pb)
        {
            PBMailRequire request = ProtoBuf.Serializer.Deserialize<PBMailRequire>(pb);
            if (c.Character == null)
                return;
            List<PBMail> box = Box(c.Character);
            List<PBMail> mails = box.Where(m => request.mail_list.Contains(m.mail_id)).ToList();
            if (request.op_type == 1)
            {
                mails.ForEach(m => m.status = 1);
                Send(c, 2, mails);
            }
            else if (request.op_type == 2)
            {
                mails.RemoveAll(m => m.attachment.Count > 0);
                box.RemoveAll(mails.Contains);
                Send(c, 3, mails.Select(m => new PBMail { mail_id = m.mail_id }));
            }
            else if (request.op_type == 3)
            {
                List<PBMsgInvSlot> bag = Items.Bag(c.Character);
                List<int> free = Enumerable.Range(0, c.Character.BagOpen).Where(s => bag.All(i => i.slot != s)).ToList();
                List<PBAttachment> taken = mails.SelectMany(m => m.attachment).ToList();
                if (taken.Count > free.Count)
                {
                    c.SendMsgKey("BAG_FULL");
                    return;
                }
                PBMsgItemAddInform added = new PBMsgItemAddInform { inv_type = (int)INVENTORY.TInventory.enBag };
                for (int i = 0; i < taken.Count; ++i)
                {
                    PBMsgInvSlot slot = Items.NewSlot(free[i], taken[i].sheet_id, taken[i].quantity, taken[i].bind);
                    bag.Add(slot);
                    added.item_list.Add(slot);
                }
                mails.ForEach(m => { m.attachment.Clear(); m.status = 1; });
                c.SendProto(EDalrotecMessageId.MSG_ItemAdd_Response, added);
                Send(c, 2, mails);
            }
        }
    }
}
