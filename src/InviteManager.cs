/*
 * Manages a player's invite code and invite rewards through signed HTTP GET requests to an invite
 * service whose base URL is read from UserCommentManger before each request. A singleton keeps the
 * code, its expiry text, the current and total invite counts and the last error code.
 * RequestGenCode and RequestInviteInfo share OnInviteCodeRes, which updates that state and raises
 * GEInviteCodeChange, while RequestInvitedGift redeems a code and shows the server's result
 * message. Clear resets the state, including the flag that limits RequestInviteInfo to one query.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using LitJson;
using UnityEngine;
using FenteDex;
using Assets.Scripts.Logic.Utility;
using Common;

public class InviteManager : Singleton<InviteManager>
{
    /// <summary>
    /// Each URL ends with an MD5 sign over its own query values in order plus the invite key; the
    /// gift URL carries the entered code where the generate URL carries the code type.
    /// </summary>
    private const string GenCodeUrl = "{0}/generateInviteCode.php?userName={1}&type={2}&gameId={3}&gatewayId={4}&sign={5}";
    private const string InviteGiftUrl = "{0}/invite.php?userName={1}&inviteCode={2}&gameId={3}&gatewayId={4}&sign={5}";
    private const string InviteQueryUrl = "{0}/queryInviteCode.php?userName={1}&gameId={2}&gatewayId={3}&sign={4}";

    /// <summary>
    /// Code type sent with, and signed into, the generate request.
    /// </summary>
    private const int mCodeType = 1;
    /// <summary>
    /// OnInviteCodeRes records these two error codes without showing a message; IsCodeExpire checks
    /// for the expire code.
    /// </summary>
    private const int mNoValidCode = 307;
    private const int mExpireCode = 308;
    private string mInviteCode = string.Empty;
    private string mExpireTime = string.Empty;
    /// <summary>
    /// Last code seen by OnInviteCodeRes; it is set to 0 after a successful reply.
    /// </summary>
    private int mErrorCode = 0;
    private int mCurInviteNum;
    private int mTotalInviteNum = 0;
    /// <summary>
    /// Set by the first code reply, even an empty one; after that RequestInviteInfo sends nothing
    /// until Clear runs.
    /// </summary>
    private bool mRequestInviteInfo = false;
    private StringBuilderEx mStrBuilder = new StringBuilderEx(1024);
    private int mRequestOutTime = 10000;
    public List<invite_reward> mGiftLIst = new List<invite_reward>();
    /// <summary>
    /// Overwritten with the configured invite URL before each request.
    /// </summary>
    private string mInviteUrl = "http://invite.example/mobile/invite";
    /// <summary>
    /// Set back by Clear and set to false after the first successful code reply; nothing else here
    /// reads it.
    /// </summary>
    private bool mIsFirstEnterGame = true;

    //邀请码
    public string InviteCode
    {
        get { return mInviteCode; }
        set { mInviteCode = value; }
    }

    public string ExpireTime
    {
        get { return mExpireTime; }
        set { mExpireTime = value; }
    }

    public int CurInviteNum
    {
        get { return mCurInviteNum; }
        set { mCurInviteNum = value; }
    }

    public int TotalInviteNum
    {
        get { return mTotalInviteNum; }
    }

    //服务器初始化/选择服务器后需要调用的函数
    public void Init()
    {
        Clear();
    }

    public void Clear()
    {
        mInviteCode = string.Empty;
        mExpireTime = string.Empty;
        mCurInviteNum = 0;
        mTotalInviteNum = 0;
        mIsFirstEnterGame = true;
        mRequestInviteInfo = false;
    }

    /// <summary>
    /// Deserializes the UTF-8 XML bytes into the reward list; on failure the warning is logged and
    /// the previous list is kept. The timeout is refreshed from the network config first, even for
    /// null input.
    /// </summary>
    public void Load(byte[] inviteReward)
    {
        if (xyjClient.Setting.NetConfig != null)
        {
            mRequestOutTime = xyjClient.Setting.NetConfig.HttpCheckTimeout;
        }
        if (inviteReward == null)
            return;
        string cont = Encoding.UTF8.GetString(inviteReward);
        try
        {
            mGiftLIst = GenericXmlSerializer.ReadFromXmlString<List<invite_reward>>(cont);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
        }
    }

    public List<invite_reward> GetGiftList()
    {
        return mGiftLIst;
    }

    //向服务器请求生成/获得邀请码
    public bool RequestGenCode()
    {
        // Signs user name, code type, game id, active gateway id and invite key concatenated in
        // that order; "bob", 1, "12" and 3 give "bob1123" followed by the key. Returns true once
        // the request is started.
        mInviteUrl = UserCommentManger.GetInstance().GetUrl(UserCommentManger.ConfigType.InviteURL);
        mStrBuilder.Length = 0;
        string userName = LoginManager.GetInstance().UserAccount;
        string calSign = string.Format("{0}{1}{2}{3}{4}", userName, mCodeType, PlatformManger.instance.TrueGameId, ServiceManager.GetInstance().ActiveGatewayID, xyjClient.Setting.InviteMD5Key);
        string oriSign = ClientCommon.MakeMD5(calSign);
        mStrBuilder.AppendFormat(GenCodeUrl, mInviteUrl, WWW.EscapeURL(userName), mCodeType, WWW.EscapeURL(PlatformManger.instance.TrueGameId), WWW.EscapeURL(ServiceManager.GetInstance().ActiveGatewayID.ToString()), oriSign);

        HttpAccessor.GetInstance().StartRequestGet(mStrBuilder.ToString(), OnInviteCodeRes, mRequestOutTime);
        return true;
    }

    /// <summary>
    /// Queries the existing code and counts, with a sign over user name, game id, gateway id and
    /// key and no type field. Returns true without a request once any code reply has been handled.
    /// </summary>
    public bool RequestInviteInfo()
    {
        if (mRequestInviteInfo)
            return true;

        mInviteUrl = UserCommentManger.GetInstance().GetUrl(UserCommentManger.ConfigType.InviteURL);
        mStrBuilder.Length = 0;
        string userName = LoginManager.GetInstance().UserAccount;
        string calSign = string.Format("{0}{1}{2}{3}", userName, PlatformManger.instance.TrueGameId, ServiceManager.GetInstance().ActiveGatewayID, xyjClient.Setting.InviteMD5Key);
        string oriSign = ClientCommon.MakeMD5(calSign);
        mStrBuilder.AppendFormat(InviteQueryUrl, mInviteUrl, WWW.EscapeURL(userName), WWW.EscapeURL(PlatformManger.instance.TrueGameId), WWW.EscapeURL(ServiceManager.GetInstance().ActiveGatewayID.ToString()), oriSign);

        HttpAccessor.GetInstance().StartRequestGet(mStrBuilder.ToString(), OnInviteCodeRes, mRequestOutTime);
        return true;
    }

    //向服务器请求验证并领取邀请礼物
    public bool RequestInvitedGift(string giftCode)
    {
        // A code of the wrong length shows message 202 and returns false with no request;
        // otherwise the code is URL-escaped in the query but signed as entered.
        if (giftCode.Length != xyjClient.Setting.InviteCodeLen)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("202");
            return false;
        }
        mInviteUrl = UserCommentManger.GetInstance().GetUrl(UserCommentManger.ConfigType.InviteURL);
        mStrBuilder.Length = 0;
        string userName = LoginManager.GetInstance().UserAccount;
        string calSign = string.Format("{0}{1}{2}{3}{4}", userName, giftCode, PlatformManger.instance.TrueGameId, ServiceManager.GetInstance().ActiveGatewayID, xyjClient.Setting.InviteMD5Key);
        string oriSign = ClientCommon.MakeMD5(calSign);
        mStrBuilder.AppendFormat(InviteGiftUrl, mInviteUrl, WWW.EscapeURL(userName), WWW.EscapeURL(giftCode), WWW.EscapeURL(PlatformManger.instance.TrueGameId), WWW.EscapeURL(ServiceManager.GetInstance().ActiveGatewayID.ToString()), oriSign);

        HttpAccessor.GetInstance().StartRequestGet(mStrBuilder.ToString(), OnInviteGiftRes, mRequestOutTime);
        return true;
    }

    /// <summary>
    /// Shows INVITE_GIFT_SUCCESS for code 0 and otherwise the message keyed by the numeric code;
    /// empty replies are ignored and unparsable ones only logged.
    /// </summary>
    private void OnInviteGiftRes(string response)
    {
        if (string.IsNullOrEmpty(response))
            return;

        InviteGiftResult obj = null;
        try
        {
            obj = JsonMapper.ToObject<InviteGiftResult>(response);
        }
        catch (Exception e)
        {
            ClientCommon.Log(e.Message);
            return;
        }

        if (obj == null)
            return;

        if (obj.code == 0)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("INVITE_GIFT_SUCCESS");
        }
        else
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(obj.code.ToString());
        }
    }

    /// <summary>
    /// Marks the info as fetched before any check, so even an empty or failed reply blocks later
    /// RequestInviteInfo calls.
    /// </summary>
    private void OnInviteCodeRes(string response)
    {
        mRequestInviteInfo = true;
        if (string.IsNullOrEmpty(response))
            return;

        CodeInfoResult obj = null;
        try
        {
            obj = JsonMapper.ToObject<CodeInfoResult>(response);
        }
        catch (Exception e)
        {
            ClientCommon.Log(e.Message);
            return;
        }

        if (obj == null)
            return;

        if (obj.code == 0)
        {

            mErrorCode = 0;
            mInviteCode = obj.inviteCode;
            mExpireTime = obj.expireTime;
            // If a count string is not an integer, the code and expiry are already stored and no
            // change event is raised; if only the total fails, the current count is still updated.
            try
            {
                mCurInviteNum = int.Parse(obj.inviteCodeNumber);
                mTotalInviteNum = int.Parse(obj.inviteTotalNumber);
            }
            catch (Exception e)
            {
                ClientCommon.Log(e.Message);
                return;
            }

			RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEInviteCodeChange);

            if (mIsFirstEnterGame)
            {
                mIsFirstEnterGame = false;
            }
        }
        else
        {
            // Codes other than mNoValidCode and mExpireCode show the message keyed by the code;
            // those two stay silent, and the expire case can be read through IsCodeExpire.
            mErrorCode = obj.code;
            if (obj.code != mNoValidCode && obj.code != mExpireCode)
            {
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(obj.code.ToString());
            }
        }
    }

    public bool IsCodeExpire()
    {
        return (mErrorCode == mExpireCode);
    }
}

/// <summary>
/// Reward row read from XML by Load and returned by GetGiftList; count defaults to 1.
/// </summary>
public class invite_reward
{
    public int number;
    public string item;
    public string desc = string.Empty;
    public int count = 1;

    public invite_reward()
    {

    }
}

/// <summary>
/// JSON reply handled by OnInviteCodeRes; both counts arrive as strings and are parsed there with
/// int.Parse.
/// </summary>
public class CodeInfoResult
{
    public int code;
    public string errorMsg = string.Empty;
    public string inviteCode = string.Empty;
    public string expireTime = string.Empty;
    public string inviteCodeNumber = string.Empty;
    public string inviteTotalNumber = string.Empty;
}

public class InviteGiftResult
{
    public int code;
    public string errorMsg = string.Empty;
}
