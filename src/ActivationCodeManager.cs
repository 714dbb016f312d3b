using UnityEngine;
using FenteDex;

/// <summary>
/// Sends an activation code of the account to the activation code service (ActivationCodeURL);
/// the service answers with a message key, which is shown.
/// </summary>
public class ActivationCodeManager : Singleton<ActivationCodeManager>
{
    const string RequireUrl = "{0}?user={1}&code={2}&gid={3}&gwid={4}";
    const int RequestOutTime = 10000;

    string mCode = string.Empty;

    public void InitInfo(string code)
    {
        mCode = code;
    }

    public void sendRequire()
    {
        string url = UserCommentManger.GetInstance().GetUrl(UserCommentManger.ConfigType.ActivationCodeURL);
        if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(mCode))
        {
            return;
        }
        string checkUrl = string.Format(RequireUrl, url,
            WWW.EscapeURL(LoginManager.GetInstance().UserAccount),
            WWW.EscapeURL(mCode),
            WWW.EscapeURL(PlatformManger.instance.TrueGameId),
            ServiceManager.GetInstance().ActiveGatewayID);
        HttpAccessor.GetInstance().StartRequestGet(checkUrl, OnRequireResult, RequestOutTime);
    }

    void OnRequireResult(string response)
    {
        LoginManager.GetInstance().ResponseErrorReport(response);
    }
}
