/*
 * Shows player messages in two stacked labels, newest in slot 0, each for five seconds.
 * PlayerMsgNoticeManager queues text unless the pref T3.HIDEPLYMSG is True. It then opens
 * PPM_PlayerMessage or raises GEPlayerMsgAdd for an already open panel. The panel pulls from the
 * queue to fill empty slots, shifting older text down, and hides its window once both labels are
 * empty.
 */
using UnityEngine;
using FenteDex;

public class PlayerMsgNoticePanel : GameUIPanelBase
{
    const int LABLE_NUM = 2;
    const float MAX_DISPLAY_TIME = 5f;
    private ExUIRichLabel[] mLabelArray;
    private float[] mTotalTimeArray;
    private System.Text.StringBuilderEx mSB;

    private static PlayerMsgNoticePanel _Instance;
    public static PlayerMsgNoticePanel Instance
    {
        get
        {
            return _Instance;
        }
    }

    private void Awake()
    {
        mLabelArray = new ExUIRichLabel[LABLE_NUM];
        mTotalTimeArray = new float[LABLE_NUM];
        mSB = new System.Text.StringBuilderEx();
        _Instance = this;
        for (int i = 0; i < LABLE_NUM; ++i)
        {
            mSB.Length = 0;
            // Index 0 maps to part2 and index 1 to part1, so slot numbering runs opposite to the
            // child names.
            mSB.AppendFormat("Anchor/Window/part{0}/rl1", LABLE_NUM - i);
            mLabelArray[i] = ObjectCommon.GetChildRichLabel(gameObject, mSB.ToString());
            if (mLabelArray[i] != null)
            {
                mLabelArray[i].text = string.Empty;
            }
        }

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEPlayerMsgAdd, OnMsgAdd);
    }

    private void Update()
    {
        for (int i = 0; i < LABLE_NUM; ++i)
        {
            if (!string.IsNullOrEmpty(mLabelArray[i].text))
            {
                // Only non-empty slots age. When one passes five seconds it is cleared, and
                // TextMoveUp tries to refill it from the queue.
                mTotalTimeArray[i] += UnityEngine.Time.deltaTime;
                if (mTotalTimeArray[i] > MAX_DISPLAY_TIME)
                {
                    mLabelArray[i].text = string.Empty;
                    TextMoveUp(i);
                }
            }
        }
        int iFalseCnt = 0;
        for (int i = 0; i < LABLE_NUM; ++i)
        {
            if (string.IsNullOrEmpty(mLabelArray[i].text))
            {
                ++iFalseCnt;
            }
        }
        // Hides the window once every label is empty.
        if (iFalseCnt == LABLE_NUM)
        {
            GameUIManager.instance.ShowWindow("PPM_PlayerMessage", false, null, null);
        }
    }

    public override void OnClose()
    {
        
    }

    public override void OnShow(object showParam = null)
    {
        // Puts the next queued text straight into slot 0, overwriting whatever that slot held.
        mLabelArray[0].text = PlayerMsgNoticeManager.Instance.PopNextNotice();
        mTotalTimeArray[0] = 0f;
        if (string.IsNullOrEmpty(mLabelArray[0].text))
        {
            ClientEvent tempEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEShowWindow);
            if (tempEvent != null)
            {
                tempEvent.SetID(Common.GameEventID.GEShowWindow);
                tempEvent.AddParameter("PPM_PlayerMessage");
            }
            return;
        }
    }

    public override void OnRemove()
    {
        mSB.Length = 0;
        mSB = null;
        for (int i = 0; i < LABLE_NUM; ++i)
        {
            mLabelArray[i] = null;
        }
        _Instance = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEPlayerMsgAdd, OnMsgAdd);
    }

    void OnMsgAdd(ClientEvent eve)
    {
        for (int i = 0; i < LABLE_NUM; ++i)
        {
            // Each empty slot triggers a pull, so one event can fill both slots from a burst of
            // messages.
            if (string.IsNullOrEmpty(mLabelArray[i].text))
            {
                TextMoveUp(i);
            }
        }
    }

    /// <summary>
    /// Slots from beginIndex down to 1 take the text and timer of the slot above, then slot 0 gets
    /// the new text with a zero timer. For example, beginIndex 1 with A in slot 0 moves A to slot 1
    /// and puts the new B in slot 0. With an empty queue nothing moves.
    /// </summary>
    void TextMoveUp(int beginIndex)
    {
        string AddText = PlayerMsgNoticeManager.Instance.PopNextNotice();
        if (!string.IsNullOrEmpty(AddText))
        {
            for (int j = beginIndex; j > 0; --j)
            {
                mLabelArray[j].text = mLabelArray[j - 1].text;
                mTotalTimeArray[j] = mTotalTimeArray[j - 1];
            }
            mLabelArray[0].text = AddText;
            mTotalTimeArray[0] = 0f;
        }
    }
}

class PlayerMsgNoticeManager : Singleton<PlayerMsgNoticeManager>
{
    QuickList<string> mNoticeLine = null;

    public PlayerMsgNoticeManager()
    {
        mNoticeLine = new QuickList<string>(20);
    }

    public void PushNotice(string text)
    {
        // The pref is compared with the string form of true, so only an exact True value
        // suppresses messages.
        if (PlayerPrefs.GetString("T3.HIDEPLYMSG") == true.ToString())
        {
            return;
        }
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        mNoticeLine.Add(text);
        if (PlayerMsgNoticePanel.Instance == null || !PlayerMsgNoticePanel.Instance.gameObject.activeSelf)
        {
            GameUIManager.instance.ShowWindow("PPM_PlayerMessage", true, null, null);
        }
        else
        {
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEPlayerMsgAdd);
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
}
