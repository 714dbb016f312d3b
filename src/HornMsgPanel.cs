/*
 * Shows horn messages one at a time from HornMsgManager's queue. A push wraps plain player text
 * with the sender's name markup, queues it, and opens PHo_Horn if the panel is not active. The
 * panel's Update moves to the next entry after 3 seconds while more are waiting, or after 10
 * seconds when none are. An empty pop raises a GEShowWindow event carrying PHo_Horn.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteDex;

public class HornMsgPanel : GameUIPanelBase
{
    const int MAX_SHOW_TIME = 10;
    const int MIN_SHOW_TIME = 3;

    private int mShowTime = MIN_SHOW_TIME;

    private ExUIRichLabel mLabel;
    private float mTotalTime;

    private TweenPosition mTweenPosition;

    private static HornMsgPanel _Instance;
    public static HornMsgPanel Instance
    {
        get
        {
            return _Instance;
        }
    }

    private List<int> mCurrentEffectsIdList = new List<int>();

    private void Awake()
    {
        _Instance = this;
        mLabel = ObjectCommon.GetChildRichLabel(gameObject, "Anchor/Window/r1");
        mTweenPosition = ObjectCommon.GetChildComponent<TweenPosition>(gameObject, "Anchor/Window");
    }

    private void Update()
    {
        // Scaled frame time accumulates until it passes mShowTime, and ShowNextNotice then resets
        // it to zero.
        mTotalTime += UnityEngine.Time.deltaTime;
        if (mTotalTime > mShowTime)
        {
            ShowNextNotice();
        }
    }

    public override void OnClose()
    {
        if (mCurrentEffectsIdList != null)
        {
            for (int i = 0, icnt = mCurrentEffectsIdList.Count; i < icnt; ++i)
            {
                StopUIEffects(mCurrentEffectsIdList[i]);
            }
            mCurrentEffectsIdList.Clear();
        }
    }

    public override void OnShow(object showParam = null)
    {
        if (mTweenPosition != null)
        {
            mTweenPosition.Reset();
            mTweenPosition.enabled = true;
        }
        ShowNextNotice();
        if (mCurrentEffectsIdList != null)
        {
            mCurrentEffectsIdList.Clear();
            // The effect id is kept so OnClose can stop it; the list holds only the one effect
            // started here.
            mCurrentEffectsIdList.Add(this.PlayUIEffects("LaBaEffects"));
        }
    }



    public override void OnRemove()
    {
        _Instance = null;
        mLabel = null;
    }

    private void ShowNextNotice()
    {
        if (mLabel != null)
        {
            mLabel.text = HornMsgManager.Instance.PopNextNotice();
        }
        mTotalTime = 0f;
        // The count is read after the pop, so a notice gets the short time only when another is
        // already waiting. For example, with two queued, the first shows for 3 seconds and the
        // last for 10.
        if (HornMsgManager.Instance.GetNoticeCount() > 0)
        {
            mShowTime = MIN_SHOW_TIME;
        }
        else
        {
            mShowTime = MAX_SHOW_TIME;
        }

        // A failed pop leaves the label empty, so the panel posts a GEShowWindow event carrying
        // its own window name instead of showing text.
        if (string.IsNullOrEmpty(mLabel.text))
        {
            ClientEvent tempEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEShowWindow);
            if (tempEvent != null)
            {
                tempEvent.SetID(Common.GameEventID.GEShowWindow);
                tempEvent.AddParameter("PHo_Horn");
            }
            return;
        }
    }
}

class HornMsgManager : Singleton<HornMsgManager>
{
    QuickList<string> mNoticeLine = null;

    public HornMsgManager()
    {
        mNoticeLine = new QuickList<string>(20);
    }

    public void PushNotice(bool isMsgCode, string content,string playerName="", ulong fullId = 0)
    {
        // Messages from a blacklisted fullId are dropped before any other check.
        if (Singleton<FriendManager>.GetInstance().IsInBlackList(fullId))
        {
            return;
        }
        if (string.IsNullOrEmpty(content))
        {
            return;
        }
        // Raw player text is wrapped in markup holding the sender's id and name plus a colon
        // string from the string table. Message-code text is queued as given.
        if (!isMsgCode)
        {
            content = string.Format("<S=ChnCommon><E=29,{0},{1}>{2}</E> {3} {4}</S>\n", 
                fullId, playerName, playerName, 
                T3StringManager.StringManagerParser.instance().GetStaticStringVal("Colon"),
                content);
        }
        mNoticeLine.Add(content);
        if (HornMsgPanel.Instance == null || !HornMsgPanel.Instance.gameObject.activeSelf)
        {
            GameUIManager.instance.ShowWindow("PHo_Horn", true, null, null);
        }
    }

    public string PopNextNotice()
    {
        int count = mNoticeLine.Count;
        if (count == 0)
        {
            return null;
        }
        string str = mNoticeLine[0];
        mNoticeLine.RemoveAt(0);
        return str;
    }

    public int GetNoticeCount()
    {
        return mNoticeLine.Count;
    }
}
