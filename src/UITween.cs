using UnityEngine;

/// <summary>
/// Plays the tweens on an object together; when they end, the receiver is sent the named message.
/// </summary>
public class UITween
{
    private UITweener[] mTweeners;
    private GameObject mReceiver;
    private string mFinishedMessage;

    public UITween(GameObject target, GameObject receiver, string finishedMessage)
    {
        mTweeners = target == null ? new UITweener[0] : target.GetComponents<UITweener>();
        mReceiver = receiver;
        mFinishedMessage = finishedMessage;
    }

    /// <summary>
    /// Plays from the start; with play false the tweens are only put back at their start.
    /// </summary>
    public void DoTween(bool play = true)
    {
        // The tween that ends last sends the message.
        UITweener last = null;
        foreach (UITweener tweener in mTweeners)
        {
            if (last == null || tweener.delay + tweener.duration > last.delay + last.duration)
            {
                last = tweener;
            }
        }
        foreach (UITweener tweener in mTweeners)
        {
            tweener.ResetToBeginning();
            tweener.enabled = false;
            if (play)
            {
                tweener.eventReceiver = tweener == last ? mReceiver : null;
                tweener.callWhenFinished = tweener == last ? mFinishedMessage : null;
                tweener.Play(true);
            }
        }
    }
}
