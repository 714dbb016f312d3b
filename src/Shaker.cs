/*
 * Schedules a camera shake. After Delay seconds it copies the configured amplitude, acceleration,
 * cycle and cycle count into SmoothCameraAdvanced and starts its effect. It then stays enabled
 * until the delay plus Cycle times CycleCount has elapsed. The setters must be used before Play,
 * since Play computes the lifetime from them and Stop resets them.
 */
using UnityEngine;

public class Shaker : SPEBaseEngine
{
    private float mAmplitude;
    public float Amplitude
    {
        set { mAmplitude = value; }
    }

    private float mCycle;
    public float Cycle
    {
        set { mCycle = value; }
    }

    private float mCycleCount;
    public float CycleCount
    {
        set { mCycleCount = value; }
    }

    private float mAmpAcceleration;
    public float AmpAcceleration
    {
        set { mAmpAcceleration = value; }
    }

    private float mDelay;
    public float Delay
    {
        set { mDelay = value; }
    }

    bool mSwitcher;

    float mLastTime;

    void Update()
    {
        if (!mSwitcher)
        {
            return;
        }

        // mDelay is set to -1 after firing, so the shake starts only once per Play; a Delay of 0
        // fires on the first frame.
        if (mDelay >= 0)
        {
            mDelay -= Time.deltaTime;
            if (mDelay <= 0)
            {
                mDelay = -1;
                ShakeCamera();
            }
        }

        mLastTime -= Time.deltaTime;
        if (mLastTime <= 0)
        {
            Stop();
        }
    }

    void ShakeCamera()
    {
        SmoothCameraAdvanced cam = SmoothCameraAdvanced.Instance;
        if (cam == null)
        {
            Stop();
            return;
        }

        cam.Amplitude = mAmplitude;
        cam.AmpAcceleration = mAmpAcceleration;
        cam.Cycle = mCycle;
        cam.CycleCount = mCycleCount;
        // The delay has already been waited out here, so the camera effect starts at once.
        cam.Delay = 0;
        cam.PlayEffect();
    }

    public void SetValues(float dur, float amp, bool onlyHor, bool onlyVer)
    {
    }

    public override void Reset()
    {
        mAmpAcceleration = 0;
        mCycle = 0;
        mCycleCount = 0;
        mAmpAcceleration = 0;
        mDelay = 0;
        mLastTime = 0;
    }

    public override void Play()
    {
        mSwitcher = true;
        base.enabled = true;
        // Delay 0.5, Cycle 0.1 and CycleCount 5 keep the component alive for 1.0 second.
        mLastTime = mDelay + mCycle * mCycleCount;
    }

    public override void Stop()
    {
        mSwitcher = false;
        Reset();
        base.enabled = false;
    }
}
