/*
 * Shows up to three stacked messages, each visible for three seconds. Messages arrive through the
 * GEUIFBInfo event or the static InitContext string. pushMsgPanel shifts existing slots down, puts
 * the new message in slot 0 with a fresh timer, refreshes the labels and opens PFP_FBPrompt.
 * Update counts each timer down, hides slots whose time is spent, and hides the window once all
 * three have expired.
 */
using UnityEngine;

public class DungeonMsgPanel : GameUIPanelBase
{
    const int MAX_NUM = 3;
    const float MAX_TIME = 3.0f;
    private ExUIRichLabel[] mMsgLabel = null;
    /// <summary>
    /// Remaining seconds per slot; a value at or below zero marks the slot as empty.
    /// </summary>
    private float[] mDeltaTime = new float[MAX_NUM];
    private string[] mDisplayContent = new string[MAX_NUM] { string.Empty, string.Empty, string.Empty };
    private GameObject mWindow = null;
    private UISlicedSprite[] mBackGround = null;
    /// <summary>
    /// Static so InitContext can queue a message before any panel exists; the next Update pushes
    /// it.
    /// </summary>
    static bool mInitFlag = true;
    static string mInitString;

    void Awake()
    {
        mMsgLabel = new ExUIRichLabel[MAX_NUM];
        mBackGround = new UISlicedSprite[MAX_NUM];

        mWindow = ObjectCommon.GetChild(gameObject,"Anchor/Window", false);
        // Slot 0 is the part3 child and slot 2 is part1, so the index order runs opposite to the
        // child numbering.
        mMsgLabel[0] = ObjectCommon.GetChildRichLabel(mWindow,"part3/rl1");
        if (mMsgLabel[0] != null)
        {
            mMsgLabel[0].text = string.Empty;
        }
        mMsgLabel[1] = ObjectCommon.GetChildRichLabel(mWindow, "part2/rl1");
        if (mMsgLabel[1] != null)
        {
            mMsgLabel[1].text = string.Empty;
        }
        mMsgLabel[2] = ObjectCommon.GetChildRichLabel(mWindow, "part1/rl1");
        if (mMsgLabel[2] != null)
        {
            mMsgLabel[2].text = string.Empty;
        }

        UISlicedSprite sprite = null;
        sprite = ObjectCommon.GetChildUISlicedSprite(mWindow, "part3/bg");
        if (sprite != null)
        {
            mBackGround[0] = sprite;
        }
        sprite = ObjectCommon.GetChildUISlicedSprite(mWindow, "part2/bg");
        if (sprite != null)
        {
            mBackGround[1] = sprite;
        }
        sprite = ObjectCommon.GetChildUISlicedSprite(mWindow, "part1/bg");
        if (sprite != null)
        {
            mBackGround[2] = sprite;
        }
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEUIFBInfo, PushMsgText);
    }

    void Update()
    {
        if (mInitFlag)
        {
            mInitFlag = false;
            pushMsgPanel(MAX_TIME, mInitString);
        }
        for (int i = 0; i < MAX_NUM; ++i)
        {
            if (mDeltaTime[i] <= 0f && mMsgLabel[0] != null)
            {
                // Expired slots also drop their stored text, so a later OnShow writes empty text
                // for them.
                mDisplayContent[i] = string.Empty;
                mMsgLabel[i].text = string.Empty;
                mMsgLabel[i].Active(false);
                if (mBackGround[i] != null)
                {
                    mBackGround[i].gameObject.SetActive(false);
                }
            }
            else
            {
                // Scaled frame time is subtracted, so a slot's three seconds stretch or shrink
                // with the time scale.
                mDeltaTime[i] -= UnityEngine.Time.deltaTime;
                mMsgLabel[i].Active(true);
                if (mBackGround[i] != null)
                {
                    mBackGround[i].gameObject.SetActive(true);
                }
            }
        }

        if (mDeltaTime[0] <= 0f &&
            mDeltaTime[1] <= 0f &&
            mDeltaTime[2] <= 0f)
        {
            GameUIManager.instance.ShowWindow("PFP_FBPrompt",false, null, null);
        }
    }

    public override void OnClose()
    {
    }

    public override void OnShow(object showParam = null)
    {
        // ui show.
        for (int i = 0; i < MAX_NUM; ++i)
        {
            // Only slots with a nonzero timer are redrawn, and each background is sized to its
            // label's shown width plus 64.
            if (mDeltaTime[i] != 0f)
            {
                if (mMsgLabel[i] != null)
                {
                    mMsgLabel[i].text = mDisplayContent[i];
                }
                if (mBackGround[i] != null)
                {
                    mBackGround[i].width = mMsgLabel[i].GetShowWidth() + 64;
                }
            }
        }
    }

    public override void OnRemove()
    {
        mMsgLabel = null;
        mWindow = null;
        if (mBackGround != null)
        {
            for (int i = 0; i < mBackGround.Length; ++i)
            {
                if (mBackGround[i] != null)
                {
                    mBackGround[i] = null;
                }
            }
            mBackGround = null;
        }
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEUIFBInfo, PushMsgText);
    }

    /// <summary>
    /// Pushing onto a full stack discards slot 2. For example, with A, B and C in slots 0 to 2,
    /// pushing D leaves D, A and B, and C's text and timer are lost.
    /// </summary>
    void pushMsgPanel(float   fDeltaTime, string strContent)
    {
        //0.pos delta up. 
        mDeltaTime[2] = mDeltaTime[1];
        mDeltaTime[1] = mDeltaTime[0];
        mDeltaTime[0] = fDeltaTime;

        mDisplayContent[2] = mDisplayContent[1];
        mDisplayContent[1] = mDisplayContent[0];
        mDisplayContent[0] = strContent;

        // OnShow is called directly so the shifted texts reach the labels before the window is
        // made visible.
        OnShow();
        if (!GameUIManager.instance.IsPanelVisible("PFP_FBPrompt"))
        {
            GameUIManager.instance.ShowWindow("PFP_FBPrompt",true, null, null);
        }
    }
    private void PushMsgText(ClientEvent eve)
    {
        string content = string.Empty;

        // get the target.
        eve.GetParameterString(ref content, 0);

        pushMsgPanel(MAX_TIME, content);
    }

    /// <summary>
    /// Only sets the static flag, so the message is pushed on the panel's next Update; a second
    /// call before then replaces the earlier text.
    /// </summary>
    public static void InitContext(string text)
    {
        mInitFlag = true;
        mInitString = text;
    }
}
