/*
 * Plays one effect per show, chosen by the first string stored under PSE_SpecialEffects. The
 * battle score effect name shows the score gain with a flash, waits, moves the score with its
 * tween and then closes the PSE_SpecialEffects window from Update. Any other name plays that UI
 * particle effect and keeps its id so OnRemove can stop it. OnShow resets all visible parts and
 * timers before choosing and removes the stored arguments afterwards, so each show uses them once.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using FenteDex;

/// <summary>
/// 展现特效的窗口。
/// </summary>
[ExecuteInEditMode]
public class UIFxPanel : GameUIPanelBase
{
    //---------------------------------------------------------------------
    private List<int> mCurrentPrticleIdList;
    private Transform mEffectTrans;
    private GameObject mBattleEffect;                           // 战力上涨特效
    private TweenPosition mBattleTweenPosition;                 // 战力上涨数值位移
    private GameObject mBattleObj;
    private ExUIRichLabel mBattleScoreLabel;                    // 战力值显示
    /// <summary>
    /// Phase one: true while the score waits before its tween.
    /// </summary>
    private bool mShowBattleEffect;
    /// <summary>
    /// Phase two: true while waiting to close the window; it is set when the tween starts and again
    /// when it finishes.
    /// </summary>
    private bool mBattleEffectStop;                             // 战力上涨特效暂停
    /// <summary>
    /// Elapsed seconds of the current phase, reset to 0 at each phase change.
    /// </summary>
    private float mTotalTime;
    private AudioSource mSuccessAudio;                          // 成功声音
    //---------------------------------------------------------------------
    
    //---------------------------------------------------------------------
    private void Awake()
    {
        mCurrentPrticleIdList = new List<int>();
        GameObject obj = ObjectCommon.GetChild(gameObject, "Anchor/Window/ss1", false);
        if (null != obj)
        {
            mEffectTrans = obj.transform;
        }

        mBattleScoreLabel = ObjectCommon.GetChildRichLabel(gameObject, "Anchor/Window/lv0/l1");

        mBattleEffect = ObjectCommon.GetChild(gameObject, "Anchor/Window/effect", false);
        if (null != mBattleEffect)
        {
            mBattleEffect.SetActive(false);
        }

        mBattleObj = ObjectCommon.GetChild(gameObject, "Anchor/Window/lv0", false);
        mBattleTweenPosition = ObjectCommon.GetChildComponent<TweenPosition>(gameObject, "Anchor/Window/lv0");
        if (null != mBattleTweenPosition)
        {
            mBattleTweenPosition.style = UITweener.Style.Once;
            mBattleTweenPosition.enabled = false;
            // When the tween ends it calls BattleTweenFinish on this object by name, so that
            // method must keep its name.
            mBattleTweenPosition.eventReceiver = gameObject;
            mBattleTweenPosition.callWhenFinished = "BattleTweenFinish";
        }

        mSuccessAudio = ObjectCommon.GetChildComponent<AudioSource>(gameObject, "Anchor/Window/music/fbfinish");
    }

    /// <summary>
    /// Two timed phases share mTotalTime: the score stays still for PlayEffectsIntervalTime, then
    /// the tween runs, then after SuspendTime the window is closed.
    /// </summary>
    private void Update()
    {
        //BattleScoreChange
        if (mShowBattleEffect)
        {
            mTotalTime += Time.deltaTime;
            if (mTotalTime > xyjClient.Setting.PlayEffectsIntervalTime)
            {
                mShowBattleEffect = false;
                mTotalTime = 0;
                mBattleEffectStop = true;
                if (null != mBattleTweenPosition)
                {
                    mBattleTweenPosition.gameObject.SetActive(true);
                    // Reset returns the tween to its start, so every show plays it from the
                    // beginning.
                    mBattleTweenPosition.Reset();
                    mBattleTweenPosition.enabled = true;
                }
            }
        }

        if (mBattleEffectStop)
        {
            // BattleTweenFinish resets mTotalTime, so if the tween ends before SuspendTime runs
            // out, the close delay restarts from the tween's end.
            mTotalTime += Time.deltaTime;
            if (mTotalTime > xyjClient.Setting.SuspendTime)
            {
                mBattleEffectStop = false;
                // The effect has finished, so the window is closed.
                GameUIManager.instance.CloseWindow("PSE_SpecialEffects");
            }
        }
    }

    //---------------------------------------------------------------------
    public override void OnShow(object showParam = null)
    {
        if (null != mBattleEffect)
        {
            mBattleEffect.SetActive(false);
        }

        if (null != mBattleTweenPosition)
        {
            mBattleTweenPosition.gameObject.SetActive(false);
        }

        if (null != mBattleObj)
        {
            mBattleObj.SetActive(false);
        }

        if (null != mEffectTrans)
        {
            mEffectTrans.gameObject.SetActive(false);
        }

        // Resets both phases, so showing the panel again during a running effect starts it over.
        mShowBattleEffect = false;
        mBattleEffectStop = false;
        mTotalTime = 0;

        List<string> args = GameUIManager.instance.GetShowArgs("PSE_SpecialEffects") as List<string>;
        if (null != args && args.Count > 0 && null != args[0])
        {
            if (args[0] == xyjClient.Setting.BattleScoreEffectsName)
            {
                // A gain of 0 or less shows nothing here; instead a GEShowWindow event is queued
                // with PSE_SpecialEffects as its parameter.
                if (Singleton<BattleScoreChange>.GetInstance().GetbattleValue() > 0)
                {
                    PlaySuccessAudio();
                    if (null != mBattleObj)
                    {
                        mBattleObj.SetActive(true);
                    }
                    
                    if (null != mBattleEffect)
                    {
                        mBattleEffect.SetActive(true);
                    }

                    mShowBattleEffect = true;

                    if (null != mBattleScoreLabel)
                    {
                        // The label is an icon tag followed by +gain: a gain of 350 shows the
                        // icon, then +350.
                        mBattleScoreLabel.text = string.Format("{0}+{1}", "<I=1,137,45>#icon_ui_2:zdl</I>", Singleton<BattleScoreChange>.GetInstance().GetbattleValue());
                    }
                }
                else
                {
                    ClientEvent evt = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEShowWindow);
                    if (evt != null)
                    {
                        evt.SetID(GameEventID.GEShowWindow);
                        evt.AddParameter("PSE_SpecialEffects");
                    }
                }
            }
            else
            {
                if (null != mEffectTrans)
                {
                    mEffectTrans.gameObject.SetActive(true);
                }

                // The returned id is kept so that OnRemove can stop this effect.
                mCurrentPrticleIdList.Add(PlayUIEffects(args[0], mEffectTrans));
            }
        }

        GameUIManager.instance.RemoveShowArgs("PSE_SpecialEffects");
    }
    

    public override void OnClose()
    {
        // Only the sound stops on close; particle effects are stopped in OnRemove.
        StopSuccessAudio();
    }

    public override void OnRemove()
    {
        if (null == mCurrentPrticleIdList)
        {
            return;
        }

        for (int i = 0; i < mCurrentPrticleIdList.Count; ++i)
        {
            StopUIEffects(mCurrentPrticleIdList[i]);
        }
    }
    //---------------------------------------------------------------------
    
    private void PlaySuccessAudio() 
    {
        if (null != mSuccessAudio)
        {
            // Stopping first restarts the clip from the beginning if it is still playing.
            mSuccessAudio.Stop();
            mSuccessAudio.Play();
        }
        
    }

    private void StopSuccessAudio()
    {
        if (null != mSuccessAudio)
        {
            mSuccessAudio.Stop();
        }
    }

    private void BattleTweenFinish()
    {
        // Restarts the close delay from the moment the tween finishes.
        mBattleEffectStop = true;
        mTotalTime = 0;
    }
}
