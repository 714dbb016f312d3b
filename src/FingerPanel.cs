/*
 * Shows a guide arrow that alternates between an up and a down image, each placed on the matching
 * guide object from UISkillBar. Update copies those positions every frame and flips the visible
 * arrow once more than mCycle (2.7) seconds have passed since the last switch. SetState shows one
 * arrow, hides the other and restarts the timer, and OnShow calls it with the current state so a
 * reopened panel keeps its arrow for a full cycle.
 */
using UnityEngine;

/// <summary>
/// 箭头指示面板
/// </summary>
class FingerPanel : GameUIPanelBase
{
    private GameObject mWinObj;
    private GameObject mUpObj;
    private GameObject mDownObj;

    private const float mCycle = 2.7F;
    private float mLastUpdateTime = 0.0F;
    private bool upState = false;

    private Vector3 tempVector3;

    void Awake()
    {
        mWinObj = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        mUpObj = ObjectCommon.GetChild(mWinObj, "up");
        mDownObj = ObjectCommon.GetChild(mWinObj, "down");
    }

    public override void OnClose()
    {
        
    }

    public override void OnRemove()
    {
        
    }

    public override void OnShow(object showParam = null)
    {
        SetState(upState);
    }
	
	void Update()
    {
        if (UISkillBar.mUpGuideObj != null && mUpObj != null && mDownObj != null)
        {
            mUpObj.transform.position = UISkillBar.mUpGuideObj.transform.position;
            mDownObj.transform.position = UISkillBar.mDownGuideObj.transform.position;
        }

        if (Time.time - mLastUpdateTime > mCycle)
        {
            SetState(!upState);
        }
	}

    private void SetState(bool state)
    {
        if (mUpObj != null)
        {
            mUpObj.SetActive(state);
        }
        if (mDownObj != null)
        {
            mDownObj.SetActive(!state);
        }
        mLastUpdateTime = Time.time;
        upState = state;
    }
}
