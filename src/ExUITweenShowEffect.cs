/*
 * Plays one NGUI tween on a target transform each time the component is enabled after Start. The
 * tween moves, scales or rotates the target from a start pose to an end pose. Awake records the
 * target's local pose once, and every replay is measured against that recorded pose, not the
 * current one, so repeated enables begin from the same place.
 */
using UnityEngine;

[AddComponentMenu("NGUIEx/Tween/ShowEffect")]
public class ExUITweenShowEffect : MonoBehaviour
{
    public enum EffectType
    {
        Effect_Position,
        Effect_Scale,
        Effect_Rotation,
    }

    public EffectType effectType;
    /// <summary>
    /// When left empty, Awake and OnEnable both use this object's own transform.
    /// </summary>
    public Transform tweenTarget=null;
    private Vector3 mStartScale;
    private Vector3 mStartPosition;
    private Quaternion mStartRotation;
    private bool mStarted=false;

    public float duration = 0.4f;
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    private void Awake()
    {
        if (Application.isPlaying)
        {
            if (tweenTarget == null)
            {
                tweenTarget = transform;
            }

            mStartPosition = tweenTarget.localPosition;
            mStartScale = tweenTarget.localScale;
            mStartRotation = tweenTarget.localRotation;
        }
    }

    /// <summary>
    /// OnEnable runs before Start on the first activation, so the flag holds back that first play
    /// until Start calls OnEnable itself. Later enables play directly.
    /// </summary>
    private void Start()
    {
        mStarted = true;
        OnEnable();
    }

    private void OnEnable()
    {
        if (!mStarted)
        {
            return;
        }
        if (tweenTarget == null)
        {
            tweenTarget = transform;
        }

        // Position adds the offset to the start pose, scale multiplies it per axis, and rotation
        // applies the Euler angles after the start rotation. For example, start scale (2,2,1) with
        // from (0,0,1) begins the target at (0,0,1).
        switch (effectType)
        {
            case EffectType.Effect_Position:
                tweenTarget.localPosition = mStartPosition + from;
                TweenPosition tween = TweenPosition.Begin(tweenTarget.gameObject, duration, mStartPosition + to);
                tween.method = UITweener.Method.Linear;
                break;
            case EffectType.Effect_Scale:
                tweenTarget.localScale =Vector3.Scale(mStartScale,from);
                TweenScale sclaTween = TweenScale.Begin(tweenTarget.gameObject, duration, Vector3.Scale(mStartScale, to));
                sclaTween.method = UITweener.Method.EaseInOut;
                break;
            case EffectType.Effect_Rotation:
                tweenTarget.localRotation = mStartRotation*Quaternion.Euler(from);
                TweenRotation rotationTween = TweenRotation.Begin(tweenTarget.gameObject, duration, mStartRotation * Quaternion.Euler(to));
                rotationTween.method = UITweener.Method.EaseInOut;
                break;
        }
    }

    private void OnDisable()
    {
        switch (effectType)
        {
            case EffectType.Effect_Position:
                break;
            case EffectType.Effect_Scale:
                break;
            case EffectType.Effect_Rotation:
                break;
        }
    }
}
