/*
 * Scrolls queued announcements one at a time across a soft-clipped strip. OnShow starts the first
 * notice, and Update then moves the label by elapsed real time until the slide ends. At that point
 * OnFinishCurrentNotice either replays the same text or clears it so StartNewNotice pops the next
 * entry. When the queue is empty the panel hides PGI_GMInformation, and the manager reopens it on
 * the next push.
 */
using UnityEngine;

/// <summary>
/// 公告滚动框
/// </summary>
public class AnnounceNoticePanelEx : GameUIPanelBase
{
    /// <summary>
    /// Set in Awake and cleared in OnRemove; the manager checks it to decide whether to open the
    /// window.
    /// </summary>
    private static AnnounceNoticePanelEx _Instance;

    public static AnnounceNoticePanelEx Instance
    {
        get
        {
            return _Instance;
        }
    }

    private ExUIRichLabel mLabel;
    private string mText = null;
    /// <summary>
    /// Counts completed passes of the current text; Update only animates while it is below
    /// TextDisPlayTotalTimes.
    /// </summary>
    private int mCurNoticeTime = 0;
    public int TextDisPlayTotalTimes = 1; // 文本显示次数

    private Vector3 mFromPostion;
    private Vector3 mToPosition;
    private float mCurNoticeStartTime;
    private Vector3 mMoveDistance;
	/// <summary>
	/// Recomputed for each notice from the travel distance and mSpeed, so any preset value is
	/// overwritten.
	/// </summary>
	public float mDuration = 20;
    public float mSpeed = 50;

    protected UIPanel mLabelPanel = null;
	
	private Vector3 tempVect = Vector3.zero;

    private void Awake()
    {
        _Instance = this;

        mLabel = ObjectCommon.GetChildRichLabel(gameObject,"Anchor/Window/rl1");
        if (mLabel != null)
        {
            mLabel.text = string.Empty;

            // The label gets its own UIPanel so its clip rectangle can be shifted independently of
            // the window's.
            mLabelPanel = mLabel.gameObject.GetComponent<UIPanel>();
            if (mLabelPanel == null)
            {
                mLabelPanel = mLabel.gameObject.AddComponent<UIPanel>();
            }
            if (mLabelPanel != null)
            {
                mLabelPanel.clipping = UIDrawCall.Clipping.SoftClip;
                mLabelPanel.clipRange = new Vector4(0, 0, 850, 0);

                gameObject.SetActive(false);    // 重置上下文用
                gameObject.SetActive(true);
            }
        }
        
        TweenPosition temPos = ObjectCommon.GetChildComponent<TweenPosition>(gameObject, "Anchor/Window/rl1");
		
		if (temPos !=null)
		{
			// Removes any tween on the label so it cannot fight the manual positioning done in
			// UpdateTextPosition.
			Destroy(temPos);
		}

        UIPanel tempPanel = gameObject.GetComponent<UIPanel>();
        if (tempPanel != null)
        {
            tempPanel.clipping = UIDrawCall.Clipping.SoftClip;
            Vector4 vect = new Vector4(0, 0, 850, 0);
            tempPanel.clipRange = vect;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (mCurNoticeTime < TextDisPlayTotalTimes)
        {
            UpdateTextPosition();
        }
    }

    private void OnFinishCurrentNotice()
    {
        mCurNoticeTime++;
        if (mCurNoticeTime < TextDisPlayTotalTimes)
        {
            StartNewNotice();
        }
        else
        {
            // After the last pass the text is cleared, so StartNewNotice pops a fresh entry
            // instead of repeating this one.
            mCurNoticeTime = 0;
            mText = string.Empty;
            StartNewNotice();
        }
    }

    void StartNewNotice()
    {
        if (mLabel == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(mText))
        {
            mText = FenteDex.Singleton<AnnounceNoticeManagerEx>.GetInstance().PopNextNotice();
            if (string.IsNullOrEmpty(mText))
            {
                mText = string.Empty;
                mCurNoticeTime = 0;
                GameUIManager.instance.ShowWindow("PGI_GMInformation", false,null, null);
                return;
            }
        }
        mLabel.text = mText;
        // Start and end sit half the label width plus 350 units to either side of centre. For
        // example, a width of 400 gives x from 550 to -550, a distance of 1100, and at mSpeed 50 a
        // 22-second slide.
        int xValue = mLabel.GetShowWidth() / 2 + 350;
		mFromPostion.x = ((int)xValue);
        mFromPostion.y = 0;
        mFromPostion.z = -1;
        mToPosition.x = -(int)xValue;
        mToPosition.y = 0;
        mToPosition.z = -1;
        mMoveDistance = mToPosition - mFromPostion;
        mDuration = Mathf.Abs(mMoveDistance.x / mSpeed);

        // Real time is unaffected by the time scale, so the scroll keeps its pace even when game
        // time is slowed or paused.
        mCurNoticeStartTime = Time.realtimeSinceStartup;
    }

    public override void OnClose()
    {
    }

    public override void OnShow(object showParam = null)
    {
        StartNewNotice();
    }

    public override void OnRemove()
    {
		_Instance = null;
        mLabel = null;
    }

    void UpdateTextPosition()
    {
        if (mLabel == null)
        {
            return;
        }
        float passTime = Time.realtimeSinceStartup - mCurNoticeStartTime;
        if (passTime >= mDuration)
        {
            OnFinishCurrentNotice();
            return;
        }
        // Interpolates linearly from start to end by the elapsed fraction, then truncates x to
        // whole units.
        tempVect = mMoveDistance * (passTime / mDuration) + mFromPostion;
        tempVect.x = (int)tempVect.x;
        mLabel.transform.localPosition = tempVect;

        if (mLabelPanel != null)
        {
            if (mLabelPanel.clipping != UIDrawCall.Clipping.SoftClip)
            {
                mLabelPanel.clipping = UIDrawCall.Clipping.SoftClip;
            }
            Vector4 lblClipRange = mLabelPanel.clipRange;
            // The clip offset moves opposite to the label, so the visible area stays fixed on
            // screen while the text slides through it.
            lblClipRange.x = -tempVect.x;
            mLabelPanel.clipRange = lblClipRange;
        }
    }
}
