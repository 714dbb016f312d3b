/*
 * Keeps the client's mail state in step with server mail responses and sends read, delete and
 * attachment requests. OnMailResponse replaces, appends to, updates or prunes the full list
 * mMailList according to the response's change type, and after a replace or append MailSort
 * rebuilds mTempList, the capped and re-ordered list that the getters and DeleteAllMail read. The
 * request methods only send; the lists change only when a later response arrives, and the append,
 * update and remove branches raise client events. mMailList stays null until the first replace
 * response.
 */
using ZentaRix;
using System;
using System.Collections.Generic;
using FenteDex;
using UnityEngine;

class MailManager : Singleton<MailManager>
{
    /// <summary>
    /// Full mail list as the server last sent it, sorted by largest send_time first; null until a
    /// change type 0 response, after which it is the response's own list object.
    /// </summary>
    private List<ZentaRix.PBMail> mMailList;
    
    /// <summary>
    /// Display list: at most MaxMailNB mails taken from the front of mMailList and re-ordered by
    /// TempCompare. It holds the same PBMail objects as mMailList, so status updates made in change
    /// type 2 show through here too.
    /// </summary>
    private List<ZentaRix.PBMail> mTempList = new List<ZentaRix.PBMail>();

    public List<ZentaRix.PBMail> GetMailList()
    {
        // Returns the live list, not a copy, so it changes under the caller on each later
        // response, and edits made by the caller change the manager's state.
        return mTempList;
    }
    public string GetMailCount()
    {

        if (mTempList != null)
        {
            // Caps the shown count at MaxMailNB; with MaxMailNB 50, 50 or more entries give "50"
            // and 12 entries give "12".
            if (mTempList.Count >= xyjClient.Setting.MaxMailNB)
            {
                return xyjClient.Setting.MaxMailNB.ToString();
            }
            else
            {
                return mTempList.Count.ToString();
            }
        }
        else
        {
            return "0";
        }
    }
    public int GetMailUnReadNB()
    {
        int mailCount = 0;
        if (mTempList == null || mTempList.Count == 0)
        {
            return 0;
        }
        for (int i = 0; i < mTempList.Count; i++)
        {
            if (mTempList[i] == null)
            {
                continue;
            }
            // Counts only status 0 entries, and only within the capped list, so such mail beyond
            // MaxMailNB is not counted.
            if (mTempList[i].status == 0)
            {
                mailCount++;
            }
        }
        return mailCount;
    }

    /// <summary>
    /// Scans the whole list rather than the capped one and requests deletion of each mail with no
    /// attachments whose save time has passed, one request per mail. The loop can index straight
    /// through because DeleteMail only sends a request and leaves mMailList untouched until a
    /// change type 3 response.
    /// </summary>
    public void AutoDeleOvertimeMail()
    {
        if (mMailList == null || mMailList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < mMailList.Count; i++)
        {
            if (mMailList[i] == null)
            {
                continue;
            }
            if (mMailList[i].attachment != null && mMailList[i].attachment.Count > 0)
            {
                continue;
            }
            if (CheckMailOverTime(mMailList[i]))
            {
                DeleteMail(mMailList[i].mail_id);
            }
        }
    }

    /// <summary>
    /// Expiry is send_time plus MailSaveTime days; that instant and the current local time both go
    /// through the same GetTimeNow call, so the two seconds values compare on one scale. Only a
    /// current value strictly past expiry counts, so a mail at exactly its expiry second is kept.
    /// </summary>
    private bool CheckMailOverTime(PBMail pbMail)
    {
        DateTime clientDateTime = DateTime.Now;
        DateTime mailDateTime = Common.ClientTime.GetDataTime(pbMail.send_time);
        mailDateTime = mailDateTime.AddDays(xyjClient.Setting.MailSaveTime);

        uint mailSec = Singleton<CountDownManager>.GetInstance().GetTimeNow(mailDateTime);
        uint curSec = Singleton<CountDownManager>.GetInstance().GetTimeNow(clientDateTime);

        if (curSec > mailSec)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Works on the capped display list only and skips mails that still carry attachments; when
    /// nothing is listed it shows the "DeleteMailPrompt" text instead of sending anything.
    /// </summary>
    public void DeleteAllMail()
    {
        if (mTempList == null || mTempList.Count == 0)
        {
            RSingleton<Common.MessageCodeMgr>.GetInstance().ShowClauseText(T3StringManager.StringManagerParser.instance().GetStaticStringVal("DeleteMailPrompt"));
            return;
        }

        for (int i = 0; i < mTempList.Count; i++)
        {
            if (mTempList[i] == null)
            {
                continue;
            }
            if (mTempList[i].attachment != null && mTempList[i].attachment.Count > 0)
            {
                continue;
            }          
            DeleteMail(mTempList[i].mail_id);
        }
    }
    public void OnMailResponse(PBMailResponse pbResponse)
    {
        if (pbResponse == null)
        {
            Debug.LogError("pbResponse == null");
            return;
        }

        uint changetype = pbResponse.change_type;
        // change_type selects the action: 0 replaces the list, 1 appends, 2 updates status and
        // attachments in place, 3 removes by mail_id; any other value leaves the state unchanged.
        switch (changetype)
        {
            case 0:
                // The response's list is kept as it is, and this branch raises no client event.
                mMailList = pbResponse.mail_list;
                if (mMailList == null)
                {
                    break;
                }
                // mMailList must be sorted before MailSort, which copies from its front; sorting
                // afterwards would cap to the wrong mails.
                mMailList.Sort(Compare);
                MailSort();
                break;
            case 1:
                if (mMailList == null)
                {
                    Debug.LogError("mMailList == null");
                    break;
                }
                List<PBMail> pbAddList = pbResponse.mail_list;
                if (pbAddList == null)
                {
                    break;
                }
                for (int i = 0; i < pbAddList.Count; i++)
                {
                    PBMail add = pbAddList[i];
                    if (add == null)
                    {
                        Debug.LogError("null == pbMail");
                    }
                    else
                    {
                        // There is no duplicate check, so a mail_id already present is added a
                        // second time.
                        mMailList.Add(add);
                    }
                }
                mMailList.Sort(Compare);
                MailSort();
                //发出通知
                FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEMailAdd);
                break;
            case 2:
                if (mMailList == null)
                {
                    Debug.LogError("mMailList == null");
                    break;
                }
                List<PBMail> pbChangeList = pbResponse.mail_list;
                if (pbChangeList == null)
                {
                    break;
                }
                for (int i = 0; i < pbChangeList.Count; i++)
                {
                    PBMail change = pbChangeList[i];
                    if (change == null)
                    {
                        continue;
                    }
                    // Matches by mail_id and stops at the first hit; a change for an id not held
                    // is ignored. mTempList is not re-sorted, so its status order stays as it was
                    // before the change.
                    for (int j = 0; j < mMailList.Count; j++)
                    {
                        PBMail item = mMailList[j];
                        if (item == null)
                        {
                            continue;
                        }
                        if (item.mail_id == change.mail_id)
                        {
                            //更新状态
                            item.status = change.status;
                            //附件变化
                            item.attachment.Clear();
                            // Attachments are replaced wholesale, so an empty list in the change
                            // leaves the mail with none, which then makes it eligible for
                            // AutoDeleOvertimeMail and DeleteAllMail.
                            for (int k = 0; k < change.attachment.Count; k++)
                            {
                                item.attachment.Add(change.attachment[k]);
                            }
                            break;
                        }
                    }
                }
                FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEMailChanged);
                break;
            case 3:
                if (mMailList == null)
                {
                    break;
                }
                List<PBMail> pbDeleteList = pbResponse.mail_list;
                if (pbDeleteList == null)
                {
                    break;
                }
                for (int i = 0; i < pbDeleteList.Count; i++)
                {
                    PBMail delete = pbDeleteList[i];
                    if (delete == null)
                    {
                        continue;
                    }
                    uint id = delete.mail_id;
                    // Removes only the first entry with this id from each list, by index;
                    // mTempList is not refilled, so it can hold fewer than MaxMailNB even when
                    // mMailList has more.
                    for (int j = 0; j < mMailList.Count; j++)
                    {
                        if (mMailList[j] != null && mMailList[j].mail_id == id)
                        {
                            mMailList.RemoveAt(j);
                            break;
                        }
                    }
                    if (mTempList != null)
                    {
                        for (int j = 0; j < mTempList.Count; j++)
                        {
                            if (mTempList[j] != null && mTempList[j].mail_id == id)
                            {
                                mTempList.RemoveAt(j);
                                break;
                            }
                        }
                    }
                }
                FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEMailFlush);
                break;        

        }
    }
    //阅读
    public void ReadMail(params uint[] mails)
    {
        // Sends one request carrying every id given; called with no ids, it still sends a request
        // with an empty list.
        PBMailRequire require = new PBMailRequire();
        require.op_type = 1;
        for (int i = 0; i < mails.Length; i++)
        {
            require.mail_list.Add(mails[i]);
        }
        T3MsgHandle.MsgMail.SendRequire(require);
    }
    //删除
    public void DeleteMail(params uint[] mails)
    {
        // Only a request is sent here; the mail stays in both lists until the server answers with
        // change type 3.
        PBMailRequire require = new PBMailRequire();
        require.op_type = 2;
        for (int i = 0; i < mails.Length; i++)
        {
            require.mail_list.Add(mails[i]);
        }
        T3MsgHandle.MsgMail.SendRequire(require);
    }
    //取附件
    public void GetMailAttachment(params uint[] mails)
    {
        // Like the other two senders, this differs only in op_type and leaves local state
        // untouched until a response arrives.
        PBMailRequire require = new PBMailRequire();
        require.op_type = 3;
        for (int i = 0; i < mails.Length; i++)
        {
            require.mail_list.Add(mails[i]);
        }
        T3MsgHandle.MsgMail.SendRequire(require);
    }
    public void MailSort()
    {
        if (mMailList == null)
        {
            return;
        }       
        // With 60 mails and MaxMailNB 50, the 50 with the largest send_time are kept, and
        // TempCompare then orders them.
        int maxMailNB = xyjClient.Setting.MaxMailNB;
        int i = 0;
        if (mTempList == null)
        {
            mTempList = new List<PBMail>();
        }
        else
        {
            // Cleared in place rather than replaced, so a list already handed out by GetMailList
            // sees the new contents.
            mTempList.Clear();
        }
        for (; i < mMailList.Count && i < maxMailNB; i++)
        {
            mTempList.Add(mMailList[i]);
        }
        mTempList.Sort(TempCompare);
    }
    /// <summary>
    /// Orders by send_time descending: Compare with a at 100 and b at 200 returns 1, so b comes
    /// first.
    /// </summary>
    private int Compare(PBMail a, PBMail b)
    {
        uint i = a.send_time;
        uint j = b.send_time;
        if (i < j)
        {
            return 1;
        }
        else if (i > j)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Lower status comes first, and ties are broken by Compare; a status 0 mail sent at 100
    /// precedes a status 1 mail sent at 200, and two status 0 mails are ordered newest first.
    /// </summary>
    private int TempCompare(PBMail a, PBMail b)
    {
        uint status1 = a.status;
        uint status2 = b.status;
        if (status1 > status2)
        {
            return 1;
        }
        else if (status1 < status2)
        {
            return -1;
        }
        return Compare(a, b);
    }
}
