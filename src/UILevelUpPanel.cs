/*
 * Shows the level-up window with a scale tween, a sound and a fixed icon, and hides the window
 * when the tween ends. Awake points the tween's finish callback at OnLevelUpPanelClose and takes
 * the sound from a UILevelUpAsset on the same object. Each OnShow resets and restarts the tween
 * and the sound.
 */
using UnityEngine;
using System;

using FenteDex;
using Common;
using T3Sheets;

/// <summary>
/// 升级界面的显示
/// </summary>
public class UILevelUpPanel : GameUIPanelBase
{
    GameObject mSpriteObj = null;
    TweenScale mTS;

    SimpleIcon mSimpleIcon = null;

    /// <summary>
    /// 记录升级的音效
    /// </summary>
    public AudioSource mLevelupSound = null;
 
    void Awake()
    {
        // Uses the first TweenScale found on this object or its children.
        mTS = this.gameObject.GetComponentInChildren<TweenScale>();
        //设置动画的call back
        mTS.callWhenFinished = "OnLevelUpPanelClose";

        mSpriteObj = ObjectCommon.GetChild(this.gameObject, "ss1", false);

        // The child "ss1" is expected to carry a UISprite, which becomes the host of the
        // SimpleIcon.
        UISprite icon = mSpriteObj.GetComponent<UISprite>();
        if (icon != null)
        {
            icon.atlas = null;
            mSimpleIcon = icon.gameObject.AddComponent<SimpleIcon>();
        }

        //记录升级的声音
        UILevelUpAsset mLevelupAsset = this.gameObject.GetComponent<UILevelUpAsset>();
        if (null != mLevelupAsset)
        {
            mLevelupSound = mLevelupAsset.mLevelupSound;
        }
    }

    public override void OnClose()
    {
    }

    public override void OnShow(System.Object showParam = null)
    {
        // Resetting and then enabling replays the scale tween from its start on every show.
        mTS.Reset();
        mTS.enabled = true;

        //播放升级声音
        if (null != mLevelupSound)
        {
            // Stopping first makes the sound restart from its beginning if a previous level-up
            // sound is still playing.
            if (true == mLevelupSound.isPlaying)
            {
                mLevelupSound.Stop();
            }
            mLevelupSound.Play();
        }

        if (mSimpleIcon != null)
        {
            mSimpleIcon.ClearIcon();
            // The icon always uses these fixed atlas and sprite names.
            mSimpleIcon.SetIcon("hud_03_dyn", "wsjl");
        }
    }

    public override void OnRemove()
    {
        mTS = null;
        mSpriteObj = null;
        mLevelupSound = null;
    }
    
    /// <summary>
    /// 动画的call back
    /// </summary>
    void OnLevelUpPanelClose()
    {
        GameUIManager.instance.ShowWindow("PLU_LevelUP", false);
    }
}
