/*
 * Plays the pet advance particle effect while the panel is shown, and closes the PPE_PetEffect
 * window once xyjClient.Setting.PlayEffectsIntervalTime seconds have passed. OnShow restarts both
 * the timer and the particle, and Update adds each frame's time and compares the total with that
 * interval.
 */
using Common;
using UnityEngine;

class UIPetAdvanceFXPanel : GameUIPanelBase
{
    float mTotalTime = 0.0f;

    private ParticleSystem mParticleAdvance = null;


    private void Awake()
    {
        mParticleAdvance = 
            ObjectCommon.GetChildComponent<ParticleSystem>( gameObject, "Anchor/Window/effect_pet/u_petadvance" );
        if (mParticleAdvance != null) {
            // playOnAwake also starts the effect when the object activates, in addition to the
            // Play call in OnShow.
            mParticleAdvance.playOnAwake = true;
        }
    }

    public override void OnShow( object showParam = null )
    {
        mTotalTime = 0.0f;
        if (mParticleAdvance != null) {
            mParticleAdvance.Play();
        }
    }

    public override void OnRemove()
    {

    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Closes the window once the interval has passed since OnShow, which resets mTotalTime.
    /// </summary>
    void  Update()
    {
        mTotalTime += Time.deltaTime;
        if (mTotalTime > xyjClient.Setting.PlayEffectsIntervalTime)
        {
            GameUIManager.instance.ShowWindow(PanelIdDefine.PPE_PetEffect, false);
        }
    }
}
