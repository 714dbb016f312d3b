/*
 * Sets up a share SDK through the Analytics class, then shares a title, text and download link
 * built from the platform share config. Init sets the log level, the app key and the WeChat app
 * id. ShareText registers the id again, assembles the text and hands everything to
 * Analytics.setShareText. The helper getters return empty strings when the share config is
 * missing.
 */
using UnityEngine;
using FenteDex;
using System.Text;

/// <summary>
/// Static values read by ShareManager: the app key during init and the comma-separated platform
/// list on every share.
/// </summary>
class ShareAppConfig
{
    public static string mUMAppKey = "YOUR_UMENG_APP_KEY";
    public static string mWXAppId = "YOUR_WECHAT_APP_ID";
    public static string mWXAppKey = "YOUR_WECHAT_APP_KEY";
    public static string mSharePlatform = "UMShareToWechatSession, UMShareToWechatTimeline";

}

class ShareManager : Singleton<ShareManager>
{
    /// <summary>
    /// Fallback download link, used only when a share config exists but its Url is empty.
    /// </summary>
    const string mUrl = "http://x.download.example/dl.php?uid=lk";
	public void Init()
	{
        InitSDK();
	}
    
    public void Clear()
    {
    }

    void InitSDK()
    {
        if (Debug.isDebugBuild)
        {
            //开启log
            Analytics.openLog(true);
        }
        else
        {
            //关闭log
            Analytics.openLog(false);
        }
        Analytics.setAppKey(ShareAppConfig.mUMAppKey);

        // Passes the config's WeChat id together with the download link. Both are empty strings
        // when the share config is absent.
        Analytics.setWXAppId(GetAndroidWxAppID(), GetDownLoadUrl());

        Analytics.setSupportedInterfaceOrientations(true);
    }

    //shareImg, (must the same as in the Xcode Project file[weixin.png, like that]
    public void ShareText(string shareImg)
    {
        Analytics.setWXAppId(GetAndroidWxAppID(), GetDownLoadUrl());

        byte[] iso2022Byte = System.Text.Encoding.UTF8.GetBytes(GetShareTitle());

        string shareDesc = string.Empty;
        // For GameID 1316 the link is appended to the text as is. Other ids get cid and iid
        // parameters joined with "&", which expects the link to carry a query string already, as
        // mUrl does.
        if (xyjClient.mADIDConfg.GameID == "1316")
        {
            //分享不需要附加邀请码
            shareDesc = string.Format("{0}{1}", GetShareText(), GetDownLoadUrl());
        }
        else
        {
            shareDesc = string.Format("{0}{1}&cid=wx&iid={2}", GetShareText(), GetDownLoadUrl(),Singleton<InviteManager>.GetInstance().InviteCode);
        }
        if (string.IsNullOrEmpty(shareImg))
        {
            shareImg = "Icon";
        }
        byte[] iso2022JpBytes = System.Text.Encoding.UTF8.GetBytes(shareDesc);
        Analytics.setShareText(System.Text.Encoding.UTF8.GetString(iso2022Byte), System.Text.Encoding.UTF8.GetString(iso2022JpBytes), shareImg, ShareAppConfig.mSharePlatform);
    }

    /// <summary>
    /// Fills the Desc format string. For GameID 1316 it passes character name, active server name
    /// and invite code as {0}, {1} and {2}; otherwise the invite code alone as {0}. Returns empty
    /// when the config or the selected character is missing. string.Format throws if Desc uses an
    /// index beyond the arguments given.
    /// </summary>
    string GetShareText()
    {
        string result = string.Empty;
        if (xyjClient.mPlatFormCfg == null || xyjClient.mPlatFormCfg.mShareCfg == null)
        {
            return result;
        }
        if (xyjClient.mADIDConfg.GameID == "1316")
        {
            CharSummary mCharSummary = Singleton<GameClient>.GetInstance().GetSelectChar();
            if (mCharSummary == null)
            {
                return result;
            }
            result = string.Format(xyjClient.mPlatFormCfg.mShareCfg.Desc, mCharSummary.Name, RealSingleton<ServiceManager>.GetInstance().GetActiveSrvName(), Singleton<InviteManager>.GetInstance().InviteCode);
        }
        else
        {
            result = string.Format(xyjClient.mPlatFormCfg.mShareCfg.Desc, Singleton<InviteManager>.GetInstance().InviteCode);
        }
        return result;
    }

    string GetShareTitle()
    {
        if (xyjClient.mPlatFormCfg == null || xyjClient.mPlatFormCfg.mShareCfg == null)
        {
            return string.Empty;
        }
        return xyjClient.mPlatFormCfg.mShareCfg.Title;
    }

    public string GetDesc()
    {
        if (xyjClient.mPlatFormCfg == null || xyjClient.mPlatFormCfg.mShareCfg == null)
        {
            return string.Empty;
        }
        // GetDesc fills Desc the same way as GetShareText, so both placeholder forms are handled.
        string desc = GetShareText();
        string mResult = string.Format("{0}\n{1}", xyjClient.mPlatFormCfg.mShareCfg.Title, desc);
        return mResult;
    }

    /// <summary>
    /// Returns empty, not mUrl, when the share config itself is missing. mUrl only replaces an
    /// empty Url.
    /// </summary>
    public string GetDownLoadUrl()
    {
        if (xyjClient.mPlatFormCfg == null || xyjClient.mPlatFormCfg.mShareCfg == null)
        {
            return string.Empty;
        }
        if (string.IsNullOrEmpty(xyjClient.mPlatFormCfg.mShareCfg.Url))
        {
            return mUrl;
        }
        return xyjClient.mPlatFormCfg.mShareCfg.Url;
    }

    /// <summary>
    /// A null or empty WxAppId both come back as an empty string.
    /// </summary>
    public string GetAndroidWxAppID()
    {
        if (xyjClient.mPlatFormCfg == null || xyjClient.mPlatFormCfg.mShareCfg == null)
        {
            return string.Empty;
        }
        if(string.IsNullOrEmpty(xyjClient.mPlatFormCfg.mShareCfg.WxAppId))
        {
            return string.Empty;
        }
        return xyjClient.mPlatFormCfg.mShareCfg.WxAppId;
    }
}
