/*
 * Flipbook animation built on UISprite. mSprites holds the frames as atlas and sprite-name pairs,
 * and Update swaps the displayed atlas and sprite on a frame-count or seconds interval. OnStart
 * shows the first frame, and nothing plays until Play is called. Clear reports the first frame's
 * atlas name to the static ReduceAtlasCountHandler before emptying the list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


// 帧动画
public class UIExFrameASprite : UISprite
{
    public enum PlayTimeType
    {
        Undefine,
        Frame,
        Second,

        Count
    }
    public enum PlayStyle
    {
        Once,
        Loop,

        None
    }
    public struct FASprite
    {

        public UIAtlas atlas;
        public string spriteName;
    }

    public delegate void ReduceAtlasCountDelegate(UISprite sprite, string name);
    public static ReduceAtlasCountDelegate ReduceAtlasCountHandler = null;

    public List<FASprite> mSprites = new List<FASprite>();
    // 播放方式
    public PlayTimeType mPlayTimeType = PlayTimeType.Second; 
    // 每一阵播放间隔, 单位帧
    public int mInterval = 0; // 单位，帧
    // 每一阵播放间隔, 单位秒
    private float mIntervalSec = 0.0333f;
    public PlayStyle mPlayStype = PlayStyle.Loop;

    private int currentFrame = 0;
    private int delTime = 0;
    private float mSecTime = 0;

    /// <summary>
    /// Starts true, so a new sprite stays on its first frame until Play is called.
    /// </summary>
    private bool mStopPlaying = true;

    public void Clear()
    {
        // Only the first frame's atlas is reported, once per Clear.
        if(null!=ReduceAtlasCountHandler && mSprites.Count>0)
        {
            if(null!=mSprites[0].atlas)
            {
                if(null!=mSprites[0].atlas)
                {
                    ReduceAtlasCountHandler(this, mSprites[0].atlas.name);
                }
            }
        }
        
        for (int i = 0; i < mSprites.Count; ++i)
        {
            FASprite sprite = mSprites[i];
            sprite.atlas = null; 
        }
        mSprites.Clear();
    }

    public void OnInit()
    {
        if (mSprites.Count > 0)
        {
            atlas = mSprites[0].atlas;
            spriteName = mSprites[0].spriteName;
        }
    }

    /// <summary>
    /// Each setter switches the timing mode and zeroes the other mode's interval.
    /// </summary>
    public void SetIntervalSec(float sec)
    {
        mPlayTimeType = PlayTimeType.Second;
        mIntervalSec = sec;
        mInterval = 0;
    }
    public void SetIntervalFrame(int interFrame)
    {
        mPlayTimeType = PlayTimeType.Frame;
        mInterval = interFrame;
        mIntervalSec = 0;
    }

    public void Play()
    {
        mStopPlaying = false;
    }

    public void Stop()
    {
        mStopPlaying = true;
    }

    /// <summary>
    /// Advances and wraps at cnt, so with three frames starting at 0 the order is 1, 2, 0. In Once
    /// style the wrap stops playback, leaving frame 0 shown.
    /// </summary>
    private void PlayNextFrame(int cnt)
    {
        currentFrame++;
        if (currentFrame >= cnt)
        {
            currentFrame = 0;

            if (mPlayStype == PlayStyle.Once)
            {
                Stop();
            }

        }
        if (mSprites.Count <= currentFrame)
        {
            return;
        }
        UIExFrameASprite.FASprite s = mSprites[currentFrame];
        atlas = s.atlas;
        spriteName = s.spriteName;
    }

    protected override void  OnStart()
    {
        base.OnStart();
        OnInit();   
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        base.OnFill(verts, uvs, cols);
    }

    // Frame by Frame. 第一帧之前的时间由调用层处理。渲染之前调用.

    public void Update()
    {
        if (null == mSprites)
        {
            return;
        }
        int cnt = mSprites.Count;

        if (!mStopPlaying)
        {
            // A list with a single frame never animates.
            if (cnt > 1)
            {
                if (mPlayTimeType == PlayTimeType.Frame)
                {

                    delTime++;
                    // Advances after mInterval+1 updates, so 0 switches every update and 2
                    // switches every third.
                    if (delTime > mInterval)
                    {
                        delTime = 0;
                        PlayNextFrame(cnt);
                    }
                }
                else if (mPlayTimeType == PlayTimeType.Second)
                {
                    mSecTime += Time.deltaTime;
                    if (mSecTime > mIntervalSec)
                    {
                        // The accumulator resets to zero instead of subtracting the interval, so
                        // time beyond the interval is dropped at each step.
                        mSecTime = 0;
                        PlayNextFrame(cnt);
                    }
                }
            }
        }
        // UISprite's own Update runs whether or not playback is stopped.
        base.Update();
    }
}
