using Common;
using UnityEngine;

/// <summary>
/// Plays the pet advancement particle effect and closes its own window once the configured interval
/// has elapsed.
/// </summary>
class UIPetAdvanceFXPanel : GameUIPanelBase
{
    float mTotalTime = 0.0f;

    private ParticleSystem mParticleAdvance = null;


    private void Awake()
    {
        mParticleAdvance = 
            ObjectCommon.GetChildComponent<ParticleSystem>( gameObject, "Anchor/Window/effect_pet/u_petadvance" );
        if (mParticleAdvance != null) {
            mParticleAdvance.playOnAwake = true;
        }
    }

    public override void OnShow( object showParam = null )
    {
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
    /// mTotalTime is never reset, so after the first timeout every later frame requests the close
    /// again, including after a reopen.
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
