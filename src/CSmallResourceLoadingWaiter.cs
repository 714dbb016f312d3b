/*
 * Lets many callers wait on one resource key through a fixed pool of SInfo slots. Each slot holds
 * a key, one instance creator and a bounded stack of callbacks. RegisterLoadingResource finds a
 * slot already waiting on the key, or claims a free one, and hooks that slot's DelegateAssetLoaded
 * onto the caller's completion delegate. Once that delegate reports a usable asset, Update serves
 * one waiter per frame with an instance built from the key, and a slot that never loads is cleared
 * after its timeout. Init must run first, since the pool slots are created there.
 */
using UnityEngine;

/// <summary>
/// 主要功能是提供等待多个实体，当依赖资源第一次加载出来后，生成实体并执行回调函数的方式
/// </summary>
public class CSmallResourceLoadingWaiter
{
    /// <summary>
    /// Both limits are read from Setting once, when the type is first used. The pool and every
    /// slot's callback array are sized from them, so later changes to Setting have no effect.
    /// </summary>
    private static int WaitingInfoMaxLimit = Setting.WaitingInfoMaxLimitOfFx;
    private static int InstanceWaiterMaxLimit = Setting.InstanceWaiterMaxLimitOfFx;

    /// <summary>
    /// Called once per served waiter, so each waiter gets its own instance built from the key.
    /// </summary>
    public delegate GameObject CreateInstaceFromAsset(string key);
    public delegate void OnSmallResourceLoaded(GameObject go);

    /// <summary>
    /// One waiting slot; a null or empty mKey marks it free. Init must run once to allocate the
    /// callback array before Clear or any registration touches it.
    /// </summary>
    public class SInfo
    {
        /// <summary>
        /// Seconds, measured with Time.time from LoadWaitingInfo. A slot not marked loaded by then
        /// is cleared, and its waiters are dropped without being called.
        /// </summary>
        private const float LoadTimeOutLimit = 25.0f;

        private string mKey = "";
        /// <summary>
        /// Used as a stack: mCurrentDelegateCount entries are filled from index 0, and waiters are
        /// served from the top down.
        /// </summary>
        OnSmallResourceLoaded[] mHandleInstanceCreated;
        CreateInstaceFromAsset mHandleCreator = null;
        private int mCurrentDelegateCount;
        /// <summary>
        /// Set only by DelegateAssetLoaded; until then OnUpdate only checks the timeout.
        /// </summary>
        private bool isLoaded = false;
        private float mStartLoadingTime;

        public void Init()
        {
            mKey = string.Empty;
            mHandleInstanceCreated = new OnSmallResourceLoaded[CSmallResourceLoadingWaiter.InstanceWaiterMaxLimit];
            mHandleCreator = null;
            mCurrentDelegateCount = 0;
            isLoaded = false;
        }

        public void Clear()
        {
            mKey = string.Empty;
            mCurrentDelegateCount = 0;
            for (int ii = 0; ii < CSmallResourceLoadingWaiter.InstanceWaiterMaxLimit; ++ii)
            {
                mHandleInstanceCreated[ii] = null;
            }
            mHandleCreator = null;
            isLoaded = false;
            this.mStartLoadingTime = 0;
        }

        public bool IsEmpty()
        {
            if (string.IsNullOrEmpty(mKey))
                return true;
            return false;
        }

        /// <summary>
        /// A free slot is never full, so registration can still claim it. A slot in use is full
        /// once it holds InstanceWaiterMaxLimit callbacks.
        /// </summary>
        public bool IsFull()
        {
            if (IsEmpty())
            {
                return false;
            }

            if (mCurrentDelegateCount < CSmallResourceLoadingWaiter.InstanceWaiterMaxLimit)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null or empty key never matches, not even a free slot whose key is empty.
        /// </summary>
        public bool IsEqual(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            if (key != mKey)
                return false;
            return true;
        }

        /// <summary>
        /// Fails without changing anything if the slot is in use or any argument is null or empty.
        /// </summary>
        public bool LoadWaitingInfo(string key, CreateInstaceFromAsset handleCreator, OnSmallResourceLoaded handleOnInstanceCreated)
        {
            if (!IsEmpty())
                return false;

            if (string.IsNullOrEmpty(key))
                return false;

            if (handleCreator == null)
                return false;

            if (handleOnInstanceCreated == null)
                return false;

            mKey = key;
            // mHandleCreator is null after Init or Clear, so += stores only this creator. Waiters
            // that join later through TryAddRequirer share it.
            mHandleCreator += handleCreator;
            mHandleInstanceCreated[0] = handleOnInstanceCreated;
            mCurrentDelegateCount = 1;
            this.mStartLoadingTime = Time.time;
            return true;
        }

        /// <summary>
        /// The callback is not checked for null; such an entry still takes a place and is skipped
        /// when served.
        /// </summary>
        public bool TryAddRequirer(OnSmallResourceLoaded handleOnInstanceCreated)
        {
            if (IsEmpty())
            {
                return false;
            }

            if (IsFull())
            {
                return false;
            }

            mHandleInstanceCreated[mCurrentDelegateCount] = handleOnInstanceCreated;
            mCurrentDelegateCount++;
            return true;
        }

        /// <summary>
        /// While loaded, each call serves exactly one waiter, the most recently added, and the call
        /// after the last waiter frees the slot. Example: three waiters are served over three
        /// updates, and the slot is cleared on the fourth.
        /// </summary>
        public void OnUpdate(float deltaTime)
        {
            if (this.IsEmpty())
                return;

            if (!this.isLoaded)
            {
                // The timeout is measured with Time.time, not the deltaTime argument, so it counts
                // from registration however often updates ran.
                if(Time.time >= this.mStartLoadingTime + LoadTimeOutLimit)
                {
                    this.Clear();
                }
                return;
            }

            if (this.mCurrentDelegateCount == 0)
            {
                this.Clear();
                return;
            }
            if (this.mHandleInstanceCreated[this.mCurrentDelegateCount - 1] != null)
            {
                GameObject assetOut = null;
                if (mHandleCreator != null)
                {
                    assetOut = mHandleCreator(mKey);
                }
                this.mHandleInstanceCreated[this.mCurrentDelegateCount - 1](assetOut);
            }
            // The top entry is popped even when it was null, so a null waiter cannot stall the
            // stack.
            this.mHandleInstanceCreated[this.mCurrentDelegateCount - 1] = null;
            this.mCurrentDelegateCount--;
        }
        /// <summary>
        /// Only a finished load with no error and a non-null asset marks the slot loaded; a failed
        /// load leaves it to time out.
        /// </summary>
        public void DelegateAssetLoaded(AssetCollectDepEx assetDep)
        {
            if (null == assetDep || !assetDep.isDone || assetDep._error || assetDep.GetAsset() == null)
                return;
            isLoaded = true;
        }
    }

    //取足够到加载到所有资源
    SInfo[] mWaittingLine = new SInfo[CSmallResourceLoadingWaiter.WaitingInfoMaxLimit];
    public CSmallResourceLoadingWaiter()
    {
    }

    /// <summary>
    /// Must run before Update, RegisterLoadingResource or IsResourceLoading, which read the pool
    /// without null checks.
    /// </summary>
    public void Init()
    {
        for (int ii = 0; ii < CSmallResourceLoadingWaiter.WaitingInfoMaxLimit; ++ii)
        {
            this.mWaittingLine[ii] = new SInfo();
            this.mWaittingLine[ii].Init();
        }
    }

    public void Update(float deltaTime)
    {
        for (int ii = 0; ii < WaitingInfoMaxLimit; ++ii)
        {
            if (mWaittingLine[ii].IsEmpty())
                continue;
            this.mWaittingLine[ii].OnUpdate(deltaTime);
        }
    }

    /// <summary>
    /// Returns false for an empty key, when no slot matches or is free, or when the chosen slot
    /// rejects the callback. On success the caller must later invoke loadComplete, since that is
    /// the only way the slot becomes loaded.
    /// </summary>
    public bool RegisterLoadingResource(string key, CreateInstaceFromAsset handleCreator, OnSmallResourceLoaded handleOnInstanceCreated, ref AssetCollectDepEx.AssetCollectDepComplete loadComplete)
    {
        if (string.IsNullOrEmpty(key))
        {
            return false;
        }

        SInfo info = null;
        int freeIndex = CSmallResourceLoadingWaiter.WaitingInfoMaxLimit;
        bool isFound = false;

        //查找列表，寻找是否需要的资源正在加载中
        for (int ii = CSmallResourceLoadingWaiter.WaitingInfoMaxLimit - 1; ii >= 0; --ii)
        {
            // The scan runs from the last slot down, so a match wins as soon as it is seen, and
            // freeIndex ends at the lowest free index. Full slots are skipped, so a further
            // request for a key whose slot is full opens a second slot with the same key.
            if (mWaittingLine[ii].IsFull())
                continue;

            if (mWaittingLine[ii].IsEmpty())
            {
                freeIndex = ii;
            }
            else if (mWaittingLine[ii].IsEqual(key))
            {
                info = mWaittingLine[ii];
                isFound = true;
                break;
            }
        }

        if (!isFound && freeIndex == CSmallResourceLoadingWaiter.WaitingInfoMaxLimit)
        {
            return false;
        }
        else
        {
            if (!isFound)
            {
                info = mWaittingLine[freeIndex];
            }
        }

        // Added before the slot accepts the callback, so it stays attached even if the
        // registration below then fails.
        loadComplete += info.DelegateAssetLoaded;

        bool bResult = false;
        if (info.IsEmpty())
        {
            bResult = info.LoadWaitingInfo(key, handleCreator, handleOnInstanceCreated);
            if (!bResult)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            // Joining an existing slot ignores handleCreator; this waiter's instance comes from
            // the first registration's creator.
            bResult = info.TryAddRequirer(handleOnInstanceCreated);
            if (!bResult)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
    /// <summary>
    /// True for any slot in use with the key, whether it is still waiting or already handing out
    /// instances.
    /// </summary>
    public bool IsResourceLoading(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return false;
        }

        for (int ii = 0; ii < CSmallResourceLoadingWaiter.WaitingInfoMaxLimit; ++ii)
        {
            if (mWaittingLine[ii].IsEmpty())
                continue;

            if (mWaittingLine[ii].IsEqual(key))
            {
                return true;
            }

        }
        return false;

    }
}
