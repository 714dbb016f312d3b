/*
 * Two panels fill a rich text label with text fetched over HTTP when the panel awakes. UpdatePanel
 * shows an update log and VipNoticePanel a VIP notice, each from a URL supplied by ServiceManager.
 * The label is emptied first and stays empty when no URL is set or the response is empty. Received
 * text is passed through PlatformManger.TranslatePlatformText before display.
 */
using Common;
using System;
using T3Sheets;
using ZenraLix;
using UnityEngine;
using T3MsgHandle;
using FenteDex;
using T3StringManager;

public class UpdatePanel : TempPanelBase
{
    public const int timeout = 30000;
    public ExUIRichLabel mUpdateText;

    private void Awake()
    {
        GameObject gameObject = this.gameObject;
        this.mUpdateText = ObjectCommon.GetChildRichLabel(gameObject, "rl1");
        if (this.mUpdateText != null)
        {
            this.mUpdateText.text = string.Empty;
        }
        string newUpdateLogURL = RealSingleton<ServiceManager>.GetInstance().GetNewUpdateLogURL();
        if (string.IsNullOrEmpty(newUpdateLogURL))
        {
            return;
        }
        // The timeout is passed as the literal 30000, equal to the timeout constant, and the reply
        // is delivered to OnUpdateResponse.
        Singleton<HttpAccessor>.GetInstance().StartRequestGet(newUpdateLogURL, new HttpAccessor.ResponseDelegate(this.OnUpdateResponse), 30000, true, null);
    }


    private void OnUpdateResponse(string response)
    {
        if (string.IsNullOrEmpty(response))
        {
            return;
        }
        if (this.mUpdateText != null)
        {
            this.mUpdateText.text = PlatformManger.TranslatePlatformText(response);
        }
    }

    public override void OnShow(object showParam = null)
    {
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
    }
}
public class VipNoticePanel : TempPanelBase
{
    public const int timeout = 30000;
    public ExUIRichLabel mVipNoticeText;

    private void Awake()
    {
        GameObject gameObject = this.gameObject;
        this.mVipNoticeText = ObjectCommon.GetChildRichLabel(gameObject, "rl1");
        if (this.mVipNoticeText != null)
        {
            this.mVipNoticeText.text = string.Empty;
        }
        string newVipNoticeURL = RealSingleton<ServiceManager>.GetInstance().GetNewVipNoticeURL();
        if (string.IsNullOrEmpty(newVipNoticeURL))
        {
            return;
        }
        Singleton<HttpAccessor>.GetInstance().StartRequestGet(newVipNoticeURL, new HttpAccessor.ResponseDelegate(this.OnVipNoticeResponse), 30000, true, null);
    }

    private void OnVipNoticeResponse(string response)
    {
        // Unlike UpdatePanel, an empty response here also clears the label explicitly.
        if (string.IsNullOrEmpty(response))
        {
            if (this.mVipNoticeText != null)
            {
                this.mVipNoticeText.text = string.Empty;
            }
            return;
        }
        // A response containing the login_error_code static string is not displayed, and the label
        // is blanked instead.
        if (response.Contains(StringManagerParser.instance().GetStaticStringVal("login_error_code")))
        {
            if (this.mVipNoticeText != null)
            {
                this.mVipNoticeText.text = string.Empty;
            }
            return;
        }
        if (this.mVipNoticeText != null)
        {
            this.mVipNoticeText.text = PlatformManger.TranslatePlatformText(response);
        }
    }

    public override void OnShow(object showParam = null)
    {
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
    }
}
