/*
 * Runs a countdown panel off the shared ClockManager counter. Each frame Update subtracts the
 * frame time from the counter. Whenever the counter's whole-number part drops, the panel shows the
 * number just left as a sprite, tweens it up from zero to its pixel-perfect scale, and plays a
 * tick sound and effect. Once the counter falls below zero, it shows sprite 0, plays the start
 * sound and effect, waits one second, and then hides the PCl_Clock window through Close.
 */
using UnityEngine;

class UIClock : GameUIPanelBase
{
    GameObject mWindowObj;
    
    UISprite mSSNumberGe;

    /// <summary>
    /// Length and start delay, in seconds, of the iTween scale-up that runs each time the number
    /// sprite changes.
    /// </summary>
    public float durTime = 0.1f;
    public float delayTime = 0.1f;

    /// <summary>
    /// Pixel-perfect scale of the current number sprite. SetCurrentSprite captures it and Scale
    /// uses it as the tween target, so SetCurrentSprite has to run before Scale.
    /// </summary>
    Vector3 mOrgScale;

    /// <summary>
    /// Set once the counter has passed zero. While it is set, Update only advances mCloseTime
    /// toward the one-second close and stops decrementing the counter.
    /// </summary>
    bool mBeginClose = false;
    float mCloseTime = 0f;

    AudioSource mCountDownAudio = null;
    AudioSource mBeginAudio = null;

    ParticleSystem mCountDownEffect = null;
    ParticleSystem mBeginEffect = null;

    void Awake()
    {
        mWindowObj = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);

        // Without the window node the number sprite stays null, so Update returns at once for the
        // rest of the panel's life.
        if (null == mWindowObj)
        {
            return;
        }

        mSSNumberGe = ObjectCommon.GetChildUISprite(mWindowObj, "ss2");

        mCountDownAudio = ObjectCommon.GetChildComponent<AudioSource>(gameObject, "Anchor/Window/music/m_monster");
        mBeginAudio = ObjectCommon.GetChildComponent<AudioSource>(gameObject, "Anchor/Window/music/fbfinish");

        mCountDownEffect = ObjectCommon.GetChildComponent<ParticleSystem>(gameObject, "Anchor/Window/effect1/u_fightstart_01");
        mBeginEffect = ObjectCommon.GetChildComponent<ParticleSystem>(gameObject, "Anchor/Window/effect2/u_fightstart_02");
    }

    void Update()
    {
        if (mSSNumberGe == null)
        {
            return;
        }

        if (mBeginClose)
        {
            mCloseTime += Time.deltaTime;

            if(mCloseTime > 1f)
            {
                mBeginClose = false;
                Close();
            }
            return;
        }

        int iLastSetCouter = (int)FenteDex.Singleton<ClockManager>.GetInstance().mCounter;
        FenteDex.Singleton<ClockManager>.GetInstance().mCounter -= Time.deltaTime;

        // Example: 0.03 minus a 0.05 s frame gives -0.02. Truncation turns both 0.03 and -0.02
        // into 0, so only this start branch runs and the tick branch below stays silent.
        if (FenteDex.Singleton<ClockManager>.GetInstance().mCounter < 0)
        {
            mBeginClose = true;
            mCloseTime = 0f;

            SetCurrentSprite(0);
            mSSNumberGe.transform.localScale = Vector3.zero;
            Scale();

            PlayAudio(mBeginAudio);
            PlayEffect(mBeginEffect);
        }

        // Both values are truncated toward zero. For example, 3.02 minus 0.05 is 2.97, so the
        // whole part goes from 3 to 2, and segmentComplete shows sprite 3 (2 + 1).
        if (FenteDex.Singleton<ClockManager>.GetInstance().mCounter >= 0 && (int)FenteDex.Singleton<ClockManager>.GetInstance().mCounter != iLastSetCouter)
        {
            segmentComplete();

            PlayAudio(mCountDownAudio);
            PlayEffect(mCountDownEffect);
        }
    }

    public void Close()
    {
        GameUIManager.instance.ShowWindow("PCl_Clock", false);
        // With the counter left at -1, a panel shown again without a new counter value takes the
        // start branch on its first Update.
        FenteDex.Singleton<ClockManager>.GetInstance().mCounter = -1;
    }

    public override void OnClose()
    {

    }

    public override void OnShow(object showParam = null)
    {
        // Only the close flag is reset here; mCloseTime is zeroed when the start branch begins
        // closing.
        mBeginClose = false;
        
        if (mCountDownAudio != null) mCountDownAudio.Stop();
        if (mBeginAudio != null) mBeginAudio.Stop();

        if (mCountDownEffect != null) mCountDownEffect.Stop(true);
        if (mBeginEffect != null) mBeginEffect.Stop(true); 
    }

    public override void OnRemove()
    {
        mWindowObj = null;
        mSSNumberGe = null;
    }

    void Scale()
    {
        if (mSSNumberGe == null)
        {
            return;
        }

        Vector3 newScale = mOrgScale;
        iTween.ScaleTo(mSSNumberGe.gameObject, iTween.Hash("scale", newScale, "time", durTime, "easetype", "easeInExpo", "delay", delayTime, "islocal", true));
    }

    void segmentComplete()
    {
        SetCurrentSprite((int)FenteDex.Singleton<ClockManager>.GetInstance().mCounter + 1);
        // The sprite is collapsed to zero right after SetCurrentSprite records its natural scale,
        // so Scale can grow it back to that size.
        mSSNumberGe.transform.localScale = Vector3.zero;
        Scale();
    }

    void SetCurrentSprite(int number)
    {
        if (mSSNumberGe == null)
        {
            return;
        }

        mSSNumberGe.spriteName = number.ToString();
        mSSNumberGe.MakePixelPerfect();
        mOrgScale = mSSNumberGe.transform.localScale;
    }

    void PlayAudio(AudioSource audio)
    {
        if(audio == null)
        {
            return;
        }

        // Stopping before playing restarts the clip from the beginning when the previous tick is
        // still sounding.
        audio.Stop();
        audio.Play();
    }

    void PlayEffect(ParticleSystem effect)
    {
        if (effect == null)
        {
            return;
        }
        effect.Stop(true);
        effect.Play(true);
    }
}
