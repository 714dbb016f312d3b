/*
 * Shows the combat hit count and plays a short pop animation each time it changes. A
 * CECombatHitsChanged event writes the label and shows the panel for a nonzero count or hides it
 * for zero. It then sets the label to OldScale and the background to BackScale times its base
 * size. Update shrinks both back over DurTime seconds, using per-second rates computed at that
 * moment, with the base background size read in Awake as the floor.
 */
using System;
using UnityEngine;
using FenteDex;

class UIPanelCombatHits : GameUIPanelBase
{
    private ExUIRichLabel mCombatHitsCnt = null;

    private float mBGStepScaleX = 0;
    private float mBGStepScaleY = 0;

    //放大倍数
    float mDurTime = 0.5f;
    private float mStepScale = 1.0f;
    private float mCurrTime = 0;

    public float OldScale = 2.0f;
    public float NewScale = 1.0f;

    public float  DurTime = 0.1f;

	private int   combatHits = 0;

    private UISlicedSprite mBackGroudSprite = null;
    private float mSpriteWidth = 0;
    private float mSpriteHeight = 0;
    //背景图初始大小
    private float BackScale = 1.5f;
    
    void Awake()
    {
        mCombatHitsCnt = ObjectCommon.GetChildRichLabel(gameObject, "Anchor/Window/l1");
        if (null != mCombatHitsCnt)
        {
            mCombatHitsCnt.text = string.Empty;
        }

        mBackGroudSprite = ObjectCommon.GetChildUISlicedSprite(gameObject, "Anchor/Window/ss0");

        // Without the background sprite, Awake returns before registering for the event, so the
        // label is never updated.
        if (mBackGroudSprite == null)
            return;

        mSpriteWidth = mBackGroudSprite.width;
        mSpriteHeight = mBackGroudSprite.height;

        // 注册事件
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.CECombatHitsChanged, OnCombatHitsChanged);

    }

    public override void OnShow(object showParam = null)
    {
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        mCombatHitsCnt = null;
        mBackGroudSprite = null;
        mBGStepScaleX = 0;
        mBGStepScaleY = 0;
        mSpriteWidth = 0;
        mSpriteHeight = 0;
        mCurrTime = 0;
        mDurTime = 0.5f;
        mStepScale = 1.0f;
        OldScale = 2.0f;
        NewScale = 1.5f;
        DurTime = 0.1f;

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.CECombatHitsChanged, OnCombatHitsChanged);
    }

    // Update is called once per frame
    void Update()
    {
        if (mCombatHitsCnt == null) 
            return;

        //如果需要进行动画展现，mDurTime大于0
        if (mDurTime > 0)
        {
            float timeAmount = 0;
            float chageStepSize = 0;
            // Time.realtimeSinceStartup ignores Time.timeScale, so the animation runs in real time
            // even when the game is slowed or paused.
            float currentTime = Time.realtimeSinceStartup;
            // timeAmount is the real time since the previous step, or, on the first frame, since
            // the change that started the animation.
            timeAmount = currentTime - mCurrTime;

            //每帧更新，每帧更新的步长
            //放大缩小
            chageStepSize = timeAmount * mStepScale;

            //背景图
            float backGroundStepX = timeAmount * mBGStepScaleX;
            float backGroundStepY = timeAmount * mBGStepScaleY;

            Vector3 newScale = mCombatHitsCnt.transform.localScale;
            newScale.x += chageStepSize;
            newScale.y += chageStepSize;
            //因为是放大后恢复成原图的，因此临界值为最小值,每次陈减小，所以绝对值减小
            if (newScale.x < 0 || newScale.y < 0)
            {
                // Both branches clamp the same way, so the label scale never goes below 1.
                if (newScale.x < 1 || newScale.y < 1)
                {
                    newScale.x = 1;
                    newScale.y = 1;
                }
                mCombatHitsCnt.transform.localScale = newScale;
            }
            else//放大
            {
                if (newScale.x < 1 || newScale.y < 1)
                {
                    newScale.x = 1;
                    newScale.y = 1;
                }
                mCombatHitsCnt.transform.localScale = newScale;
            }

            //背景图变大的效果
            float backWidth = mBackGroudSprite.width;
            float backHeight = mBackGroudSprite.height;

            backWidth += backGroundStepX;
            backHeight += backGroundStepY;

            if (backWidth < 0 || backHeight < 0)
            {
                if (backWidth < mSpriteWidth || backHeight < mSpriteHeight)
                {
                    backWidth = mSpriteWidth;
                    backHeight = mSpriteHeight;
                }

                // The cast to int truncates fractional steps; for example, 149.6 becomes 149.
                mBackGroudSprite.width = (int)backWidth;
                mBackGroudSprite.height = (int)backHeight;
            }
            else
            {
                if (backWidth < mSpriteWidth || backHeight < mSpriteHeight)
                {
                    backWidth = mSpriteWidth;
                    backHeight = mSpriteHeight;
                }

                mBackGroudSprite.width = (int)backWidth;
                mBackGroudSprite.height = (int)backHeight;
            }

            //时间过了，继续
            mDurTime -= timeAmount;
            mCurrTime = currentTime;
        }
    }

    private void OnCombatHitsChanged(ClientEvent eve)
    {
        eve.GetParameterInt32(ref combatHits, 0);
        ShowCombatHits(combatHits);
    }

    private void ShowCombatHits(int combatHits)
    {
        if(mCombatHitsCnt != null)
        {
            string combatHitsStr = Convert.ToString(combatHits);
            // An unchanged count does not restart the animation.
            if (!combatHitsStr.Equals(mCombatHitsCnt.text))
            {
                mCombatHitsCnt.text = combatHitsStr;
                //连击数为0隐藏该窗口
                GameUIManager.instance.ShowWindow("PCB_Combathits", !(combatHits == 0));
                    

                //设置变化时间起点
                mCurrTime = Time.realtimeSinceStartup;
                mDurTime = DurTime;

                // A DurTime of 0 keeps the previous rates and makes mDurTime 0, so Update does not
                // animate and the enlarged start sizes remain.
                if (DurTime != 0)
                {
                    // With the defaults OldScale 2, NewScale 1 and DurTime 0.1, the label shrinks
                    // at 10 per second. A 100 by 40 background starts at 150 by 60 and shrinks at
                    // 1000 by 400 pixels per second, reaching its floor after 0.05 seconds.
                    mStepScale = (NewScale - OldScale) / DurTime;
                    mBGStepScaleX = -mSpriteWidth / DurTime;
                    mBGStepScaleY = -mSpriteHeight / DurTime;
                }

                //设置刚开始的尺寸
                Vector3 newScale;
                newScale.x = OldScale;
                newScale.y = OldScale;
                newScale.z = 1.0f;
                mCombatHitsCnt.transform.localScale = newScale;

                mBackGroudSprite.width = (int)(mSpriteWidth * BackScale);
                mBackGroudSprite.height = (int)(mSpriteHeight * BackScale);
            }
        }
    }
}
