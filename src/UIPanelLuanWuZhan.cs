/*
 * Shows a count from the CELuanWuZhanChanged event, read as an unsigned value, and plays a pop
 * animation whenever it changes. The handler writes the label and shows the panel for a nonzero
 * count or hides it for zero. It then sets the label to OldScale and the background to BackScale
 * times its base size and turns the background on. Update shrinks both back over DurTime seconds
 * in real time while the count is above zero, flooring the background at the size read in Awake.
 */
using System;
using UnityEngine;
using FenteDex;

    class UIPanelLuanWuZhan : GameUIPanelBase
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

        private uint   combatHits = 0;

        private UISlicedSprite mBackGroudSprite = null;
        private float mSpriteWidth = 0;
        private float mSpriteHeight = 0;
        //背景图初始大小
        private float BackScale = 1.5f;

        void Awake()
        {
            mCombatHitsCnt = ObjectCommon.GetChildRichLabel(this.gameObject, "Anchor/Window/l1");
            if (null != mCombatHitsCnt)
            {
                // Because the label starts at "0", a first event carrying 0 matches the text and
                // neither hides the window nor starts the animation.
                mCombatHitsCnt.text = "0";
            }

            mBackGroudSprite = ObjectCommon.GetChildUISlicedSprite(gameObject, "Anchor/Window/ss0");

            // Without the background, Awake returns before registering for the event, so the label
            // stays at "0".
            if (mBackGroudSprite == null)
                return;

            mSpriteWidth = mBackGroudSprite.width;
            mSpriteHeight = mBackGroudSprite.height;

            // 注册事件
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.CELuanWuZhanChanged, OnCombatHitsChanged);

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
            combatHits = 0;

            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.CELuanWuZhanChanged, OnCombatHitsChanged);
        }

        // Update is called once per frame
        void Update()
        {
            if (mCombatHitsCnt == null || mBackGroudSprite == null) 
                return;

            //如果需要进行动画展现，mDurTime大于0
            if (mDurTime > 0 && combatHits > 0)
            {
                float timeAmount = 0;
                float chageStepSize = 0;
                // Time.realtimeSinceStartup ignores Time.timeScale, so the animation runs in real
                // time even when the game is slowed or paused.
                float currentTime = Time.realtimeSinceStartup;
                // timeAmount is the real time since the previous step, or, on the first frame,
                // since the change that started the animation.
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

                // When the computed size goes negative the background object is also deactivated
                // until the next count change turns it back on.
                if (backWidth < 0 || backHeight < 0)
                {
                    // Example: a 100-wide background starts at 150 and shrinks at 1000 per second.
                    // One 0.2 s frame gives -50, which hides it and resets it to 100, while a 0.02
                    // s frame gives 130.
                    mBackGroudSprite.gameObject.SetActive(false);
                    if (backWidth < mSpriteWidth || backHeight < mSpriteHeight)
                    {
                        backWidth = mSpriteWidth;
                        backHeight = mSpriteHeight;
                    }

                    // The cast to int truncates fractional steps; for example, 129.6 becomes 129.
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
            // The value lands in the field that Update tests and is then passed on for display.
            eve.GetParameterUInt32(ref combatHits, 0);
            ShowCombatHits(combatHits);
        }

        private void ShowCombatHits(uint combatHits)
        {
            if(mCombatHitsCnt != null)
            {
                string combatHitsStr = Convert.ToString(combatHits);
                // An unchanged count does not restart the animation.
                if (!combatHitsStr.Equals(mCombatHitsCnt.text))
                {
                    mCombatHitsCnt.text = combatHitsStr;
                    //连击数为0隐藏该窗口
					GameUIManager.instance.ShowWindow("PLZ_LuanWuZhan", !(combatHits == 0));

                    //设置变化时间起点
                    mCurrTime = Time.realtimeSinceStartup;
                    mDurTime = DurTime;

                    // A DurTime of 0 keeps the previous rates and makes mDurTime 0, so Update does
                    // not animate and the enlarged start sizes remain.
                    if (DurTime != 0)
                    {
                        // With the defaults OldScale 2, NewScale 1 and DurTime 0.1, the label
                        // shrinks at 10 per second. A 100 by 40 background shrinks at 1000 by 400
                        // pixels per second from 150 by 60, reaching its floor after 0.05 seconds.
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
                    // Turning the background on here undoes a hide from Update, so each change
                    // shows it at 1.5 times its base size.
                    mBackGroudSprite.gameObject.SetActive(true);
                }
            }
        }
    }
