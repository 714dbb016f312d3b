/*
 * Plays a two-stage position tween for the target-complete window and closes it afterwards. Awake
 * turns the child "ss1" sprite into a SimpleIcon, gets or adds a TweenPosition on the panel, and
 * reads stage tween settings from the children "stage1" and "stage2". OnShow applies the stage-one
 * settings and sets the icon from UIGoalsDoneManager. When that tween finishes, OnChangeStage
 * starts a pause counted in Update, after which the stage-two settings are applied; their finish
 * calls OnQuestCompletePanelClose, which hides the window.
 */
using UnityEngine;
using System;
using T3Sheets;
using Common;
using FenteDex;

public class UIGoalsDonePanel : GameUIPanelBase
{
    /// <summary>
    /// Pause in seconds between the two stages; OnRemove resets it to 0.6.
    /// </summary>
    private float mStopTime = 0.6f;

    private GameObject mSpriteObj;

    private TweenPosition mStageOnePos;
    private TweenPosition mStageTwoPos;

    private TweenColor mStageOneCol;
    private TweenColor mStageTwoCol;

    private TweenPosition mTP;
    private TweenColor mTC;

    /// <summary>
    /// Set by the stage-one finish callback; Update then counts mTotalTime up to mStopTime.
    /// </summary>
    private bool mChangeStage;
    private float mTotalTime;

    private SimpleIcon mSimpleIcon;

    void Awake()
    {
        GameObject newgoalsDoneNode = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);

        UISprite icon = ObjectCommon.GetChildUISprite(newgoalsDoneNode, "ss1");

        if (icon != null)
        {
            // The sprite's atlas is cleared before a SimpleIcon is attached, and OnShow sets the
            // image through that icon.
            icon.atlas = null;
            mSimpleIcon = icon.gameObject.AddComponent<SimpleIcon>();
        }

        // Reuses a TweenPosition already on the panel, adding one only when none exists.
        mTP = this.gameObject.GetComponent<TweenPosition>();
        if (mTP == null)
        {
            mTP = this.gameObject.AddComponent<TweenPosition>();
        }

        if (mTP != null)
        {
            // Finish callbacks are invoked by method name on this object, so the names assigned to
            // callWhenFinished must exist on this panel.
            mTP.eventReceiver = this.gameObject;
        }

        if (mTC != null)
        {
            mTC.eventReceiver = this.gameObject;
        }

        GameObject stageOne = ObjectCommon.GetChild(newgoalsDoneNode, "stage1", false);
        if (stageOne != null)
        {
            mStageOnePos = stageOne.GetComponent <TweenPosition>();
            mStageOneCol = stageOne.GetComponent<TweenColor>();
        }

        GameObject stageTwo = ObjectCommon.GetChild(newgoalsDoneNode, "stage2", false);
        if (stageTwo != null)
        {
            mStageTwoPos = stageTwo.GetComponent<TweenPosition>();
            mStageTwoCol = stageTwo.GetComponent<TweenColor>();
        }
    }

    public override void OnRemove()
    {
        mSpriteObj = null;

        mStageOnePos = null;
        mStageTwoPos = null;

        mStageOneCol = null;
        mStageTwoCol = null;

        mTP = null;
        mTC = null;

        mChangeStage = false;
        mStopTime = 0.6f;
        mTotalTime = 0;

        mSimpleIcon = null;
    }

    public override void OnShow(System.Object showParam = null)
    {
        // The stage-one settings are copied into mTP whenever the stage1 child has a
        // TweenPosition, so mTP otherwise keeps its current settings.
        if (null != mStageOnePos)
        {
            // The panel jumps to the stage-one start position before the tween is re-enabled, so
            // each show replays from the same point.
            this.gameObject.transform.localPosition = mStageOnePos.from;
            mTP.method = mStageOnePos.method;
            mTP.style = mStageOnePos.style;
            mTP.duration = mStageOnePos.duration;
            mTP.from = mStageOnePos.from;
            mTP.to = mStageOnePos.to;
        }
        // After stage one this callback name leads to OnChangeStage; Update later swaps it to
        // OnQuestCompletePanelClose.
        mTP.callWhenFinished = "OnChangeStage";
        mTP.enabled = true;

        if (null != mSpriteObj && null != mStageOneCol)
        {
            TweenPosition.Begin(mSpriteObj, mTP.duration, mTP.to);
            mTC.method = mStageOneCol.method;
            mTC.style = mStageOneCol.style;
            mTC.duration = mStageOneCol.duration;
            mTC.from = mStageOneCol.from;
            mTC.to = mStageOneCol.to;
            TweenColor.Begin(mSpriteObj, mTC.duration, mTC.to);
        }

        if (mSimpleIcon != null)
        {
            // Clears the previous icon, then loads the atlas and icon names last stored by
            // UIGoalsDoneManager.
            mSimpleIcon.ClearIcon();
            mSimpleIcon.SetIcon(Singleton<UIGoalsDoneManager>.GetInstance().atlasName, Singleton<UIGoalsDoneManager>.GetInstance().IconName);
        }
    }

    public override void OnClose()
    {
    }

    void Update()
    {
        if (mChangeStage)
        {
            // Accumulates frame time during the pause. At 60 fps the 0.6 second pause ends after
            // about 37 frames; stage two then starts once and the flag clears.
            mTotalTime += Time.deltaTime;
            if (mTotalTime > mStopTime)
            {
                mTotalTime = 0;
                mChangeStage = false;
                
                if (null != mStageTwoPos)
                {
                    mTP.method = mStageTwoPos.method;
                    mTP.style = mStageTwoPos.style;
                    mTP.duration = mStageTwoPos.duration;
                    mTP.from = mStageTwoPos.from;
                    mTP.to = mStageTwoPos.to;
                    mTP.eventReceiver = this.gameObject;
                }
                // The stage-two finish hides the window; without stage-two settings, the tween
                // keeps its current values.
                mTP.callWhenFinished = "OnQuestCompletePanelClose";
                mTP.eventReceiver = this.gameObject;
                mTP.enabled = true;

                if (null != mSpriteObj && null != mStageTwoCol)
                {
                    TweenPosition.Begin(mSpriteObj, mTP.duration, mTP.to);
                    mTC.method = mStageTwoCol.method;
                    mTC.style = mStageTwoCol.style;
                    mTC.duration = mStageTwoCol.duration;
                    mTC.from = mStageTwoCol.from;
                    mTC.to = mStageTwoCol.to;
                    TweenColor.Begin(mSpriteObj, mTC.duration, mTC.to);
                }
            }
        }
    }
    
    void OnChangeStage()
    {
        mChangeStage = true;
    }

    /// <summary>
    /// Public because it is reached by name through the tween's finish callback.
    /// </summary>
    public void OnQuestCompletePanelClose()
    {
        GameUIManager.instance.ShowWindow("PTC_TargetComplete", false, null);
    }
}
