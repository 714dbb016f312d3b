/*
 * Moves the main camera by mDistance over toTime, holds it there for stayTime, then moves it back
 * over backTime, driven from Update on a component attached to Camera.main. Play sets the end
 * times of the three phases and enables the component. Calling Play again while it runs extends or
 * reverses the current cycle instead of restarting it. Stop snaps the camera to the position
 * passed to Play and disables the component.
 */
using UnityEngine;

public class LoginCameraMove : MonoBehaviour {
    
    public float toTime = 0.5f;
    public float stayTime = 4f;
    public float backTime = 0.5f;
    public Vector3 mDistance = new Vector3(1.0f, 0.6f, 0.0f);

    float mStartTime = 0;
    float mEndToTime = 0;
    float mEndStayTime = 0;
    float mEndTime = 0;
    Vector3 mStartPos = Vector3.zero;

    static LoginCameraMove instance = null;

    /// <summary>
    /// Finds the component on Camera.main or adds one, and returns null when there is no main
    /// camera; OnDestroy clears the cached reference so the next access searches again.
    /// </summary>
    public static LoginCameraMove Instance
    {
        get
        {
            if (instance == null)
            {
                if (Camera.main != null)
                {
                    instance = (Camera.main.gameObject.GetComponent(typeof(LoginCameraMove))
                    ) as LoginCameraMove;
                    if (instance != null)
                    {
                        return instance;
                    }

                    instance = (Camera.main.gameObject.AddComponent(typeof(LoginCameraMove))
                    ) as LoginCameraMove;
                }
            }

            return instance;
        }
    }

    void Awake()
    {
        this.enabled = false;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public bool IsPlaying()
    {
        if (this.enabled) return true;

        return false;
    }

    public void Play(Vector3 startPos)
    {
        if (IsPlaying())
        {
            // During the return phase the cycle is rebased so the camera turns around from where
            // it is. With toTime and backTime both 0.5 and 0.2 s left, mStartTime becomes now
            // minus 0.2, which matches the camera's point on the outward move.
            if (Time.time <= mEndTime && Time.time > mEndStayTime)
            {
                mStartTime = Time.time - (mEndTime - Time.time);
                mEndToTime = mStartTime + toTime;
                mEndStayTime = mEndToTime + stayTime;
                mEndTime = mEndStayTime + backTime;
                return;
            }
            else if (Time.time <= mEndStayTime && Time.time > mEndToTime)
            {
                // During the hold phase the hold restarts from now, which pushes the return later.
                mEndStayTime = Time.time + stayTime;
                mEndTime = mEndStayTime + backTime;
                return;
            }
            else if (Time.time <= mEndToTime && Time.time > mStartTime)
            {
                // During the outward move the call is ignored.
                return;
            }
        }

        // A fresh start records the position that Stop will restore.
        mStartPos = startPos;
        mStartTime = Time.time; 
        mEndToTime = mStartTime + toTime;
        mEndStayTime = mEndToTime + stayTime;
        mEndTime = mEndStayTime + backTime;
        this.enabled = true;
    }

    public void Stop()
    {
        if (!IsPlaying()) return;
        Camera.main.gameObject.transform.position = mStartPos;
        this.enabled = false;
    }

    void Update()
    {
        if (!IsPlaying()) return;
        if (Time.time < mStartTime) return;

        if (Time.time >= mStartTime && Time.time < mEndToTime)
        {
            float rem = mEndToTime - mStartTime;
            // Each frame moves the camera by its share of toTime, so over the phase the steps add
            // up to about mDistance; Stop later snaps the camera to the exact start.
            Vector3 move = mDistance*(Time.deltaTime/rem);
            Camera.main.gameObject.transform.position += move;
        }
        else if (Time.time >= mEndToTime && Time.time < mEndStayTime)
        {

        }
        else if (Time.time >= mEndStayTime && Time.time < mEndTime)
        {
            // Mirrors the outward step over backTime, moving the camera back toward its start.
            float rem = mEndTime - mEndStayTime;
            Vector3 move = mDistance;
            if(backTime > 0) {
                move = mDistance*(Time.deltaTime/rem);
            }
            Camera.main.gameObject.transform.position -= move;
        }
        else
        {
            // Past mEndTime the camera is snapped to the stored start position and the component
            // is disabled.
            Stop();
        }
    }

}
