/*
 * Slows or speeds up game time for a window. StartTime and EndTime are offsets in seconds from
 * Play, and Time.timeScale is set so that the window plays out over PlayTime. Calling Play while
 * it is already running stops it instead. Stop, or destruction while playing, restores a time
 * scale of 1.
 */
using UnityEngine;

public class TimeScaler : SPEBaseEngine
{
    private float mStartTime;
    public float StartTime
    {
        set {mStartTime = value; }
    }

    private float mEndTime;
    public float EndTime
    {
        set {mEndTime = value; }
    }

    private float mPlayTime;

    public float PlayTime
    {
        set { mPlayTime = value; }
    }

    
    private bool mSwitcher;
    
    private float mTimeScale;
    
    void Update()
    {
        if (!mSwitcher)
        {
            return;
        }

        if (Time.time > mStartTime && Time.time < mEndTime && Time.timeScale != mTimeScale)
        {
            Time.timeScale = mTimeScale;
        }

        // Once the window ends, Stop sets Time.timeScale back to 1.
        if (Time.time >= mEndTime)
        {
            Stop();
        }
    }

    void OnDestroy()
    {
        if (IsPlaying())
            Time.timeScale = 1;
    }

    /// <summary>
    /// turn the engine on
    /// </summary>
    public override void Play()
    {
        if (IsPlaying())
        {
            Stop();
            return;
        }

        base.enabled = true;

        // Without a positive PlayTime the component stays enabled but inactive, because mSwitcher
        // is never set.
        if (mPlayTime <= 0)
            return;

        // The offsets become absolute times: StartTime 1, EndTime 3 and PlayTime 4 at time 10 give
        // a window from 11 to 13 and a timeScale of 2/4 = 0.5.
        mStartTime += Time.time;
        mEndTime += Time.time;
        float dur = mEndTime - mStartTime;
        if (dur > 0)
        {
            mTimeScale = dur / mPlayTime;
            mSwitcher = true;
        }
    }

    /// <summary>
    /// turn the engine off
    /// </summary>
    public override void Stop()
    {
        Reset();
        base.enabled = false;
    }

    /// <summary>
    /// reset data when has been stopped
    /// </summary>
    public override void Reset()
    {
        mSwitcher = false;
        Time.timeScale = 1;
        mTimeScale = 0;
        mEndTime = 0;
        mStartTime = 0;
        mPlayTime = 0;
    }
}
