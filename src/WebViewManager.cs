using FenteDex;
using UnityEngine;

/// <summary>
/// The in-app web view; this build has none, so the page asked for is kept and logged.
/// </summary>
public class WebViewManager : Singleton<WebViewManager>
{
    public string mURL;

    public void LoadURL(string url)
    {
        mURL = url;
        Debug.Log("web view: " + url);
    }
}
