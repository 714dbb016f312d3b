/*
 * Shows the current story guide's dialogs as up to four stacked message panels, p0 to p3. Each
 * click on box_next slides every panel shown so far upward in Update and then reveals the next one
 * at the starting spot. A click after the last dialog closes the window and fires the guide's link
 * events. Clicks are ignored while panels are moving.
 */
using UnityEngine;
using System.Collections.Generic;


class UIStoryGuidePanel : GameUIPanelBase
{
    private GameObject[] mMsgPanels;
    private UISlicedSprite[] mBgs; 
    private UISlicedSprite[] mMasks; 
    private ExUIRichLabel[] mLbs; 
    private float[] mDesPositions; 
    private Vector2 mWh; 
    private int mCurMsgNum; 
    private int mTotalMsgNum; 
    /// <summary>
    /// Upward speed in local units per second, scaled by Time.deltaTime.
    /// </summary>
    private float mStep = 500;
    private bool mIsTween; 
    /// <summary>
    /// Set by a click and cleared when panels reach their targets; Update moves panels only while
    /// it is set.
    /// </summary>
    private bool mHaveClicked; 
    public float curAlpha = 1.0f;

    private Vector3 mOriginalLocPos;
    string[] strs;

    void Awake()
    {
        mMsgPanels = new GameObject[4];
        mBgs = new UISlicedSprite[4];
        mMasks = new UISlicedSprite[4];
        mLbs = new ExUIRichLabel[4];
        mDesPositions = new float[4];
        mCurMsgNum = 0;
        mTotalMsgNum = 0;
        GameObject temMsgPanel = ObjectCommon.GetChild(this.gameObject, "Anchor_down/Window/p0");
        UISlicedSprite tempImage = ObjectCommon.GetChildUISlicedSprite(this.gameObject, "Anchor_down/Window/p0/s1");
        if(tempImage != null)
        {
            mWh = tempImage.localSize;
        }
        string path = string.Empty;
        for(int i=0; i<mMsgPanels.Length; ++i)
        {
            path = "Anchor_down/Window/p" + i;
            mMsgPanels[i] = ObjectCommon.GetChild(this.gameObject, path);
            mMsgPanels[i].SetActive(false);
            mLbs[i] = ObjectCommon.GetChildRichLabel(mMsgPanels[i], "rl1");
            mBgs[i] = ObjectCommon.GetChildUISlicedSprite(mMsgPanels[i], "s1");
            mMasks[i] = ObjectCommon.GetChildUISlicedSprite(mMsgPanels[i], "s2");
            // Target heights stack one panel height above p0, using p0's s1 size. With p0 at y 0
            // and a height of 100, the targets are 100, 200, 300 and 400.
            mDesPositions[i] = temMsgPanel.transform.localPosition.y + (i + 1) * mWh.y;                 
            // All panels start on top of p0, and the same position is saved so InitMsg can reset
            // them.
            mMsgPanels[i].transform.localPosition = temMsgPanel.transform.localPosition;
            mOriginalLocPos = temMsgPanel.transform.localPosition;
        }
        GameObject msgNext = ObjectCommon.GetChild(this.gameObject, "Anchor_down/Window/box_next");
        if (msgNext != null)
        {
            UIEventListener evLis = msgNext.AddComponent<UIEventListener>();
            evLis.onClick = OnShowNextMsg;
        }
    }

    void OnShowNextMsg(GameObject obj)
    {
        if (!mHaveClicked && !mIsTween)
        {
            mHaveClicked = true;
            mCurMsgNum++;
            // mCurMsgNum reaching the total means every dialog has been shown, so this click
            // closes the window instead of moving panels.
            if(mCurMsgNum >= mTotalMsgNum)
            {
                GameUIManager.instance.ShowWindow(Common.WindowID.PSG_StoryGuide, false);
                StoryGuideManager.StoryGuide sg =  FenteDex.Singleton<StoryGuideManager>.GetInstance().GetCurrentStoryGuide();
                if(sg == null)
                {
                    return;
                }
                List<LinkInfo> list = sg.mLinkList;
                if(list == null)
                {
                    return;
                }

                for (int i = 0; i < list.Count;i++)
				{
                    string linkInfo = list[i].mLinkInfo;
                    if(linkInfo == null)
                    {
                        continue;
                    }
                    
                    // Links here are comma-separated: "N,a,b" adds event N with parameters "a" and
                    // "b", and a link with only an ID adds the event with no parameters.
                    strs = linkInfo.Split(',');
                    if(strs == null || strs.Length < 1)
                    {
                        continue;
                    }

                    ClientEvent clientEvent = FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent((Common.GameEventID)int.Parse(strs[0]));
                    if(clientEvent != null && strs.Length >= 2)
                    {
                        for(int j = 1; j < strs.Length; ++j)
                        {
                            clientEvent.AddParameter(strs[j]);
                        }
                    }
				}               

            }
        }
    }

    void IsEnd()
    {
        if (mCurMsgNum >= mTotalMsgNum)
        {
            mHaveClicked = false;
            mCurMsgNum = mTotalMsgNum;
            GameUIManager.instance.ShowWindow(Common.WindowID.PSG_StoryGuide, false);
        }
    }

    public override void OnClose()
    {

    }

    public override void OnShow(object showParam = null)
    {
        InitMsg();
    }

    void InitMsg()
    {
        mHaveClicked = false;
        curAlpha = 1.0f;
        SetAlpha(curAlpha);
        mIsTween = false;
        mHaveClicked = false;
        mCurMsgNum = 0;
        // Reset to the panel count first, then narrowed to the dialog count below once a guide is
        // found.
        mTotalMsgNum = 4;

        StoryGuideManager.StoryGuide sg =  FenteDex.Singleton<StoryGuideManager>.GetInstance().GetCurrentStoryGuide();
        if(sg == null)
        {
            GameUIManager.instance.ShowWindow(Common.WindowID.PSG_StoryGuide, false);
            return;
        }
        List<string> texts = sg.mDialogs;

        // At most four dialogs are shown, one per panel.
        mTotalMsgNum = Mathf.Min(texts.Count, mMsgPanels.Length);
        for(int i=0; i<mMsgPanels.Length; ++i)
        {
            mMsgPanels[i].transform.localPosition = mOriginalLocPos;
            mMsgPanels[i].SetActive(false);           
            if (i < mTotalMsgNum)
            {
                // Panels beyond the dialog count keep their old label text but stay hidden.
                mLbs[i].text = texts[i];
            }
            mMasks[i].gameObject.SetActive(false);
        }
        // Only the first panel is visible until the first click.
        mMsgPanels[0].SetActive(true);
    }

    void Update()
    {
        if (mHaveClicked)
        {
            MoveMsgPanels();
        }
    }

    void MoveMsgPanels()
    {
        Vector3 vector;
        int i = 0;
        if(mCurMsgNum > mTotalMsgNum)
        {
            return;
        }
        // After n clicks, panel i heads to target n - i - 1, so the newest panel sits lowest.
        // After two clicks, panel 1 goes to the first target and panel 0 to the second.
        for(; i<mCurMsgNum ;++i)
        {
            vector = mMsgPanels[i].transform.localPosition;
            vector.y += mStep * Time.deltaTime;
            mIsTween = true; 
            // A panel passing its target is clamped there and the move is marked finished, which
            // allows the next click.
            if(vector.y > mDesPositions[mCurMsgNum - i - 1])
            {
                vector.y = mDesPositions[mCurMsgNum - i - 1];
                mIsTween = false;
                mHaveClicked = false;
            }
            mMsgPanels[i].transform.localPosition = vector;
            mMasks[i].gameObject.SetActive(true);
        }
        // Once movement finishes, panel mCurMsgNum is revealed at the start position if it holds a
        // dialog.
        if (!mIsTween && i <= mTotalMsgNum - 1)
        {
            mMsgPanels[i].SetActive(true);
        }
    }

    public override void OnRemove()
    {
    }
}
