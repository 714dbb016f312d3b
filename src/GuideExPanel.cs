/*
 * Shows the current entry of GuideExManager as a panel with rich text and either a square or a
 * round icon, and plays the links attached to that entry. Each link string is split on ':'. The
 * first field picks the group: links starting "1:" play automatically, and links starting "0:"
 * play when the ss1 area is clicked. The second field is a GameEventID number and the rest are
 * event parameters. Auto links play one per call of playEventList, which steps
 * GuideExManager.mLinkIndex; the first call runs at once and later ones run from countdown
 * callbacks. Once GuideExManager.beginTime is older than the configured remain time, the panel
 * hides and shows the manager's next entry if there is one.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using FenteDex;

class GuideExPanel : GameUIPanelBase
{
    ExUIRichLabel mLabel;
    UIIconBase uiIconFang;
    UIIconBase uiIconYuan;
    // 方形图片
    GameObject gameObj1;
    // 圆形图片
    GameObject gameObj2;

    GameObject mWindow;
    string[] strs;
    GuideExInfo mGuideExInfo;
    /// <summary>
    /// Bumped on each OnShow. Countdown callbacks compare it with the value captured when they were
    /// scheduled, so callbacks from an earlier entry do nothing after a newer one is shown.
    /// </summary>
    int mShowSerial;

    void Awake()
    {
        mWindow = ObjectCommon.GetChild(this.gameObject, "Anchor/Window");
        mLabel = ObjectCommon.GetChildRichLabel(mWindow, "rl1");
        gameObj1 = ObjectCommon.GetChild(mWindow, "it1");
        gameObj2 = ObjectCommon.GetChild(mWindow, "it2");
        // Both icon holders get a UIIconBase bound to their ss2 sprite, so OnShow only has to pick
        // one and flush its atlas and sprite.
        uiIconFang = gameObj1.AddComponent<UIIconBase>();
        uiIconFang.spirteIcon = ObjectCommon.GetChildUISlicedSprite(gameObj1, "ss2");
        uiIconYuan = gameObj2.AddComponent<UIIconBase>();
        uiIconYuan.spirteIcon = ObjectCommon.GetChildUISlicedSprite(gameObj2, "ss2");
        GameObject gameObj = ObjectCommon.GetChild(mWindow, "ss1");
        // Clicking ss1 plays the "0:" links of the current entry and then hides the panel.
        UIEventListener gameButton = gameObj.AddComponent<UIEventListener>();
        gameButton.onClick = ShowGuideExPanel;
    }

    public override void OnClose()
    {
    }

    public override void OnShow(object showParam = null)
    {
        mShowSerial++;
        // Reads whatever entry the manager holds now; with none, the panel keeps its previous
        // text, icon and link state.
        mGuideExInfo = FenteDex.Singleton<GuideExManager>.GetInstance().getCurrentData();

        if (mGuideExInfo == null)
        {
            return;
        }
        mLabel.text = mGuideExInfo.mContent;
        // Any shape other than the exact string "fang" falls through to the gameObj2 icon, and
        // only one of the two icons is active at a time.
        if (mGuideExInfo.mShape.Equals("fang"))
        {
            uiIconFang.FlushItemIcon(mGuideExInfo.mAtlas, mGuideExInfo.mSprite, false);

            gameObj2.SetActive(false);
            gameObj1.SetActive(true);
        }
        else
        {
            uiIconYuan.FlushItemIcon(mGuideExInfo.mAtlas, mGuideExInfo.mSprite, false);

            gameObj1.SetActive(false);
            gameObj2.SetActive(true);
        }
        // The link index lives on the manager and is restarted here so auto playback begins at the
        // first "1:" link.
        FenteDex.Singleton<GuideExManager>.GetInstance().mLinkIndex = 0;
        autoPlay(getAutoPlayList(mGuideExInfo));
    }

    void Update()
    {
        // Checked every frame, and the timeout is measured from GuideExManager.beginTime rather
        // than from when this panel was shown.
        if (Time.time - GuideExManager.beginTime > xyjClient.Setting.GuideRemainTime)
        {
            Hide();
        }
    }

    void Hide()
    {
        // Closes the PNF_NewFunction window, then asks the manager to show its next queued entry
        // if it still has data.
        GameUIManager.instance.ShowWindow(WindowID.PNF_NewFunction, false);

        if (FenteDex.Singleton<GuideExManager>.GetInstance().hasData())
        {
            FenteDex.Singleton<GuideExManager>.GetInstance().showWindow();
        }
    }

    void ShowGuideExPanel(GameObject obj)
    {
        notAutoPlay(getNotAutoPlayList(mGuideExInfo));
        Hide();
    }

    public override void OnRemove()
    {
        mLabel = null;
        uiIconFang = null;
        uiIconYuan = null;
        gameObj1 = null;
        gameObj2 = null;
        mWindow = null;
        mGuideExInfo = null;
    }

    void notAutoPlay(List<LinkInfo> list)
    {
        if (list == null)
        {
            return;
        }

        for (int i = 0; i < list.Count; i++)
        {
            // A link such as "0:N:a:b" splits into four fields. Field 1 is compared with the
            // decimal text of the two supported event IDs, so a link for any other event adds
            // nothing.
            strs = list[i].mLinkInfo.Split(':');

            if (strs[1].Equals(((int)Common.GameEventID.CPSetIdSequenceEventArgs).ToString()))
            {
                // For CPSetIdSequenceEventArgs, three fields add one parameter and four or more
                // add every field from index 2 on; the event ID is parsed back from field 1.
                if (strs.Length == 3)
                {
                    ClientEvent normalEventChangeBody = FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent((Common.GameEventID)int.Parse(strs[1]));
                    if (normalEventChangeBody != null)
                    {
                        normalEventChangeBody.AddParameter(strs[2]);
                    }
                }
                else if (strs.Length >= 4)
                {
                    ClientEvent normalEventChangeBody = FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent((Common.GameEventID)int.Parse(strs[1]));
                    if (normalEventChangeBody != null)
                    {
                        for (int j = 2; j < strs.Length; j++)
                        {
                            normalEventChangeBody.AddParameter(strs[j]);
                        }
                    }
                }
            }
            // This check is separate from the one above. A KGEMotionEventArgs link needs at least
            // three fields and passes only field 2, ignoring any further fields.
            if (strs.Length >= 3)
            {
                if (strs[1].Equals(((int)Common.GameEventID.KGEMotionEventArgs).ToString()))
                {
                    ClientEvent normalEventChangeBody = FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent((Common.GameEventID)int.Parse(strs[1]));
                    if (normalEventChangeBody != null)
                    {
                        normalEventChangeBody.AddParameter(strs[2]);
                    }
                }
            }
        }
    }

    void autoPlay(List<LinkInfo> list)
    {

        if (list == null)
        {
            return;
        }

        // The serial is copied into a local so each closure compares the value from this call with
        // the current mShowSerial.
        int serial = mShowSerial;
        // The list size sets how many times playEventList runs: once immediately, plus one
        // countdown registered with the value 1 in seconds for every later link. With three auto
        // links that is one direct call and two countdown calls, covering indices 0, 1 and 2.
        for (int i = 0; i < list.Count; i++)
        {
            if (i > 0)
            {
                FenteDex.Singleton<CountDownManager>.GetInstance().RegisterCountDown(1, null, () => { if (serial == mShowSerial) playEventList(); }, CountDownManager.TimeChangeType.Second);
            }
            else
            {
                playEventList();
            }
        }
    }

    void playEventList()
    {
        // The auto list is rebuilt from mGuideExInfo on each call, so a callback plays links of
        // whatever entry is current; the serial check in autoPlay stops stale callbacks.
        List<LinkInfo> list = getAutoPlayList(mGuideExInfo);
        if (list == null)
        {
            return;
        }

        if (FenteDex.Singleton<GuideExManager>.GetInstance().mLinkIndex < list.Count)
        {
            string linkInfo = list[FenteDex.Singleton<GuideExManager>.GetInstance().mLinkIndex].mLinkInfo;
            if (linkInfo == null)
            {
                return;
            }

            strs = linkInfo.Split(':');
        }
        
        

        if (strs == null || strs.Length == 0)
        {
            return;
        }
        // Here a CPSetIdSequenceEventArgs link passes parameters only when it has exactly three or
        // four fields, unlike notAutoPlay, which takes every field from index 2.
        if (strs[1].Equals(((int)Common.GameEventID.CPSetIdSequenceEventArgs).ToString()))
        {
            if (strs.Length == 3)
            {
                ClientEvent normalEventChangeBody = FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent((Common.GameEventID)int.Parse(strs[1]));
                if (normalEventChangeBody != null)
                {
                    normalEventChangeBody.AddParameter(strs[2]);
                }
            }
            else if (strs.Length == 4)
            {
                ClientEvent normalEventChangeBody = FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent((Common.GameEventID)int.Parse(strs[1]));
                if (normalEventChangeBody != null)
                {
                    normalEventChangeBody.AddParameter(strs[2]);
                    normalEventChangeBody.AddParameter(strs[3]);
                }
            }
        }
        if (strs.Length >= 3)
        {
            if (strs[1].Equals(((int)Common.GameEventID.KGEMotionEventArgs).ToString()))
            {
                ClientEvent normalEventChangeEffect = FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent((Common.GameEventID)int.Parse(strs[1]));
                if (normalEventChangeEffect != null)
                {
                    normalEventChangeEffect.AddParameter(strs[2]);
                }
            }
        }

        // The index wraps after the last link: with three auto links it goes 0, 1, 2 and back to
        // 0.
        if (FenteDex.Singleton<GuideExManager>.GetInstance().mLinkIndex == list.Count - 1)
        {
            FenteDex.Singleton<GuideExManager>.GetInstance().mLinkIndex = 0;
        }
        else
        {
            FenteDex.Singleton<GuideExManager>.GetInstance().mLinkIndex = FenteDex.Singleton<GuideExManager>.GetInstance().mLinkIndex + 1;
        }
    }

    /// <summary>
    /// Keeps only links whose text begins with "1:", in their original order. Returns null only for
    /// a null entry; otherwise it returns a list that may be empty.
    /// </summary>
    List<LinkInfo> getAutoPlayList(GuideExInfo info)
    {
        if (info == null)
        {
            return null;
        }

        List<LinkInfo> list = new List<LinkInfo>();
        for (int i = 0; i < info.mLinkList.Count; i++)
        {
            if (info.mLinkList[i].mLinkInfo.StartsWith("1:"))
            {
                list.Add(info.mLinkList[i]);
            }
        }

        return list;
    }

    /// <summary>
    /// Same filter as getAutoPlayList but for the "0:" prefix, used by the ss1 click handler.
    /// </summary>
    List<LinkInfo> getNotAutoPlayList(GuideExInfo info)
    {
        if (info == null)
        {
            return null;
        }

        List<LinkInfo> list = new List<LinkInfo>();
        for (int i = 0; i < info.mLinkList.Count; i++)
        {
            if (info.mLinkList[i].mLinkInfo.StartsWith("0:"))
            {
                list.Add(info.mLinkList[i]);
            }
        }

        return list;
    }
}
