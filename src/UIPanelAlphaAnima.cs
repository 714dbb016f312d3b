/*
 * Fades an object's UIPanel in or out at a steady rate. Init supplies the callbacks and the
 * duration, and BeginAnima chooses the direction. Update reads the panel's current alpha instead
 * of keeping its own, so a fade-out starts from wherever the alpha already is, while a fade-in is
 * first reset to 0.
 */
using Common;
using UnityEngine;

/// <summary>
/// Fades the UIPanel of its object in (made active first) or out (made inactive at the end) over
/// a duration, then calls the show or hide callback.
/// </summary>
public class UIPanelAlphaAnima : MonoBehaviour
{
    private CommonDelegateDefines.CommonVVDelegate mOnShowFinished;
    private CommonDelegateDefines.CommonVVDelegate mOnHideFinished;
    private float mDuration;
    private bool mPlaying;
    private bool mShow;

    public void Init(CommonDelegateDefines.CommonVVDelegate onShowFinished, CommonDelegateDefines.CommonVVDelegate onHideFinished, float duration)
    {
        mOnShowFinished = onShowFinished;
        mOnHideFinished = onHideFinished;
        mDuration = duration;
    }

    public void BeginAnima(bool show)
    {
        mShow = show;
        mPlaying = true;
        if (show)
        {
            gameObject.SetActive(true);
            SetPanelAlpha(0f);
        }
    }

    public void SetPanelAlpha(float alpha)
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel == null)
        {
            // A missing UIPanel is added here, so this component works on an object that has none.
            panel = gameObject.AddComponent<UIPanel>();
        }
        panel.alpha = Mathf.Clamp01(alpha);
    }

    void Update()
    {
        if (!mPlaying)
        {
            return;
        }
        UIPanel panel = GetComponent<UIPanel>();
        // With no panel, the fade starts from the end opposite its target, and SetPanelAlpha then
        // adds a panel.
        float alpha = panel == null ? (mShow ? 0f : 1f) : panel.alpha;
        // Each frame moves alpha by deltaTime divided by duration. For example, a 0.5 s duration
        // with 0.02 s frames steps 0.04 per frame, and a duration of zero or less finishes in a
        // single frame.
        float step = mDuration > 0f ? Time.deltaTime / mDuration : 1f;
        alpha += mShow ? step : -step;
        SetPanelAlpha(alpha);
        // The fade ends when alpha reaches 0 or 1. Any overshoot past those limits is clamped when
        // the value is stored, so it is not kept.
        if (alpha < 1f && alpha > 0f)
        {
            return;
        }
        mPlaying = false;
        if (mShow)
        {
            if (mOnShowFinished != null)
            {
                mOnShowFinished();
            }
        }
        else
        {
            if (mOnHideFinished != null)
            {
                mOnHideFinished();
            }
            // The object is turned off only after the hide callback runs, so the callback still
            // sees it active.
            gameObject.SetActive(false);
        }
    }
}
