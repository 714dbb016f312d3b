/// <summary>
/// The platform's sign-in and pay SDK behind the client. This build has none: the client's own
/// accounts are used (ADID config LKUser), an SDK login never finishes and nothing is bought.
/// </summary>
public class PlatformManger
{
    public delegate void LoginFinishDelegate(string userName, string token, string sdkVersion, string unixTime);
    public delegate void LogoutDelegate();

    private static PlatformManger mInst = new PlatformManger();
    public static PlatformManger instance { get { return mInst; } }

    private LoginFinishDelegate mLoginFinish;
    private LogoutDelegate mLogout;

    public string TrueGameId
    {
        get { return xyjClient.mADIDConfg != null ? xyjClient.mADIDConfg.GameID : string.Empty; }
    }

    /// <summary>Web and server texts as the platform words them; this build's platform keeps them.</summary>
    public static string TranslatePlatformText(string text)
    {
        return text;
    }

    public void SetLoginFinishDelegate(LoginFinishDelegate fun) { mLoginFinish = fun; }
    public void RemoveLoginFinishDelegate() { mLoginFinish = null; }
    public void SetLogoutDelegate(LogoutDelegate fun) { mLogout = fun; }
    public void RemoveLogoutDelegate() { mLogout = null; }

    public void SDKLogin() { }
    public void SDKRegister() { }
    public void SDKUserCenter() { }
    public void SDKReportCustomGoal() { }
    public void SetPayCfg() { }

    /// <summary>The SDK user signs out: whoever listens is told.</summary>
    public void SDKLogout()
    {
        if (mLogout != null)
            mLogout();
    }

    public void SDKSetAuth(string auth, string user) { }
}
