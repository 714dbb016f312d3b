/*
 * Keeps a widget fully visible, then fades it in a straight line so its alpha reaches 0 exactly at
 * the end of the set time. Init must run before BeginAnima so the widget can be found.
 */
using UnityEngine;

/// <summary>
/// Shows its widget fully for a while, then fades it out over the last alphaTime seconds.
/// </summary>
public class UIWidgetAlphaAnima : MonoBehaviour
{
    private UIWidget mWidget;
    private float mTime;
    private float mAlphaTime;
    private float mTick;
    private bool mPlaying;

    public void Init()
    {
        mWidget = GetComponent<UIWidget>();
        mPlaying = false;
    }

    public void SetAnima(float time, float alphaTime)
    {
        mTime = time;
        mAlphaTime = alphaTime;
    }

    public void BeginAnima()
    {
        mTick = 0;
        mPlaying = true;
        if (mWidget != null)
        {
            mWidget.alpha = 1;
        }
    }

    void Update()
    {
        if (!mPlaying || mWidget == null)
        {
            return;
        }
        mTick += Time.deltaTime;
        // For example, with time 3 and alphaTime 1, the widget stays full until 2 s, has alpha 0.5
        // at 2.5 s, and is 0 from 3 s on. An alphaTime of 0 never reaches the division, because
        // fadeStart then equals mTime.
        float fadeStart = mTime - mAlphaTime;
        if (mTick >= mTime)
        {
            mWidget.alpha = 0;
            mPlaying = false;
        }
        else if (mTick > fadeStart)
        {
            mWidget.alpha = 1 - (mTick - fadeStart) / mAlphaTime;
        }
    }
}
