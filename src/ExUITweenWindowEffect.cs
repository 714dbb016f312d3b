/*
 * Runs a window's opening and closing animation from two serialized lists of effect entries. Each
 * entry picks a position, scale, rotation or alpha change with its own duration and from/to
 * values. OnShow and OnClose first stop the running tweens on the target. They then start NGUI
 * tweens for the transform effects and arm a manual alpha fade that Update advances each frame.
 * Transform effects are measured against the pose that InitTransform captures, so InitTransform
 * must run first; Awake calls it. Alpha goes to a UIWidget on the target when there is one,
 * otherwise to a UIPanel on this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[AddComponentMenu("NGUIEx/Tween/WindowEffect")]
[ExecuteInEditMode]
public class ExUITweenWindowEffect : MonoBehaviour {

    /// <summary>
    /// One step of a show or close sequence. Only Effect_Alpha reads alphaFrom and alphaTo; the
    /// other types read from and to.
    /// </summary>
    [Serializable]
    public class TweenWindow
    {
        public enum EffectType{
        Effect_Position,
        Effect_Scale,
        Effect_Rotation,
        Effect_Alpha,
        /// <summary>
        /// Its value, four, is also the most entries AddShowEffect and AddCloseEffect allow in each
        /// list.
        /// </summary>
        Effect_Cout,
        }
        public EffectType effectType;
        public float alphaFrom;
        public float duration = 0.4f;
        public Vector3 from = Vector3.one;
        public Vector3 to = Vector3.one;
        public float alphaTo =1f;
    }

    [HideInInspector][SerializeField]
    public Transform tweenTarget = null;
    private Vector3 mStartScale;
    private Vector3 mStartPosition;
    private Quaternion mStartRotation;
    private UIPanel mUIPanel=null;
    private UIWidget mAlphaWidget = null;
    /// <summary>
    /// OnShow or OnClose sets these flags when an alpha entry exists. DisableTweens clears them,
    /// and so does the fade passing its duration. Both flags share mUIPanelAlphaTime as elapsed
    /// seconds.
    /// </summary>
    private bool mUIPanelShowAlphaBegin=false;
    private bool mUIPanelCloseAlphaBegin = false;
    private float mUIPanelAlphaTime = 0f;

#region Delegate
    public delegate void VOIDDELEGATE();
    public VOIDDELEGATE OnShowComplete;
    public VOIDDELEGATE OnCloseComplete;
#endregion

    /// <summary>
    /// Each show or close resets its count to zero. OnCloseFinished increments the close count and
    /// compares it with the close list length.
    /// </summary>
    public int mOnShowCompleteCount = 0;
    public int mOnCloseCompleteCount = 0;

    [SerializeField]
    [HideInInspector]
    public List<TweenWindow> mShowEffectList = new List<TweenWindow>();

    [HideInInspector]
    [SerializeField]
    public List<TweenWindow> mCloseEffectList = new List<TweenWindow>();

    void Awake()
    {
        InitTransform();
    }

    void Update()
    {
        // The fade always reads the duration and alphaTo of the first list entry, whichever entry
        // is the alpha one. Alpha rises linearly as elapsed/duration, so alphaFrom shows only
        // until the first Update. With duration 0.4 and 0.1 s elapsed, alpha is 0.25. Once elapsed
        // exceeds the duration, alpha is set to alphaTo.
        if (mUIPanelShowAlphaBegin && mShowEffectList.Count > 0 && mShowEffectList[0] != null)
        {
            mUIPanelAlphaTime += Time.deltaTime;
            // A zero or negative duration is replaced by one second in the stored entry itself,
            // which keeps the division finite.
            if (mShowEffectList[0].duration <= 0f)
            {
                mShowEffectList[0].duration = 1.0f;
            }
            if (mAlphaWidget != null)
            {
                mAlphaWidget.alpha = mUIPanelAlphaTime / mShowEffectList[0].duration;
            }
            else if (mUIPanel != null)
            {
                mUIPanel.alpha = mUIPanelAlphaTime / mShowEffectList[0].duration;
            }
            if (mUIPanelAlphaTime > mShowEffectList[0].duration)
            {
                mUIPanelShowAlphaBegin = false;
                if (mAlphaWidget != null)
                {
                    mAlphaWidget.alpha = mShowEffectList[0].alphaTo;
                }
                else if (mUIPanel!=null)
                {
                    mUIPanel.alpha = mShowEffectList[0].alphaTo;
                }
            }
        }

        // The close fade mirrors the show fade as 1 − elapsed/duration, so halfway through a 0.4 s
        // close alpha is 0.5. When elapsed passes the duration, the fade sets alphaTo and raises
        // OnCloseComplete.
        if (mUIPanelCloseAlphaBegin && mCloseEffectList.Count > 0 && mCloseEffectList[0] != null)
        {
            mUIPanelAlphaTime += Time.deltaTime;
            if (mCloseEffectList[0].duration <= 0f)
            {
                mCloseEffectList[0].duration = 1.0f;
            }
            if (mAlphaWidget != null)
            {
                mAlphaWidget.alpha = 1f - (mUIPanelAlphaTime / mCloseEffectList[0].duration);
            }
            else if (mUIPanel != null)
            {
                mUIPanel.alpha = 1f - (mUIPanelAlphaTime / mCloseEffectList[0].duration);
            }
            if (mUIPanelAlphaTime > mCloseEffectList[0].duration)
            {
                mUIPanelCloseAlphaBegin = false;
                if (mAlphaWidget != null)
                {
                    mAlphaWidget.alpha = mCloseEffectList[0].alphaTo;
                }
                else if (mUIPanel != null)
                {
                    mUIPanel.alpha = mCloseEffectList[0].alphaTo;
                }
                if (OnCloseComplete != null)
                {
                    OnCloseComplete();
                }
            }
        }
    }

    /// <summary>
    /// The start pose is recorded only in play mode and only when there is a target. The component
    /// also runs in edit mode, so there this method only looks up the panel and widget.
    /// </summary>
    public void InitTransform()
    {
        if (Application.isPlaying && tweenTarget != null)
        {
            mStartScale = tweenTarget.localScale;
            mStartPosition = tweenTarget.localPosition;
            mStartRotation = tweenTarget.localRotation;
        }
        // The panel is looked up on this object, not on tweenTarget.
        mUIPanel = this.gameObject.GetComponent<UIPanel>();

        if(tweenTarget!=null)
        {
            mAlphaWidget = tweenTarget.GetComponent<UIWidget>();
        }
    }

    public void OnShow()
    {
        mOnShowCompleteCount = 0;
        // Stops earlier tweens and any running fade so the new sequence does not compete with the
        // old one.
        DisableTweens();

        for (int i = 0; i < mShowEffectList.Count; i++)
        {
            TweenWindow tweenWindow = mShowEffectList[i];
            if (tweenWindow == null)
            {
                continue;
            }
            // Entries other than alpha need tweenTarget and are skipped without it. Alpha still
            // works through the panel.
            if (tweenWindow.effectType != TweenWindow.EffectType.Effect_Alpha && tweenTarget == null)
            {
                continue;
            }
            switch (tweenWindow.effectType)
            {
                case TweenWindow.EffectType.Effect_Position:
                    // Each transform effect snaps the target to the from pose and then tweens to
                    // the to pose. Position uses Linear; rotation and scale use EaseInOut.
                    tweenTarget.localPosition = mStartPosition + tweenWindow.from;
                    TweenPosition tweenPosition = TweenPosition.Begin(tweenTarget.gameObject, tweenWindow.duration, mStartPosition + tweenWindow.to);
                    tweenPosition.method = UITweener.Method.Linear;
                    break;
                case TweenWindow.EffectType.Effect_Rotation:
                    tweenTarget.localRotation = mStartRotation * Quaternion.Euler(tweenWindow.from);
                    TweenRotation tweenRotation = TweenRotation.Begin(tweenTarget.gameObject, tweenWindow.duration, mStartRotation * Quaternion.Euler(tweenWindow.to));
                    tweenRotation.method = UITweener.Method.EaseInOut;
                    break;
                case TweenWindow.EffectType.Effect_Scale:
                    tweenTarget.localScale = Vector3.Scale(mStartScale, tweenWindow.from);
                    TweenScale tweenScale = TweenScale.Begin(tweenTarget.gameObject, tweenWindow.duration, Vector3.Scale(mStartScale, tweenWindow.to));
                    tweenScale.method = UITweener.Method.EaseInOut;
                    break;
                case TweenWindow.EffectType.Effect_Alpha:
                    if (mAlphaWidget != null)
                    {
                        mAlphaWidget.alpha = tweenWindow.alphaFrom;
                    }
                    else if (mUIPanel != null)
                    {
                        mUIPanel.alpha = tweenWindow.alphaFrom;
                    }
                    mUIPanelAlphaTime = 0.0f;
                    mUIPanelShowAlphaBegin = true;
                    break;
            }
        }
    }

    public void OnClose()
    {
        mOnCloseCompleteCount = 0;
        DisableTweens();
        // An empty close list completes at once, so anything waiting on OnCloseComplete is still
        // notified.
        if (mCloseEffectList.Count <= 0)
        {
            if (OnCloseComplete != null)
            {
                OnCloseComplete();
            }
            return;
        }
        for (int i = 0; i < mCloseEffectList.Count; i++)
        {
            TweenWindow tweenWindow = mCloseEffectList[i];
            if (tweenWindow == null)
            {
                continue;
            }
            // Here, unlike OnShow, a missing target ends the whole close at once with
            // OnCloseComplete, and later entries are not started.
            if (tweenWindow.effectType != TweenWindow.EffectType.Effect_Alpha && tweenTarget == null)
            {
                if (OnCloseComplete != null)
                {
                    OnCloseComplete();
                }
                return;
            }
            switch (tweenWindow.effectType)
            {
                case TweenWindow.EffectType.Effect_Position:
                    tweenTarget.localPosition = mStartPosition + tweenWindow.from;
                    TweenPosition tweenPosition = TweenPosition.Begin(tweenTarget.gameObject, tweenWindow.duration, mStartPosition + tweenWindow.to);
                    tweenPosition.method = UITweener.Method.Linear;
                    break;
                case TweenWindow.EffectType.Effect_Rotation:
                    tweenTarget.localRotation = mStartRotation * Quaternion.Euler(tweenWindow.from);
                    TweenRotation tweenRotation = TweenRotation.Begin(tweenTarget.gameObject, tweenWindow.duration, mStartRotation * Quaternion.Euler(tweenWindow.to));
                    tweenRotation.method = UITweener.Method.EaseInOut;
                    break;
                case TweenWindow.EffectType.Effect_Scale:
                    tweenTarget.localScale = Vector3.Scale(mStartScale, tweenWindow.from);
                    TweenScale tweenScale = TweenScale.Begin(tweenTarget.gameObject, tweenWindow.duration, Vector3.Scale(mStartScale, tweenWindow.to));
                    tweenScale.method = UITweener.Method.EaseInOut;
                    break;
                case TweenWindow.EffectType.Effect_Alpha:
                    if (mAlphaWidget != null)
                    {
                        mAlphaWidget.alpha = tweenWindow.alphaFrom;
                    }
                    else if (mUIPanel != null)
                    {
                        mUIPanel.alpha = tweenWindow.alphaFrom;
                    }
                    mUIPanelAlphaTime = 0.0f;
                    mUIPanelCloseAlphaBegin = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Each call counts one finished close effect. OnCloseComplete fires once the count reaches the
    /// close list length, for example on the second call when there are two entries, and again on
    /// any call after that.
    /// </summary>
    public void OnCloseFinished(UITweener tween)
    {
        mOnCloseCompleteCount++;
        if (mOnCloseCompleteCount >= mCloseEffectList.Count)
        {
            if (OnCloseComplete != null)
            {
                OnCloseComplete();
            }
        }
    }
    private void DisableTweens()
    {
        mUIPanelShowAlphaBegin = false;
        mUIPanelCloseAlphaBegin = false;
        if (tweenTarget == null)
        {
            return;
        }
        // Disables every UITweener on the target, which halts the position, rotation and scale
        // tweens started earlier.
        UITweener[] tweens = tweenTarget.GetComponents<UITweener>();
        if (tweens == null)
        {
            return;
        }
        for (int i = 0; i < tweens.Length;i++ )
        {
            if (tweens[i] != null)
            {
                tweens[i].enabled = false;
            }
        }
    }


    /// <summary>
    /// Returns the index of the new entry. When the list already holds four entries, it logs, adds
    /// nothing and returns 3, the last existing index.
    /// </summary>
    public int AddShowEffect()
    {
        if (mShowEffectList.Count >= (int)TweenWindow.EffectType.Effect_Cout)
        {
            Debug.Log(string.Format("WindowShowEffect Can't more than {0}", (int)TweenWindow.EffectType.Effect_Cout));
            return mShowEffectList.Count - 1;
        }
        mShowEffectList.Add(new TweenWindow());
        return mShowEffectList.Count - 1;
    }

    /// <summary>
    /// Indexes out of range are ignored.
    /// </summary>
    public void RemoveShowEffect(int index)
    {
        if (index < 0 || index >= mShowEffectList.Count)
        {
            return;
        }
        mShowEffectList.RemoveAt(index);
    }

    /// <summary>
    /// Returns null for an index out of range instead of throwing.
    /// </summary>
    public TweenWindow GetShowEffectAtIndex(int index)
    {
        if (index < 0 || index >= mShowEffectList.Count)
        {
            return null;
        }
        return mShowEffectList[index];
    }

    /// <summary>
    /// Follows the same cap and return rule as AddShowEffect, for the close list.
    /// </summary>
    public int AddCloseEffect()
    {
        if (mCloseEffectList.Count >= (int)TweenWindow.EffectType.Effect_Cout)
        {
            Debug.Log(string.Format("WindowCloseEffect Can't more than {0}", (int)TweenWindow.EffectType.Effect_Cout));
            return mCloseEffectList.Count - 1;
        }
        mCloseEffectList.Add(new TweenWindow());
        return mCloseEffectList.Count - 1;
    }

    public void RemoveCloseEffect(int index)
    {
        if (index < 0 || index >= mCloseEffectList.Count)
        {
            return;
        }
        mCloseEffectList.RemoveAt(index);
    }

    public TweenWindow GetCloseEffectAtIndex(int index)
    {
        if (index < 0 || index >= mCloseEffectList.Count)
        {
            return null;
        }
        return mCloseEffectList[index];
    }
}
