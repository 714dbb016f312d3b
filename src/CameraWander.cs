/*
 * Orbits the camera around its follow target for a fixed time by publishing an offset that
 * SmoothCameraAdvanced pulls through a registered callback. Play captures the camera and target,
 * registers DelegateFetchCamOffset and records the starting offset from the target to the camera.
 * Update then rotates that offset about the vertical axis, raises it and stores only the change in
 * mCamOffset. Stop clears the offset, unregisters the callback and disables the component;
 * OnDestroy unregisters as well.
 */
using UnityEngine;

public class CameraWander : SPEBaseEngine
{
    public float mDuration = 1f;

    /// <summary>
    /// Set true only at the end of a successful Play; Update does nothing while it is false.
    /// </summary>
    private bool mSwitcher;

    public float mSpeed;

    public float mVerSpeed;

    public Vector3 mStartPosition;

    public float mDelay = 0;
    Vector3 mTempVect3;
    float mStartTime;
    Transform mTarget;
    Transform mCamera;
    Vector3 mCamOffset;
    /// <summary>
    /// Camera position minus target position at Play, shifted by mStartPosition; the rotation
    /// starts from this radius and height.
    /// </summary>
    Vector3 mDelateVector;

    void GetTarget()
    {
        mTarget = SmoothCameraAdvanced.Target;
    }

    void GetCamera()
    {
        mCamera = SmoothCameraAdvanced.Instance.gameObject.transform;
    }

    void Awake()
    {
        mCamOffset.Set(0, 0, 0);
        mSwitcher = false;
    }

    void OnDestroy()
    {
        if (SmoothCameraAdvanced.Instance != null)
        {
            SmoothCameraAdvanced.Instance.UnRegisterCameraEffector(this.DelegateFetchCamOffset);
        }
    }

    void Update()
    {
        if (!mSwitcher) return;

        if (mStartTime > Time.time)
        {
            return;
        }

        if (mCamera == null || mTarget == null)
        {
            Stop();
            return;
        }

        if ( mStartTime + mDuration <= Time.time)
        {
            Stop();
            return;
        }

        float passedTime = Time.time - mStartTime;
        // mSpeed is in degrees per second: with mSpeed 90, after 2 seconds the angle is 180
        // degrees, which is pi radians.
        float rad = passedTime * mSpeed / 180f * Mathf.PI;

        mTempVect3.Set(0, mVerSpeed * passedTime + mDelateVector.y,0);
        float fSinValue = Mathf.Sin(rad);
        float fCosValue = Mathf.Cos(rad);
        // Rotates the horizontal part of the offset about Y; at rad = pi/2 an offset of (1,0,0)
        // becomes (0,0,-1).
        mTempVect3.x = mDelateVector.x * fCosValue + mDelateVector.z * fSinValue;
        mTempVect3.z = mDelateVector.x * -fSinValue + mDelateVector.z * fCosValue;

        // Only the change from the starting offset is published, so at the first moment the camera
        // receives a zero offset.
        mCamOffset = mTempVect3 - mDelateVector;
    }

    public override void Reset()
    {
        mSwitcher = false;
        mSpeed = 0;
        mVerSpeed = 0;
        mStartPosition.Set(0, 0, 0);
        mStartTime = 0;
        mDelay = 0;
    }

    public override void Play()
    {
        if (IsPlaying()) return;

        GetCamera();
        GetTarget();
        if (mCamera == null || mTarget == null)
        {
            Stop();
            return;
        }

        if (SmoothCameraAdvanced.Instance == null)
        {
            Stop();
            return;
        }

        bool registerEffect = SmoothCameraAdvanced.Instance.RegisterCamearEffector(this.DelegateFetchCamOffset);
        if (!registerEffect)
        {
            Stop();
            return;
        }

        // mDelay postpones the motion; Update returns while Time.time is still before this start.
        mStartTime = Time.time + mDelay;

        mDelateVector = mCamera.transform.position - mTarget.transform.position;
        mDelateVector += mStartPosition;
        
        mSwitcher = true;
        base.Play();
    }

    public override void Stop()
    {
        // Clearing the offset here means a fetch made before unregistering yields no displacement.
        this.enabled = false;
        mSwitcher = false;
        mCamOffset.Set(0, 0, 0);

        if (SmoothCameraAdvanced.Instance != null)
        {
            SmoothCameraAdvanced.Instance.UnRegisterCameraEffector(this.DelegateFetchCamOffset);
        }

        base.Stop();
    }

    public void DelegateFetchCamOffset(out Vector3 offset)
    {
        offset = mCamOffset;
    }
}
