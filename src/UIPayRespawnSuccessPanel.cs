/*
 * Plays a two-stage position and color tween on the child "ss2" for the respawn-success panel,
 * then hides the "PRs_Resuscitate" window. Awake reads the stage settings from the TweenPosition
 * and TweenColor on the children "stage1" and "stage2" and adds its own two tweens to the sprite.
 * OnShow starts stage one, whose finish calls OnChangeStage. Update then waits mStopTime seconds
 * before starting stage two, whose finish calls OnQuestCompletePanelClose.
 */
using UnityEngine;
using System;
using T3Sheets;
using Common;
using FenteDex;

public class UIPayRespawnSuccessPanel : GameUIPanelBase
{
    /// <summary>
    /// Pause in seconds between the two stages.
    /// </summary>
    private float mStopTime = 0.6f;

    private GameObject mSpriteObj;

    private TweenPosition mStageOnePos;
    private TweenPosition mStageTwoPos;

    private TweenColor mStageOneCol;
    private TweenColor mStageTwoCol;

    private TweenPosition mTP;
    private TweenColor mTC;

    private bool mChangeStage;
    private float mTotalTime;

    void Awake()
    {
        mSpriteObj = ObjectCommon.GetChild(this.gameObject, "ss2", false);
        mStageOnePos = ObjectCommon.GetChild(this.gameObject, "stage1", false).GetComponent<TweenPosition>();
        mStageTwoPos = ObjectCommon.GetChild(this.gameObject, "stage2", false).GetComponent<TweenPosition>();
        mStageOneCol = ObjectCommon.GetChild(this.gameObject, "stage1", false).GetComponent<TweenColor>();
        mStageTwoCol = ObjectCommon.GetChild(this.gameObject, "stage2", false).GetComponent<TweenColor>();
        mTP = mSpriteObj.AddComponent<TweenPosition>();
        mTC = mSpriteObj.AddComponent<TweenColor>();
        // The added tweens send their finish messages to the panel object, where the methods named
        // in callWhenFinished are defined.
        mTP.eventReceiver = this.gameObject;
        mTC.eventReceiver = this.gameObject;
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
    }

    public override void OnShow(System.Object showParam = null)
    {
        // Starts from the stage-one origin so each show replays the whole sequence.
        mSpriteObj.transform.localPosition = mStageOnePos.from;
        mTP.method = mStageOnePos.method;
        mTP.style = mStageOnePos.style;
        mTP.duration = mStageOnePos.duration;
        mTP.from = mStageOnePos.from;
        mTP.to = mStageOnePos.to;
        mTP.callWhenFinished = "OnChangeStage";
        TweenPosition.Begin(mSpriteObj, mTP.duration, mTP.to);


        // The color tween copies the stage-one color settings and runs alongside the position
        // tween.
        mTC.method = mStageOneCol.method;
        mTC.style = mStageOneCol.style;
        mTC.duration = mStageOneCol.duration;
        mTC.from = mStageOneCol.from;
        mTC.to = mStageOneCol.to;
        TweenColor.Begin(mSpriteObj, mTC.duration, mTC.to);
    }

    void Update()
    {
        if (mChangeStage)
        {
            // Counts seconds after stage one ends. With the 0.6 default, stage two begins on the
            // first frame the total exceeds 0.6, then the counter and flag reset so it starts only
            // once.
            mTotalTime += Time.deltaTime;
            if (mTotalTime > mStopTime)
            {
                mTotalTime = 0;
                mChangeStage = false;

                mTP.method = mStageTwoPos.method;
                mTP.style = mStageTwoPos.style;
                mTP.duration = mStageTwoPos.duration;
                mTP.from = mStageTwoPos.from;
                mTP.to = mStageTwoPos.to;
                // Swapping the callback makes the end of stage two hide the window instead of
                // starting another pause.
                mTP.callWhenFinished = "OnQuestCompletePanelClose";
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

    void OnChangeStage()
    {
        mChangeStage = true;
    }

    void OnQuestCompletePanelClose()
    {
        GameUIManager.instance.ShowWindow("PRs_Resuscitate", false);
    }
}
