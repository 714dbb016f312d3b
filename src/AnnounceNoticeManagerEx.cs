/*
 * Keeps a first-in, first-out queue of translated announcement strings. Pushing opens the
 * PGI_GMInformation window whenever the scrolling panel is missing or inactive, and that panel
 * drains the queue through PopNextNotice.
 */
#region using

using FenteDex;
using UnityEngine;

#endregion

internal class AnnounceNoticeManagerEx : FenteDex.Singleton<AnnounceNoticeManagerEx> 
{
    QuickList<string> mNoticeLine = null;

    public AnnounceNoticeManagerEx()
    {
        mNoticeLine = new QuickList<string>(20);
    }

    public void PushNotice(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        text = PlatformManger.TranslatePlatformText(text);
        mNoticeLine.Add(text);
        // An already active panel is left alone; it takes the new entry when its current one
        // finishes.
        if (AnnounceNoticePanelEx.Instance == null || !AnnounceNoticePanelEx.Instance.gameObject.activeSelf)
        {
            GameUIManager.instance.ShowWindow("PGI_GMInformation",  true, null, null); 
        }
    }

    public string PopNextNotice()
    {
        int count = mNoticeLine.Count;
        if (count == 0)
        {
            // An empty queue returns null, which the panel reads as the signal to hide its window.
            return null;
        }
        string str = mNoticeLine[0];
        mNoticeLine.RemoveAt(0);
        return str;
    }

    public void Clear()
    {
        mNoticeLine.Clear();
    }
}
