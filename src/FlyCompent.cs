/*
 * Pops the object in from the screen centre: it plays any AudioSource on the object, skips three
 * frames, slides to the Init target over half a second, then adds ScaleCompent for a
 * grow-and-settle scale effect.
 */
using UnityEngine;

class FlyCompent : MonoBehaviour
{
    const float mTime = 0.5f;
    Vector3 mTargetPos;

    Vector3 mOriginalPos;

    float mBeginTime;
    
    /// <summary>
    /// Number of Update frames skipped before moving; the clock started in Awake still runs during
    /// them.
    /// </summary>
    int mDelayTimes = 3;
    void Awake()
    {
        mBeginTime = Time.time;

        mOriginalPos.Set(0.5f * Screen.width, 0.5f * Screen.height,0);
        gameObject.transform.position = UICamera.currentCamera.ScreenToWorldPoint(mOriginalPos);
        // The position is read back as a local position, the space the target is applied in.
        mOriginalPos = gameObject.transform.localPosition;

        AudioSource audio = gameObject.GetComponent<AudioSource>();
        if (audio != null)
        {
            audio.Play();
        }
    }

    public void Init(Vector3 targetPos)
    {
        mTargetPos = targetPos;
    }

    void Update()
    {
        if (mDelayTimes > 0)
        {
            mDelayTimes--;
            return;
        }

        if ((Time.time - mBeginTime) > mTime)
        {
            gameObject.transform.localPosition = mTargetPos;
            Destroy(this);
            gameObject.AddComponent<ScaleCompent>();
        }
        else
        {
            gameObject.transform.localPosition = (mTargetPos - mOriginalPos) * (Time.time - mBeginTime) / mTime + mOriginalPos;
        }
    }
}
