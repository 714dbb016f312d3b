/*
 * Moves its own transform each frame at the constant velocity set by UIFlyingPanel.ReadyFly until
 * it passes the target on x or y. It then calls OnFlyingStop and destroys the window. The stop
 * check runs before the move, so the position of the final frame is never applied.
 */
using UnityEngine;
using Common;

/// <summary>
/// 飞行窗口
/// </summary>
public class UIFlyingWin : MonoBehaviour
{
    //---------------------------------------------------------------------
    public delegate void StopFlying();
    /// <summary>
    /// Invoked once, just before the window is destroyed.
    /// </summary>
    public StopFlying OnFlyingStop;

    //---------------------------------------------------------------------
    public GameObject mWindow;
    public Transform mTrans;

    public Vector3 mOffset;
    public Vector3 mToPos;
    public Vector3 mCurPos;
    public Vector3 mPosPerSec;
    public bool mCanFly;
    
    //---------------------------------------------------------------------
    private void Awake()
    {
    }

    //---------------------------------------------------------------------
    private void Update()
    {
        if (mCanFly)
        {
            Vector3 vec = mTrans.position;
            vec += Time.deltaTime * mPosPerSec;
            
            // Arrival is detected by overshoot on any axis with a nonzero offset: for offset x 100
            // and target x 50, it stops on the first frame whose new x exceeds 50.
            if ( (mOffset.x < 0 && vec.x < mToPos.x) || (mOffset.x > 0 && vec.x > mToPos.x) || (mOffset.y < 0 && vec.y < mToPos.y) || (mOffset.y > 0 && vec.y > mToPos.y) )
            {
                mCanFly = false;
                
                if (null != OnFlyingStop)
                    OnFlyingStop();

                DestroyImmediate(mWindow);
                return;
            }
            
            mTrans.position = vec;
            vec = mTrans.localPosition;
            // Setting the world position also changes local z, so -200 is written back each frame.
            vec.z = -200;
            mTrans.localPosition = vec;
        }
    }
}
