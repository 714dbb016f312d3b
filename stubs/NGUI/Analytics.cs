// Stands in for the share (UMeng) SDK's Analytics plug-in: it keeps what the client sets and the
// last share asked for, and logs the share; nothing is sent.

/// <summary>
/// The share SDK's settings and its last share.
/// </summary>
public static class Analytics
{
    public static bool LogOpen;
    public static string AppKey = string.Empty;
    public static string WXAppId = string.Empty;
    public static string WXUrl = string.Empty;
    public static bool AutoRotate;
    public static string[] LastShare;

    public static void openLog(bool open) { LogOpen = open; }

    public static void setAppKey(string appKey) { AppKey = appKey; }

    public static void setWXAppId(string appId, string url)
    {
        WXAppId = appId;
        WXUrl = url;
    }

    public static void setSupportedInterfaceOrientations(bool autoRotate) { AutoRotate = autoRotate; }

    public static void setShareText(string title, string text, string image, string platforms)
    {
        LastShare = new string[] { title, text, image, platforms };
        UnityEngine.Debug.Log("share to " + platforms + ": " + title + " " + text);
    }
}
