/*
 * Mailbox window that pages through MailManager's mail list. It shows the selected mail's sender,
 * title, body, send time and attachments, and offers delete-all, collect-attachment and page
 * buttons. OnShow prunes expired mail, sorts the list, refreshes the counts, starts BetterShow to
 * build the visible page, and subscribes to GEMailChanged and GEMailFlush. OnClose removes those
 * subscriptions, stops the build and resets the page index. Row clicks come back through
 * OnMailChoose, which fills the detail pane and marks unread mail as read. GEMailChanged redraws
 * rows in place, while GEMailFlush rebuilds the page.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Common;
using ZentaRix;
using FenteDex;
using UnityEngine;

public class UIMailbox : GameUIPanelBase
{
    private ExUIListViewTest mMailList;
    private UILabel mPageText;
    private ExUIRichLabel mRLabelUnReadNB;
    private ExUIRichLabel mRLabelmailNB;
    private ExUIRichLabel mRLabelSenderName;
    private ExUIRichLabel mRLabelTitle;
    private ExUIRichLabel mRLabelBody;
    private ExUIRichLabel mRLabelSendTime;

    /// <summary>
    /// Tracks the current page; BetterShow re-inits it with the mail count and page size on each
    /// build, and OnClose resets its index.
    /// </summary>
    FenteDex.PageInfo mPageInfo = new FenteDex.PageInfo();

    GameObject mListObj = null;

    /// <summary>
    /// Local position of the scroll view captured in Awake; ShowInfo springs the list back to it
    /// when the page changes.
    /// </summary>
    Vector3 mOPos;

    // 当前选中的邮件信息
    ZentaRix.PBMail mMail;

    // 附件
    private ExUIListViewTest mAccessoryList;

    private System.Text.StringBuilderEx mStrBuilder = new System.Text.StringBuilderEx(32);

    public UIMailbox()
    {
    }

    private void Awake()
    {
        // Without the window node no widget is bound; every later use checks its widget for null.
        GameObject child = ObjectCommon.GetChild(base.gameObject, "Anchor/Window", false);
        if (null == child)
        {
            return;
        }

        mMailList = ObjectCommon.GetChildExUIListViewTest(child, "lv1/sv/ExUIGrid/ExUIDragPanelContents/list_acc");

        // Scroll view root; only its start position and the spring-back in ShowInfo use it.
        mListObj = ObjectCommon.GetChild(child, "lv1/sv",false);
        if(mListObj != null)
        {
            mOPos = mListObj.transform.localPosition;
        }

        ExUIButton ex = ObjectCommon.GetChildExUIButton(child, "lv0/b1");
        if (null != ex)
        {
            ex.OnButtonClick = new TmUiEvent(this.OnButtonCloseClicked);
        }
        ExUIButton ex2 = ObjectCommon.GetChildExUIButton(child, "lv1/b1");
        if (ex2 != null)
        {
            ex2.OnButtonClick = new TmUiEvent(this.OnButtonDeleteAllClicked);
        }
        ExUIButton ex3 = ObjectCommon.GetChildExUIButton(child, "lv2/b1");
        if (ex3 != null)
        {
            ex3.OnButtonClick = new TmUiEvent(this.OnButtonPickAttachClicked);
        }
        ExUIButton ex4 = ObjectCommon.GetChildExUIButton(child, "lv1/b_jianhao");
        if (ex4 != null)
        {
            ex4.OnButtonClick = new TmUiEvent(this.OnButtonPrePageClicked);
        }
        ExUIButton ex5 = ObjectCommon.GetChildExUIButton(child, "lv1/b_jiahao");
        if (ex5 != null)
        {
            ex5.OnButtonClick = new TmUiEvent(this.OnButtonNextPageClicked);
        }
        this.mPageText = ObjectCommon.GetChildUILabel(child, "lv1/l1");
        if (this.mPageText != null)
        {
            this.mPageText.text = string.Empty;
        }
        this.mRLabelUnReadNB = ObjectCommon.GetChildRichLabel(child, "lv1/rl1");
        if (this.mRLabelUnReadNB != null)
        {
            this.mRLabelUnReadNB.text = string.Empty;
        }
        this.mRLabelmailNB = ObjectCommon.GetChildRichLabel(child, "lv1/rl2");
        if (this.mRLabelmailNB != null)
        {
            this.mRLabelmailNB.text = string.Empty;
        }
        this.mRLabelSenderName = ObjectCommon.GetChildRichLabel(child, "lv2/rl2");
        if (this.mRLabelSenderName != null)
        {
            this.mRLabelSenderName.text = string.Empty;
        }
        this.mRLabelTitle = ObjectCommon.GetChildRichLabel(child, "lv2/rl4");
        if (this.mRLabelTitle != null)
        {
            this.mRLabelTitle.text = string.Empty;
        }
        this.mRLabelBody = ObjectCommon.GetChildRichLabel(child, "lv2/rl1");
        if (this.mRLabelBody != null)
        {
            this.mRLabelBody.text = string.Empty;
        }
        this.mRLabelSendTime = ObjectCommon.GetChildRichLabel(child, "lv2/rl3");
        if (this.mRLabelSendTime != null)
        {
            this.mRLabelSendTime.text = string.Empty;
        }
        // List of the selected mail's attachments, rebuilt in FlushMailInfo and emptied in
        // ClearMailInfo.
        this.mAccessoryList = ObjectCommon.GetChildExUIListViewTest(child, "lv2/sv/ExUIGrid/ExUIDragPanelContents/list_acc");
    }

    public override void OnRemove()
    {
        if (this.mMailList != null)
        {
            this.mMailList.Clear();
            this.mMailList = null;
        }
        this.mPageText = null;
        this.mRLabelUnReadNB = null;
        this.mRLabelmailNB = null;
        this.mRLabelSenderName = null;
        this.mRLabelTitle = null;
        this.mRLabelBody = null;
        this.mRLabelSendTime = null;
        // The field is nulled and then replaced, so the next show starts from a fresh PageInfo.
        this.mPageInfo = null;
        this.mListObj = null;
        mMail = null;
        mPageInfo = new FenteDex.PageInfo();
        mStrBuilder.Length = 0;
        if (this.mAccessoryList != null)
        {
            this.mAccessoryList.Clear();
            this.mAccessoryList = null;
        }
    }

    public override void OnShow(object showParam = null)
    {
        // clear
        FenteDex.Singleton<FenteDex.StateTipManager>.GetInstance().OmRemoveMailState();
        
        // Expired mails are removed and the list is sorted before anything is drawn, so the counts
        // and the page reflect the pruned, ordered list.
        FenteDex.Singleton<MailManager>.GetInstance().AutoDeleOvertimeMail();
        FenteDex.Singleton<MailManager>.Instance.MailSort();

        ShowMailNumber();

        // Stopping by name first keeps a single BetterShow running; Unity's StopCoroutine(string)
        // stops only coroutines started by the same name, which is why the string form is used
        // throughout.
        StopCoroutine("BetterShow");
        StartCoroutine("BetterShow");

        // These subscriptions are paired with the removals in OnClose.
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEMailChanged, OnMailChanged);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEMailFlush, OnFlushMail);
    }

    public override void OnClose()
    {
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEMailChanged, OnMailChanged);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEMailFlush, OnFlushMail);

        // Dropping the selection makes the collect button prompt until a mail is picked again.
        mMail = null;
        StopCoroutine("BetterShow");
        if (mPageInfo != null)
        {
            mPageInfo.ResetPageIndex();
        }
    }

    private void OnButtonCloseClicked()
    {
        GameUIManager.instance.ShowWindow("PMa_Mail", false);
    }

    private void OnButtonDeleteAllClicked()
    {
        string message = T3StringManager.StringManagerParser.instance().GetStaticStringVal("DeleteAllMail");
        FenteDex.Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(message, OnAffirmDeleteAll, null);
    }

    private void OnAffirmDeleteAll()
    {
        FenteDex.Singleton<MailManager>.Instance.DeleteAllMail();
    }

    private void OnButtonPickAttachClicked()
    {
        // With no selection, or a selected mail with no attachments, a prompt is shown and no
        // request is sent.
        if (mMail == null)
        {
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowClauseText(T3StringManager.StringManagerParser.instance().GetStaticStringVal("GetAttachmentPrompt1"));
            return;
        }
        if (mMail.attachment == null || mMail.attachment.Count == 0)
        {
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowClauseText(T3StringManager.StringManagerParser.instance().GetStaticStringVal("GetAttachmentPrompt"));
            return;
        }
        
        // The request carries only the selected mail's ID.
        FenteDex.Singleton<MailManager>.GetInstance().GetMailAttachment(new uint[]{mMail.mail_id});
    }

    private void OnButtonPrePageClicked()
    {
        // When PageUpCheck reports true, the page does not move; a message is shown and the list
        // is not rebuilt.
        if (this.mPageInfo.PageUpCheck())
        {
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_HEAD");
            return;
        }
        this.mPageInfo.PageUp();

        ShowInfo();
    }

    private void OnButtonNextPageClicked()
    {
        if (this.mPageInfo.PageDownCheck())
        {
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_TAIL");
            return;
        }
        this.mPageInfo.PageDown();

        ShowInfo();
    }

    private void ShowInfo()
    {
        if(mListObj != null)
        {
            // Springs the scroll view back to its Awake position with strength 13 before the new
            // page is built.
            SpringExPanel.Begin(mListObj, mOPos, 13f, false);
        }

        StopCoroutine("BetterShow");
        StartCoroutine("BetterShow");
    }

    private IEnumerator BetterShow()
    {
        if (this.mMailList == null)
        {
            yield break;
        }

        // The list and the detail pane are both cleared, so the pane stays blank until a row is
        // chosen, even though mMail still holds the last choice.
        mMailList.Clear();

        ClearMailInfo();

        List<ZentaRix.PBMail> mailList = FenteDex.Singleton<MailManager>.GetInstance().GetMailList();
        if (mailList == null)
        {
            yield break;
        }
        if (this.mPageInfo == null)
        {
            this.mPageInfo = new FenteDex.PageInfo();
        }
        int pageMailNB = xyjClient.Setting.PageMailNB;
        // Re-initialised on each build because the mail count may have changed since the last one.
        this.mPageInfo.Init(mailList.Count, pageMailNB);
        int curPage = this.mPageInfo.GetPageIndex();
        int showMaxCount = (curPage + 1) * pageMailNB;
        if (this.mPageText != null)
        {
            this.mPageText.text = mPageInfo.GetPageText(string.Empty);
        }

        int maxMailNB = xyjClient.Setting.MaxMailNB;

        // Three bounds apply: the end of the page, the end of the list and MaxMailNB. With page
        // size 6, page index 1, 10 mails and MaxMailNB 50, i runs from 6 to 9, giving four rows.
        // Mails at an index of MaxMailNB or more are never listed.
        for (int i = curPage * pageMailNB; i < showMaxCount && i < mailList.Count && i < maxMailNB; i++)
        {
            ZentaRix.PBMail mail = mailList[i];
            if (mail == null)
            {
                continue;
            }
            var mailItem = mMailList.AddElmToList<UIMailItem>();
            if (mailItem == null)
            {
                continue;
            }
            
            mailItem.DataInit(mail, OnMailChoose);
            // Highlights the first row of the current page.
            if (i == curPage * pageMailNB)
            {
                mailItem.Select();
            }
            // Adds one row per frame; a restart through StopCoroutine and StartCoroutine ends this
            // loop between rows.
            yield return 0;
        }
        yield break;
    }

    // 选中某个邮件
    private void OnMailChoose(ZentaRix.PBMail mail)
    {
        // A null mail leaves the current selection and the pane unchanged.
        if (mail == null)
        {
            return;
        }

        mMail = mail;
            
        FlushMailInfo();

        // 如果是未读的，构造一个已读请求
        if (mMail.status == 0u)
        {
            // A read request goes out only for unread mail (status 0); rows show the new state
            // when OnMailChanged redraws them.
            FenteDex.Singleton<MailManager>.GetInstance().ReadMail(new uint[] { mMail.mail_id });
        }
    }

    // 刷新邮件详情
    private void FlushMailInfo()
    {
        // With no selection, the pane is blanked and only the counts are refreshed.
        if (mMail == null)
        {
            ClearMailInfo();
            ShowMailNumber();
            return;
        }

        if (this.mRLabelSenderName != null)
        {
            mRLabelSenderName.text = mMail.sender_name;
        }
        if (this.mRLabelTitle != null)
        {
            mRLabelTitle.text = mMail.title;
        }
        if (this.mRLabelBody != null)
        {
            mRLabelBody.text = mMail.body;
        }
        if (this.mRLabelSendTime != null)
        {
            mRLabelSendTime.text = FenteDex.Singleton<ClientEventExManager>.GetInstance().GetDataTime(mMail.send_time);
        }
        ShowMailNumber();

        // 附件
        if (mAccessoryList != null && mMail.attachment != null)
        {
            // Attachment rows are rebuilt from scratch; null entries are skipped, so there can be
            // fewer rows than list entries.
            mAccessoryList.Clear();
            for (int i = 0; i < mMail.attachment.Count; i++)
            {
                if (mMail.attachment[i] == null)
                {
                    continue;
                }
                UIAccessory item = mAccessoryList.AddElmToList<UIAccessory>();
                item.FillReward(mMail.attachment[i]);
            }
        }
    }

    private void ShowMailNumber()
    {
        if (mRLabelUnReadNB != null)
        {
            mRLabelUnReadNB.text = FenteDex.Singleton<MailManager>.GetInstance().GetMailUnReadNB().ToString();
        }
        if (mRLabelmailNB != null)
        {
            // Shows the count against the cap, for example "12/50" for 12 mails with a MaxMailNB
            // of 50.
            mRLabelmailNB.text = FenteDex.Singleton<MailManager>.GetInstance().GetMailCount().ToString() + "/" + xyjClient.Setting.MaxMailNB;
        }
    }

    private void ClearMailInfo()
    {
        if (this.mRLabelSenderName != null)
        {
            this.mRLabelSenderName.text = string.Empty;
        }
        if (this.mRLabelTitle != null)
        {
            this.mRLabelTitle.text = string.Empty;
        }
        if (this.mRLabelBody != null)
        {
            this.mRLabelBody.text = string.Empty;
        }
        if (this.mRLabelSendTime != null)
        {
            this.mRLabelSendTime.text = string.Empty;
        }
        if (this.mPageText != null)
        {
            // The page text is blanked too; BetterShow writes it again right after calling this.
            this.mPageText.text = string.Empty;
        }
        if (mAccessoryList != null)
        {
            mAccessoryList.Clear();
        }
    }

    private void OnMailChanged(ClientEvent eve)
    {
        FlushMailInfo();

        if (mMailList != null)
        {
            // Rows are refreshed in place rather than rebuilt; slots that are not UIMailItem are
            // skipped.
            for (int i = 0; i < mMailList.GetCount(); ++i)
			{
				UIMailItem item = mMailList.GetElmBySlot(i) as UIMailItem;
				if(item == null)
				{
					continue;
				}
                item.FlushData();
            }
        }
    }

    // 删除邮件回调
    private void OnFlushMail(ClientEvent eve)
    {
        // The detail pane is refreshed first, then the page is rebuilt, since mails may have been
        // removed or added.
        FlushMailInfo();

        StopCoroutine("BetterShow");
        StartCoroutine("BetterShow");
    }
}
