/*
 * Holds per-channel link configuration loaded from XML and answers URL lookups by the client's
 * channel id in xyjClient.mADIDConfg.CHID. LoadUserComment deserializes the XML into mUserComment;
 * until it runs, the lookups that read it return null. GetUrl first tries the entry whose CHID
 * matches the client's channel, then falls back to the matching field of xyjClient.Setting. It
 * returns an empty string when neither gives a non-empty value. GetCommentUrl and GetDefaultUrl
 * serve the comment link, using the entry with CHID "default" as fallback.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteDex;
using Assets.Scripts.Logic.Utility;
using T3StringManager;
using ZenraLix;

/// <summary>
/// 官网评论的链接列表
/// </summary>
public class UserCommentManger : Singleton<UserCommentManger>
{
    /// <summary>
    /// Null until LoadUserComment runs, and replaced by the newly parsed object on each load.
    /// </summary>
    public UserComment mUserComment;//玩家评论的服务器链接

    public void LoadUserComment(string xmlText)
    {
        mUserComment = Assets.Scripts.Logic.Utility.GenericXmlSerializer.ReadFromXmlString<UserComment>(xmlText);
        // The raw XML text is logged only in debug builds.
        if (UnityEngine.Debug.isDebugBuild)
        {
            ClientCommon.Log("load xml file: " + xmlText);
        }
    }

    /// <summary>
    /// Returns the Url of the first entry whose CHID is exactly "default". It returns null when no
    /// such entry exists or nothing is loaded.
    /// </summary>
    public string GetDefaultUrl()
    {
        if (this.mUserComment == null)
        {
            return null;
        }
        for (int i = 0; i < this.mUserComment.UserCommentList.Count; i++)
        {
            if (this.mUserComment.UserCommentList[i].CHID == "default")
            {
                string url = this.mUserComment.UserCommentList[i].Url;
                return url;
            }
        }
        return null;
    }
    //获取扫码评论的链接
    public string GetCommentUrl()
    {
        if (xyjClient.mADIDConfg == null)
        {
            return null;
        }
        if (string.IsNullOrEmpty(xyjClient.mADIDConfg.CHID))
        {
            return null;
        }
        if (this.mUserComment == null)
        {
            return null;
        }
        if (this.mUserComment.UserCommentList == null)
        {
            return null;
        }
        for (int i = 0; i < this.mUserComment.UserCommentList.Count; i++)
        {
            if (mUserComment.UserCommentList[i].CHID == xyjClient.mADIDConfg.CHID)
            {
                string url = this.mUserComment.UserCommentList[i].Url;
                return url;
            }
        }
        // No channel matched, so the channel id is appended to the default url. If there is no
        // default entry, defaultUrl is null and concatenation treats it as empty; for example,
        // CHID "1001" then gives just "1001".
        string defaultUrl = GetDefaultUrl();
        string res = defaultUrl + xyjClient.mADIDConfg.CHID;
        return res;
    }

    /// <summary>
    /// Returns the field chosen by type from the first non-null entry matching the client's
    /// channel. For Default there is no case, so no entry returns and the loop ends with null.
    /// </summary>
    private string GetConfigString(ConfigType type)
    {
        if (xyjClient.mADIDConfg == null)
        {
            return null;
        }
        if (string.IsNullOrEmpty(xyjClient.mADIDConfg.CHID))
        {
            return null;
        }
        if (this.mUserComment == null)
        {
            return null;
        }
        if (this.mUserComment.UserCommentList == null)
        {
            return null;
        }
        for (int i = 0; i < this.mUserComment.UserCommentList.Count; i++)
        {
            if (mUserComment.UserCommentList[i] == null)
            {
                continue;
            }
            if (mUserComment.UserCommentList[i].CHID == xyjClient.mADIDConfg.CHID)
            {
                switch (type)
                {
                    case ConfigType.GMURL:
                        return this.mUserComment.UserCommentList[i].GMUrl;
                    case ConfigType.PayURL:
                        return this.mUserComment.UserCommentList[i].PayUrl;
                    case ConfigType.InviteURL:
                        return this.mUserComment.UserCommentList[i].InviteUrl;
                    case ConfigType.ActivationCodeURL:
                        return this.mUserComment.UserCommentList[i].ActivationCodeURL;
                    case ConfigType.VoiceUrl:
                        return this.mUserComment.UserCommentList[i].VoiceUrl;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Reads the same kinds of link from xyjClient.Setting. The activation code URL sits one level
    /// down and gives null when that section is missing, and Default and VoiceUrl have no case
    /// here, so they give null.
    /// </summary>
    private string GetClientConfig(ConfigType type)
    {
        if (xyjClient.Setting == null)
        {
            return null;
        }
        switch (type)
        {
            case ConfigType.GMURL:
                return xyjClient.Setting.GMUrl;

            case ConfigType.PayURL:
                return xyjClient.Setting.PayUrl;

            case ConfigType.InviteURL:
                return xyjClient.Setting.InviteUrl;

            case ConfigType.ActivationCodeURL:
                if (xyjClient.Setting.ActivationCode == null)
                {
                    return null;
                }
                else
                {
                    return xyjClient.Setting.ActivationCode.ActivationCodeURL;
                }
        }
        return null;
    }
    /// <summary>
    /// Empty strings count as missing at both levels. For example, a matching entry with PayUrl ""
    /// falls through to Setting.PayUrl; if that is also null or empty, the result is string.Empty,
    /// never null.
    /// </summary>
    public string GetUrl(ConfigType type)
    {
        string url = string.Empty;
        //CommentConfig.xml
        string configstr = GetConfigString(type);
        if (!string.IsNullOrEmpty(configstr))
        {
            url = configstr;
        }
        else
        {
            //ClientConfig.xml
            configstr = GetClientConfig(type);
            if (!string.IsNullOrEmpty(configstr))
            {
                url = configstr;
            }
            else
            {
                url = string.Empty;
            }
        }
        return url;
    }
    /// <summary>
    /// 链接结构
    /// </summary>
    public class CommentCfg
    {
        /// <summary>
        /// Every field starts as an empty string, so a field that is never assigned reads as empty
        /// rather than null.
        /// </summary>
        public string CHID = string.Empty;
        public string Url = string.Empty;
        public string GMUrl = string.Empty;
        public string PayUrl = string.Empty;
        public string InviteUrl = string.Empty;
        public string ActivationCodeURL = string.Empty;
        public string VoiceUrl = string.Empty;
    }
    /// <summary>
    /// 服务器全部链接
    /// </summary>
	public class UserComment
	{
        /// <summary>
        /// May be null after loading, which GetCommentUrl and GetConfigString check before
        /// iterating.
        /// </summary>
        public List<UserCommentManger.CommentCfg> UserCommentList;
    }
    /// <summary>
    /// Default has no case in either config lookup, so GetUrl(ConfigType.Default) always returns an
    /// empty string.
    /// </summary>
    public enum ConfigType
    {
        Default,//默认下载,
        GMURL,
        PayURL,
        InviteURL,
        ActivationCodeURL,
        VoiceUrl,
    }
}
