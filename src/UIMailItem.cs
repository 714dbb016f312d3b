/*
 * One row of the mail list, showing a mail's title, sender, time left before expiry, attachment
 * mark and read state, and forwarding clicks. DataInit stores the mail and the click callback,
 * then draws the row through FlushData, which the mailbox calls again whenever mail data changes.
 * The delete button refuses mails that still carry attachments; otherwise it asks for confirmation
 * and then asks MailManager to delete that one mail. DataClear drops the mail and callback so a
 * recycled row stops reporting the old mail.
 */
using Common;
using ZentaRix;
using System;
using FenteDex;
using T3StringManager;
using UnityEngine;

public class UIMailItem : EXUIListItemTest
{
    // ---- 子节点 ----
    // 邮件标题
    private ExUIRichLabel mRLabelTitle;

    // 剩余保留时间
    private ExUIRichLabel mRlabelTime;

    // 发件人
    private UILabel mLabelSenderName;

    // 附件
    private GameObject mObjMailAttachment;

    // 未读
    private GameObject mObjUnRead;

    // 已读
    private GameObject mObjReaded;

    /// <summary>
    /// Tab on the row root: clicking it opens the mail's details, and Select presses it to
    /// highlight the row.
    /// </summary>
    private ExUITab mTab;

    // ---- data ----
    private ZentaRix.PBMail mMail;

    /// <summary>
    /// Supplied by the mailbox through DataInit; it receives this row's mail when the tab is
    /// clicked.
    /// </summary>
    private UIMailItem.OnMailClicked mMailClicked;

    // id of the mail the open delete confirmation refers to
    private uint mDeleteMailId;

    // ---- 注册 ----

    public override void Init(GameObject obj)
    {
        // Each label is blanked as it is bound, so a row shown before DataInit displays no
        // leftover text.
        base.Init(obj);

        mRLabelTitle = ObjectCommon.GetChildRichLabel(obj, "l3");
        if (mRLabelTitle != null)
        {
            mRLabelTitle.text = string.Empty;
        }

        mLabelSenderName = ObjectCommon.GetChildUILabel(obj, "l1");
        if (mLabelSenderName != null)
        {
            mLabelSenderName.text = string.Empty;
        }

        mRlabelTime = ObjectCommon.GetChildRichLabel(obj, "l4");
        if (mRlabelTime != null)
        {
            mRlabelTime.text = string.Empty;
        }

        // 删除按钮 
        ExUIButton buttonDelete = ObjectCommon.GetChildExUIButton(obj, "b1");
        if (null != buttonDelete)
        {
            buttonDelete.OnButtonClick = OnButtonDeleteClicked;
        }

        mTab = obj.GetComponent<ExUITab>();
        if (null != mTab)
        {
            mTab.OnClickHandler = OnTabDetailClicked;
        }

        // ss1, ss2 and ss3 are toggled by FlushData for unread, read and has-attachment.
        mObjUnRead = ObjectCommon.GetChild(obj, "ss1");
        mObjReaded = ObjectCommon.GetChild(obj, "ss2");
        mObjMailAttachment = ObjectCommon.GetChild(obj, "ss3");
    }

    public override void Release()
    {
        mRLabelTitle = null;
        mRlabelTime = null;
        mLabelSenderName = null;
        mObjUnRead = null;
        mObjReaded = null;
        mObjMailAttachment = null;

        base.Release();
    }


    public void DataInit(ZentaRix.PBMail mail, UIMailItem.OnMailClicked onMailClicked)
    {
        // A null mail returns early and leaves the previous mail and callback in place.
        if (mail == null)
        {
            return;
        }

        mMail = mail;
        mMailClicked = onMailClicked;

        FlushData();
    }

    public void FlushData()
    {
        if (mMail == null)
        {
            return;
        }

        if (mRLabelTitle != null)
        {
            mRLabelTitle.text = mMail.title;
        }
        if (mLabelSenderName != null)
        {
            mLabelSenderName.text = mMail.sender_name;
        }
        if (mRlabelTime != null)
        {
            // Expiry is the send time plus MailSaveTime days, and both expiry and now go through
            // CountDownManager.GetTimeNow so they compare as uint. If now is past expiry the
            // overdue string is shown; otherwise the difference is shown as a countdown. For a
            // mail sent 2 days ago with a 7-day save time, about 5 days remain.
            DateTime now = System.DateTime.Now;
            DateTime dataTime = Common.ClientTime.GetDataTime(mMail.send_time);
            dataTime = dataTime.AddDays((double)xyjClient.Setting.MailSaveTime);
            uint timeNow = FenteDex.Singleton<CountDownManager>.GetInstance().GetTimeNow(dataTime);
            uint timeNow2 = FenteDex.Singleton<CountDownManager>.GetInstance().GetTimeNow(now);
            if (timeNow2 > timeNow)
            {
                mRlabelTime.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Mail_Be_Overdue");
            }
            else
            {
                mRlabelTime.text = ClientRTextSupport.GetCountDownRTextEx((float)timeNow - (float)timeNow2);
            }
        }

        if (mObjMailAttachment != null)
        {
            // An empty attachment list counts as no attachment.
            mObjMailAttachment.SetActive(mMail.attachment != null && mMail.attachment.Count != 0);
        }
        if (mObjUnRead != null)
        {
            // Status 0 is unread and 1 is read; any other value hides both marks.
            mObjUnRead.SetActive(mMail.status == 0u);
        }
        if (mObjReaded != null)
        {
            mObjReaded.SetActive(mMail.status == 1u);
        }
    }

    public override void DataClear()
    {
        mMail = null;
        mMailClicked = null;

        base.DataClear();
    }

    // 删除单封邮件
    private void OnButtonDeleteClicked()
    {
        if (mMail == null)
        {
            return;
        }

        // 如果有附件，那么不能删除 ...
        if (mMail.attachment != null && mMail.attachment.Count > 0)
        {
            // A mail with attachments cannot be deleted here; its attachments must be collected
            // first.
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowClauseText(T3StringManager.StringManagerParser.instance().GetStaticStringVal("DeleteMailPrompt3"));
            return;
        }

        // The ID is copied now because the confirmation runs later, and the row's mail may be
        // cleared or replaced in between; DeleteMail sends this stored ID.
        mDeleteMailId = mMail.mail_id;
        string message = T3StringManager.StringManagerParser.instance().GetStaticStringVal("DeleteMailPrompt2");
        FenteDex.Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(message, DeleteMail, null);
    }

    private void DeleteMail()
    {
        // Sends a one-element ID array.
        FenteDex.Singleton<MailManager>.GetInstance().DeleteMail(new uint[] { mDeleteMailId });
    }
    

    private void OnTabDetailClicked()
    {
        // The check covers rows that have no callback, such as rows after DataClear.
        if (this.mMailClicked != null)
        {
            this.mMailClicked(mMail);
        }
    }

    public override void Select()
    {
        if (mTab != null)
        {
            mTab.pressed = true;
        }
    }

    /// <summary>
    /// Callback type the mailbox passes in to learn which mail was clicked.
    /// </summary>
    public delegate void OnMailClicked(ZentaRix.PBMail pbMail);
}
