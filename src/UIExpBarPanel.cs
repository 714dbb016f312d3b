/*
 * Shows the local player's experience as a progress bar with "current/max (percent)" text. Awake
 * finds the bar, subscribes to the experience and max-experience events, and seeds both values
 * from the user entity when one exists. Each value change goes through Flush, which turns the two
 * numbers into a fill fraction and label text, and OnRemove unsubscribes and resets the state.
 */
using UnityEngine;
using Common;
using FenteDex;

public class UIExpBarPanel : GameUIPanelBase {
    private ExUIProgressBar mExp;

    protected long mMaxExp;
    private long mCurExp;
    private StringBuilderEx mStringExp = new StringBuilderEx(64);

    private void Awake()
    {
        mExp = ObjectCommon.GetChild(gameObject, "pb1").GetComponent<ExUIProgressBar>();
        // Both handlers are removed again in OnRemove.
        RealSingleton<ClientEventManager>.Instance.AddProcessFunction(GameEventID.GEExpChanged, OnExpChanged);
        RealSingleton<ClientEventManager>.Instance.AddProcessFunction(GameEventID.GEMaxExpChanged, OnMaxExpChanged);

        UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
        // With no user entity yet, both values stay 0 and nothing is drawn until an experience
        // event comes in.
        if (user == null)
        {
            return;
        }
        mMaxExp = user.GetMaxExpValue();
        mCurExp = user.GetExpValue();
        Flush();
    }
    private void OnExpChanged(ClientEvent eve)
    {
        // The new current experience is parameter 0 of the event.
        eve.GetParameterInt64(ref mCurExp, 0);
        Flush();
    }
    /// <summary>
    /// Only stores the new maximum; the bar and text show it the next time Flush runs.
    /// </summary>
    private void OnMaxExpChanged(ClientEvent eve)
    {
        eve.GetParameterInt64(ref mMaxExp, 0);
    }
    /// <summary>
    /// Does nothing, not even the slider, when the bar has no center label.
    /// </summary>
    private void Flush()
    {
        if (mExp.centerLabel == null)
        {
            return;
        }
        float percentage = 0f;
        // A zero maximum gives an empty bar and 0% rather than a division by zero.
        if (mMaxExp == 0)
        {
            mExp.sliderValue = 0;
        }
        else
        {
            // For example 250 of 1000 gives 0.25, and the label reads 250/1000 with about 25% in
            // the format's percent style.
            percentage = (float)mCurExp / mMaxExp;
            mExp.sliderValue = percentage;
        }
        // Reuses the one builder by cutting its length to zero instead of building a new string
        // each time.
        mStringExp.Length = 0;
        mStringExp.AppendFormat("{0}/{1} ({2:P})", mCurExp.ToString(), mMaxExp.ToString(), percentage);
        mExp.centerLabel.text = mStringExp.ToString();

    }
    public override void OnShow(object showParam = null)
    {
        
    }
    

    public override void OnClose()
    {

    }
    public override void OnRemove()
    {
        mExp = null;
        mMaxExp = 0;
        mCurExp = 0;
        RealSingleton<ClientEventManager>.Instance.RemoveProcessFunction(GameEventID.GEExpChanged, OnExpChanged);
        RealSingleton<ClientEventManager>.Instance.RemoveProcessFunction(GameEventID.GEMaxExpChanged, OnMaxExpChanged);

    }

}
