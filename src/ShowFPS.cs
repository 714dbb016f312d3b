using UnityEngine;

/// <summary>
/// Counts the frames and tells its listeners the frame rate once a second.
/// </summary>
public class ShowFPS : MonoBehaviour
{
    public delegate void FPSRefresh(string fps);

    public event FPSRefresh onFPSRefresh;

    private float mStart = -1;
    private int mFrames;

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        if (mStart < 0)
        {
            mStart = now;
        }
        mFrames++;
        float time = now - mStart;
        if (time < 1.0f)
        {
            return;
        }
        if (onFPSRefresh != null)
        {
            onFPSRefresh(Mathf.RoundToInt(mFrames / time).ToString());
        }
        mFrames = 0;
        mStart = now;
    }
}
