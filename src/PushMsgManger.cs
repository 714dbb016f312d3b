using FenteDex;
using UnityEngine;

/// <summary>
/// Local push messages: their config and the user's choice to hide them (kept in PlayerPrefs).
/// This build has no notification service, so there is nothing to schedule.
/// </summary>
public class PushMsgManger : Singleton<PushMsgManger>
{
    private const string HideKey = "T3.HidePushMsg";
    private string mConfig;

    public void LoadPushMsgCfg(string text)
    {
        mConfig = text;
    }

    public bool GetHidePushMsg()
    {
        return PlayerPrefs.GetInt(HideKey, 0) != 0;
    }

    public void SetHidePushMsg(bool hide)
    {
        PlayerPrefs.SetInt(HideKey, hide ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void UpdatePushMsg()
    {
    }
}
