/*
 * Drives a legacy Animation component for one entity. AnimManager binds an entity in OnInit, turns
 * a sheet row into an AnimationData in playAnim and asks ImplSwitchToState to switch now, keeping
 * the request for PlayNextAnim if the switch is refused. AnimationBase records the last requested
 * clip data and a cached AnimationState, which Play, PlayToEnd and AnimIsEnd fetch again when it
 * is missing. TimeOut and OnUpdate form a brief freeze: the first TimeOut after a Play sets the
 * state speed to zero and OnUpdate restores the recorded speed after 0.09 s of real time.
 */
using System;
using UnityEngine;
using FenteDex;
using Common;
using T3Sheets;


// 动画基本Data
public class AnimationBase
{
    protected Animation mAnimation;
    /// <summary>
    /// Cached state of the current clip; null after Reset or when Play is given a clip the
    /// component lacks.
    /// </summary>
    protected AnimationState mAnimStateEngine;
    protected FenteDex.AnimationData mCurPlayingAnimDataName;   // 正在播放的动作名字
    /// <summary>
    /// Read and written only through CurAnimWrapMode; the state's own wrap mode is handled
    /// separately by AnimWrapMode and ChangeCurAnimWrapMode.
    /// </summary>
    private WrapMode wrapMode = WrapMode.Default;
    private StringBuilderEx mTmpStringBuffer = null;

	//立即动作
	private bool mIsTimeOut = false; 
	private float mStopTime = 0.0f;
	/// <summary>
	/// Counts TimeOut calls since the last successful Play; only the first one freezes.
	/// </summary>
	private int mNumber = 0;               // 收到消息次数
    /// <summary>
    /// Set by Pause and cleared by Continue; while set, Play refuses every request.
    /// </summary>
    private bool mAnimStop = false;

    public AnimationBase()
    {        
        // Init allocates the buffers that Reset touches, so it has to run first.
        this.Init();
    }
    
    public virtual void Init(Animation anim)
    {
        // Reset nulls mAnimation, so the new component is assigned after it.
        this.Reset();
        mAnimation = anim;
    }

    public void Init()
    {
        mCurPlayingAnimDataName = new FenteDex.AnimationData();
        mCurPlayingAnimDataName.Reset();
        mTmpStringBuffer = new StringBuilderEx(32);
        wrapMode = WrapMode.Default;
    }

    public void Reset()
    {
        mAnimation = null;
        mAnimStateEngine = null;
        mCurPlayingAnimDataName.Reset();
        mTmpStringBuffer.Length = 0;
        wrapMode = WrapMode.Default;
		mIsTimeOut = false;
		mStopTime = 0f;
		mNumber = 0;
        mAnimStop = false;
    }
	
	/// <summary>
	/// 暫停當前動作
	/// </summary>
    public void Pause()
    {
        if (mAnimation == null)
        {
            return;
        }
        mAnimation.Stop(mCurPlayingAnimDataName.AnimationName);
        mAnimStop = true;
    }
	
	
	/// <summary>
	/// 停止當前動作
	/// </summary>
    public void Stop()
    {
        if (mAnimation == null)
        {
            return;
        }
        mAnimation.Stop(mCurPlayingAnimDataName.AnimationName);

    }
    public void Continue()
    {
        // Only lifts the block; the stopped clip is not restarted.
        mAnimStop = false;
    }
	
	/// <summary>
	/// AnimationBase 设置动作
	/// </summary>
	public bool Play(FenteDex.AnimationData animName, EntityType type)
	{
        if (mAnimStop == true)
        {
            return false;
        }
        // The request is still recorded when the clip is missing, so CurrentAnimName reports it,
        // but the state is dropped and false is returned.
        if (this.CheckAnimation(animName.AnimationName) == false)
        {  
            mCurPlayingAnimDataName.AnimationBrk = animName.AnimationBrk;
            mCurPlayingAnimDataName.AnimationName = animName.AnimationName;
            mCurPlayingAnimDataName.AnimWrapMode = animName.AnimWrapMode;
            mCurPlayingAnimDataName.AnimationSpeed = animName.AnimationSpeed;
            mAnimStateEngine = null;
            return false;
        }

        // The cached state is looked up again only when the clip name changes or no state is
        // cached; replaying the same name reuses the existing state.
        if (mCurPlayingAnimDataName.AnimationName != animName.AnimationName || mAnimStateEngine == null)
        {
            mAnimStateEngine = mAnimation[animName.AnimationName];
        }

        
        // Speed and wrap mode go onto the state before the clip starts.
        mAnimStateEngine.speed = animName.AnimationSpeed;
        mAnimStateEngine.wrapMode = animName.AnimWrapMode;
        // With no recorded name, as after Reset, the clip starts directly since there is nothing
        // to blend from; later requests may blend over 0.3 s.
        if (String.IsNullOrEmpty(mCurPlayingAnimDataName.AnimationName))
        {
            mAnimation.Play(animName.AnimationName);
        }
        else
        {
            if (animName.IsCrossFade)
                mAnimation.CrossFade(animName.AnimationName, 0.3f);
            else
                mAnimation.Play(animName.AnimationName);
        }
        

        mCurPlayingAnimDataName.AnimWrapMode = animName.AnimWrapMode;
        mCurPlayingAnimDataName.AnimationBrk = animName.AnimationBrk;
        mCurPlayingAnimDataName.AnimationName = animName.AnimationName;
        mCurPlayingAnimDataName.AnimationSpeed = animName.AnimationSpeed;
		// Re-arms TimeOut so the next hit can freeze again.
		mNumber = 0;

        return true;
	}


    /// <summary>
    /// False when no component is bound or the component has no state under that name.
    /// </summary>
    public bool CheckAnimation(string animName)
    {
        if (mAnimation == null)
        {
            return false;
        }
        if (mAnimation[animName] == null)
        {
            return false;
        }

        return true;
    }

    public bool ForceAnimationEnd()
    {
        // Acts on the whole component: every clip is stopped, not just the recorded one.
        mAnimation.wrapMode = WrapMode.Clamp;
        mAnimation.Stop();
        return true;
    }

    public void TimeOut()
	{
        // Example: Play, then three TimeOut calls; the first freezes, the next two only raise the
        // counter until another Play.
        ++mNumber;
		if(1 < mNumber)
		{
			return;
		}
		mIsTimeOut = true;
		// Real time is used so the freeze length does not depend on Time.timeScale.
		mStopTime = Time.realtimeSinceStartup;
		if(null != mAnimStateEngine)
		{
        mAnimStateEngine.speed = 0.0f; 
		}
	}
    


    /// <summary>
    /// Example: TimeOut at 12.00 s; OnUpdate at 12.05 s waits, at 12.10 s restores the speed
    /// recorded by Play, not whatever the state had before.
    /// </summary>
    public virtual void OnUpdate()
	{
		if(false == mIsTimeOut)
		{
			return ;
		}

		//暂停0.09秒/播放一次
		if((Time.realtimeSinceStartup - mStopTime) < 0.09f)
		{
			return;
		}
		
		if(null != mAnimStateEngine)
		{
        	mAnimStateEngine.speed = mCurPlayingAnimDataName.AnimationSpeed;
		}
		mIsTimeOut = false;
	}

	/// <summary>
	/// 是否正在播放动作
	/// </summary>
    public virtual bool IsPalying()
    {
        // Playing means a cached state exists and either its time is non-zero or the component
        // reports playing.
        if (mAnimation == null || mAnimStateEngine == null)
        {
            return false;
        }

        if (mAnimStateEngine.time == 0 && mAnimation.isPlaying == false)
        {
            return false;
        }

        return true;
    }

    public void PlayAnimation(string animName)
    {
        // Names other than the recorded clip are ignored; for a match the state is fetched again
        // and the recorded speed and wrap mode reapplied.
        if (mCurPlayingAnimDataName.AnimationName == animName)
        {
            mAnimStateEngine = mAnimation[animName];
            mAnimStateEngine.speed = mCurPlayingAnimDataName.AnimationSpeed;
            mAnimStateEngine.wrapMode = mCurPlayingAnimDataName.AnimWrapMode;
            if (mCurPlayingAnimDataName.IsCrossFade)
                mAnimation.CrossFade(mCurPlayingAnimDataName.AnimationName, 0.3f);
            else
                mAnimation.Play(mCurPlayingAnimDataName.AnimationName);
        }
    }

    public bool AddClip(AnimationClip animClip, string animName)
    {
        if (mAnimation == null || animClip == null || String.IsNullOrEmpty(animName))
        {
            return false;
        }
        
        mAnimation.AddClip(animClip, animName);

        return true;
    }

    /// <summary>
    /// Jumps the state to its last moment; true is returned even if no state is found.
    /// </summary>
    public virtual bool PlayToEnd()
    {
        if (mAnimStateEngine == null)
        {
            mAnimStateEngine = mAnimation[mCurPlayingAnimDataName.AnimationName];
        }
        if (mAnimStateEngine == null)
        {
            return true;
        }
        mAnimStateEngine.time = mAnimStateEngine.length; 
        return true;
    }

    /// <summary>
    /// True when there is no component or state; otherwise a clip of length 1.5 at time 1.2 gives
    /// false.
    /// </summary>
    public virtual bool AnimIsEnd()
    {
        if (mAnimation == null)
        {
            return true;
        }
        if (mAnimStateEngine == null)
        {
            mAnimStateEngine = mAnimation[mCurPlayingAnimDataName.AnimationName];
        }
        if (mAnimStateEngine == null)
        {
            return true;
        }

        return (mAnimStateEngine.time >= mAnimStateEngine.length);
    }

    public bool IsBrk()
    {
        // Reset makes this true, so a fresh object can always be interrupted.
        return mCurPlayingAnimDataName.AnimationBrk;
    }
    public string CurrentAnimName
    {
        get { return mCurPlayingAnimDataName.AnimationName; }
        // Changes only the recorded name; Play fetches the state again when it differs from a
        // request.
        set { mCurPlayingAnimDataName.AnimationName = value; }
    }


    public bool IsReady()
    {
        if (mAnimation == null)
        {
            return false;
        }

        return true;
    }
    public WrapMode AnimWrapMode()
    {
        if (mAnimStateEngine != null)
            return mAnimStateEngine.wrapMode;

        return WrapMode.Default;
    }
    public bool ChangeCurAnimWrapMode(WrapMode wrapMode)
    {
        if (mAnimStateEngine != null)
        {
            mAnimStateEngine.wrapMode = wrapMode;
            return true;
        }
        return false;
    }
    public WrapMode CurAnimWrapMode
    {
        get { return wrapMode; }
        set { wrapMode = value; }
    }
}	


namespace FenteDex
{
    /// <summary>
    /// Value type, so assignments copy it; a default instance has speed 0 and is not interruptible
    /// until Reset is called.
    /// </summary>
    public struct AnimationData
    {
        public string AnimationName;            //动作的名字
        public bool AnimationBrk;               //能否中断 
        public float AnimationSpeed;            //动作的速度
        public TAnimStateStateId StateID;       //动作对应的状态 方便取消静态状态
        public WrapMode AnimWrapMode;           //动作的类型
        public bool IsCrossFade;                //动作是否混合
        public void Reset()
        {
            AnimationName = null;
            AnimationBrk = true;
            AnimationSpeed = 1.0f;
            // Reset sets StateID to StaticStateCount.
            StateID = TAnimStateStateId.StaticStateCount;
            AnimWrapMode = WrapMode.Default;
            IsCrossFade = false;
        }
    }
    /////////玩家动作管理///////////////
    public class AnimManager
    {
        private AnimationBase mCurrAnimation;           // 动作
        /// <summary>
        /// Request kept when a switch is refused; a non-null name means one is pending.
        /// </summary>
        private AnimationData mWantAnimName;        //保存
        private EntityCL mCharacterEntity;            // 绑定的实体

        private StringBuilderEx mTemStringBuild;

        /// <summary>
        /// One buffer shared by every manager; the copy ChangeAnimation stores on deferral does not
        /// follow later overwrites.
        /// </summary>
        private static AnimationData msTmpAnimationData = new AnimationData();

        public AnimManager()
        {
            Init();
        }
        ~AnimManager()
        {
            mCurrAnimation = null;
        }
        public void Init() 
        {
            mCurrAnimation = new AnimationBase();
            mTemStringBuild = new StringBuilderEx(64);
        }
        public void Reset()
		{
            // Needs Init to have run; the entity binding is dropped too.
            mCurrAnimation.Reset();
            mWantAnimName.Reset();
            mCharacterEntity = null;    
		}

        public void OnInit(EntityCL entity, GameObject model)
        {
            // A null entity leaves the previous binding and component in place.
            if (entity != null)
            {
                mCharacterEntity = entity;
                mCurrAnimation.Init(entity.GetInstance().ObjAnimation);
            }


        }


        public void SetEntity(EntityCL entity)
        {
            mCharacterEntity = entity;
        }

        public void ChangeAnimation(ref AnimationData animName)
        {
            if (!ImplSwitchToState(ref animName))
            {
                // ImplSwitchToState also returns false when interruption is denied, so those
                // requests are kept as well.
                mWantAnimName = animName;
            }

        }

		public bool playAnim(CAnimationNameSheet animationSheet, TAnimStateStateId stateID, float speedMultifer, WrapMode animWrapMode = WrapMode.Default, EAnimCrossFadeType fadeType = EAnimCrossFadeType.Default)
        {
            if (animationSheet == null)
            {
                return false;
            }

            msTmpAnimationData.AnimationName = animationSheet.AnimaitonName;
            msTmpAnimationData.AnimationBrk = animationSheet.BrkPlaying;
            // Sheet speed 1.2 with multiplier 0.5 gives 0.6.
            msTmpAnimationData.AnimationSpeed = animationSheet.AnimationSpeed * speedMultifer;
            msTmpAnimationData.StateID = stateID;
            if (animWrapMode != WrapMode.Default)
            {
                msTmpAnimationData.AnimWrapMode = animWrapMode;
            }
            else
            {
                msTmpAnimationData.AnimWrapMode = animationSheet.AnimWrapMode;
            }
            // Default takes the sheet's flag, True forces blending, any other value turns it off.
            if (fadeType == EAnimCrossFadeType.Default)
                msTmpAnimationData.IsCrossFade = animationSheet.IsCrossFade;
            else if (fadeType == EAnimCrossFadeType.True)
                msTmpAnimationData.IsCrossFade = true;
            else
                msTmpAnimationData.IsCrossFade = false;
            ChangeAnimation(ref msTmpAnimationData);

            // True whenever a sheet is given, even if the request was only stored.
            return true;
        }

        public void ForceAnimationStop()
        {
            mCurrAnimation.ForceAnimationEnd();
        }

        /// <summary>
        /// Needs a bound entity, which it dereferences. The same clip still playing returns true
        /// untouched; otherwise the switch happens if the current clip is interruptible, has
        /// stopped, or the next one is named "death".
        /// </summary>
        public bool ImplSwitchToState(ref AnimationData nextAnim)
        {
            if (!mCurrAnimation.IsReady())
            {
                return false;
            }

            mTemStringBuild.Length = 0;
            bool bRet = false;

            if (mCurrAnimation != null)
            {
				bool isPlaying = mCurrAnimation.IsPalying();
                if (mCurrAnimation.CurrentAnimName == nextAnim.AnimationName && isPlaying )
                {
                    return true;
                }

				if (mCurrAnimation.IsBrk() || false == isPlaying || nextAnim.AnimationName == "death")
                {
                    // The result of Play is not checked; bRet only says the attempt was made.
                    mCurrAnimation.Play(nextAnim, mCharacterEntity.GetEntityType());
                    mCharacterEntity.SetAnimState(TAnimationType.MOVE, nextAnim.StateID);
                    
                    bRet = true;
                }

                // Runs even when no switch happened; listeners see the old ACTION state next to
                // the new MOVE state, because ACTION is synced only on the next line.
                mCharacterEntity.OnAnimationChanged(mCharacterEntity.GetAnimState(TAnimationType.ACTION), mCharacterEntity.GetAnimState(TAnimationType.MOVE));


                // 需求: 动作状态之间不允许设置, 全部设置为一样的
                mCharacterEntity.SetAnimState(TAnimationType.ACTION, mCharacterEntity.GetAnimState(TAnimationType.MOVE));
           }

            return bRet;
        }

        public void OnUpdate()
        {
            if (mCurrAnimation != null)
            mCurrAnimation.OnUpdate();
        }

        public bool IsAnimationPlaying()
        {
            if (mCurrAnimation != null)
                return mCurrAnimation.IsPalying();
            return false;
        }

        public bool AnimIsEnd()
        {
            if (mCurrAnimation != null)
                return mCurrAnimation.AnimIsEnd();

            return true;
        }

        public bool CurrentAnimPlayToEnd()
        {
            if (mCurrAnimation != null)
                return mCurrAnimation.PlayToEnd();

            return true;
        }

        public bool CurrentAnimIsPlaying()
        {

            return this.IsAnimationPlaying();
        }

        public bool PlayNextAnim()
        {

            // The pending request is cleared after one try and not stored again if that try is
            // refused; true means something was pending.
            if (mWantAnimName.AnimationName != null)
            {
                this.ImplSwitchToState(ref mWantAnimName);
                mWantAnimName.AnimationName = null;
                return true;
            }

            return false;
        }

        public AnimationBase CurrentAnim
        {
            get { return mCurrAnimation; }
        }

		#region 立即动作
        /// <summary>
        /// Only the cached state's wrap mode becomes Clamp, so the clip stops at its end instead of
        /// repeating; nothing happens if no state is cached.
        /// </summary>
        public void StopCurAnimation()
		{
            if (mCurrAnimation != null)
                mCurrAnimation.ChangeCurAnimWrapMode(WrapMode.Clamp);
		}
		
		public void PlayAnimation( string animName )
		{
            // Replays only when the name matches the recorded clip.
            if (mCurrAnimation != null)
                mCurrAnimation.PlayAnimation(animName);
		}
		
		
		#endregion

    }
}
