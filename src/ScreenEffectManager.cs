using UnityEngine;
using FenteDex;

/// <summary>
/// Full-screen effects: the step-by-step show fades the screen in, starting after a delay and
/// lasting a duration (nothing is drawn: the fade is kept as its times).
/// </summary>
public class ScreenEffectManager : Singleton<ScreenEffectManager>
{
    public float mShowStart;
    public float mShowDuration;

    public void ScreenStepOnStepShow(float delay, float duration)
    {
        mShowStart = Time.time + delay;
        mShowDuration = duration;
    }
}
