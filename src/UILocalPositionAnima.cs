/*
 * Moves an object's local position once from a start point to an end point. SetAnima stores the
 * time and the two points, and BeginAnima snaps the object to the start and turns on Update.
 * Update then lerps the position each frame and raises OnAnimaEnd once when it arrives.
 */
using UnityEngine;

/// <summary>
/// Moves its object's local position from one point to another in a set time, then tells
/// OnAnimaEnd.
/// </summary>
public class UILocalPositionAnima : MonoBehaviour
{
    public delegate void AnimaEnd(UILocalPositionAnima anima);

    public AnimaEnd OnAnimaEnd;

    private float mTime;
    private float mTick;
    private Vector3 mFrom;
    private Vector3 mTo;
    private bool mPlaying;

    /// <summary>
    /// Stops playback and resets the clock without moving the object or touching the stored points.
    /// </summary>
    public void Init()
    {
        mPlaying = false;
        mTick = 0;
    }

    public void SetAnima(float time, Vector3 from, Vector3 to)
    {
        mTime = time;
        mFrom = from;
        mTo = to;
    }

    public void BeginAnima()
    {
        mTick = 0;
        mPlaying = true;
        transform.localPosition = mFrom;
    }

    public bool GetIsDuringAnima()
    {
        return mPlaying;
    }

    void Update()
    {
        if (!mPlaying)
        {
            return;
        }
        mTick += Time.deltaTime;
        // A time of zero or less jumps to the end on the first frame. For example, a time of 2
        // with 0.5 s elapsed gives t = 0.25.
        float t = mTime <= 0 ? 1 : Mathf.Clamp01(mTick / mTime);
        transform.localPosition = Vector3.Lerp(mFrom, mTo, t);
        if (t >= 1)
        {
            // Playing is cleared before the callback runs, so the handler can call BeginAnima
            // again and start a new run.
            mPlaying = false;
            if (OnAnimaEnd != null)
            {
                OnAnimaEnd(this);
            }
        }
    }
}
