/*
 * Plays a pop effect on the object's scale: it grows linearly from zero to 1.2 times its original
 * scale over 0.25 s, shrinks back to the original over the next 0.1 s, then restores it exactly
 * and removes itself.
 */
using UnityEngine;

class ScaleCompent : MonoBehaviour
{
    const float mBigTime = 0.25f;  //放大时间
    const float mSmallTime = 0.1f;  //缩放时间
    const float mMaxScale = 1.2f;  //放大的最大比例

    float mBeginTime;

    Vector3 mOriginalSize;

    Vector3 mTempVector3;

    void Awake()
    {
        mBeginTime = Time.time;
        mOriginalSize = gameObject.transform.localScale;
    }

    void Update()
    {
        if (Time.time - mBeginTime < mBigTime)
        {
            gameObject.transform.localScale = (Time.time - mBeginTime) / mBigTime * mMaxScale * mOriginalSize;
        }
        else if (Time.time - mBeginTime < (mBigTime + mSmallTime))
        {
            // At 0.30 s elapsed: (0.35 − 0.30) / 0.1 × 0.2 = 0.1, so the scale is 1.1 times the
            // original.
            gameObject.transform.localScale = ((mBeginTime + mBigTime + mSmallTime - Time.time) / mSmallTime * (mMaxScale - 1) * mOriginalSize + mOriginalSize);
        }
        else
        {
            gameObject.transform.localScale = mOriginalSize;
            Destroy(this);
        }
    }
}
