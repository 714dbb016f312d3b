/*
 * Tracks one main asset plus a fixed-size array of dependency assets as a group, counts a
 * reference on each member, and raises a completion event once every member reports done. A caller
 * builds a group with Create, assigns the main asset with SetAsset, sizes the slots with
 * SetDepSize, fills them with AddDep, then calls CreateEnd. DetectComplete does nothing before
 * CreateEnd. Each AssetComplete call re-runs the completion check. That check walks the members
 * and records failed ones in the error list. Once all members are done, it passes the main asset's
 * url to AssetManager and then raises the event; Clear later releases the references taken by
 * SetAsset and AddDep.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetCollectDepEx
{
    //主AssetSO
    protected AssetEx mAssetEx;
    //依赖的AssetSO
    protected AssetEx[] mDepAssets;
    //回调
    public delegate void AssetCollectDepComplete(AssetCollectDepEx assetCollectDep);
    /// <summary>
    /// Attached through Create and raised from DetectComplete once the group is finished, whether
    /// or not some member failed.
    /// </summary>
    public event AssetCollectDepComplete mLoadedCompleteHandler;
    //是否生成
    protected bool mFounded;
    /// <summary>
    /// Set only by CreateEnd; while false, DetectComplete returns at once, so members that finish
    /// early cannot end a group that is still being filled.
    /// </summary>
    protected int mRefCount;
    /// <summary>
    /// Copied onto each member whose reference count drops to zero or below in Clear.
    /// </summary>
    protected bool mRemoveQuickly;

    /// <summary>
    /// Realtime seconds since startup at construction, read through GetBeginTime; Time.timeScale
    /// does not affect this clock.
    /// </summary>
    protected float mBeginTime;
    
    public string url = string.Empty;

    /// <summary>
    /// Members that were done with a non-null error when JudgeError last saw them; an entry is
    /// removed again if a later check finds its error cleared.
    /// </summary>
    protected List<AssetEx> mErrorAssets = new List<AssetEx>();
    

    //参数
    protected List<System.Object> mParams = new List<System.Object>();
   
    public AssetCollectDepEx()
    {
        mBeginTime = Time.realtimeSinceStartup;
        mRemoveQuickly = false;
    }

    public bool RemoveQuickly
    {
        get
        {
            return mRemoveQuickly;
        }
        set
        {
            mRemoveQuickly = value;
        }
    }


    public List<System.Object> depParams
    {
        get
        {
            return mParams;
        }
        set
        {
            if (mParams != value)
            {
                mParams = value;
            }
        }
    }

    public int refCount
    {
        get { return mRefCount; }
        set
        {
            if (mRefCount != value)
            {
                mRefCount = value;
            }
        }
    }

    public float GetBeginTime()
    {
        return mBeginTime;
    }

    //创建一个依赖资源
    public static AssetCollectDepEx Create(AssetCollectDepComplete fun)
    {
        // The handler is attached before the object is returned, so it is already in place when
        // CreateEnd runs the first completion check.
        AssetCollectDepEx assetCollectDep = new AssetCollectDepEx();
        assetCollectDep.mLoadedCompleteHandler +=fun;
        return assetCollectDep;
    }

    //需要添加的依赖资源创建完成时，调用CreateEnd创建完成
    public void CreateEnd()
    {
        // The group must be marked as built before the check; if every member is already done, the
        // event fires from inside this call.
        mFounded = true;
        DetectComplete();
    }

    //依赖数量
    public int assetCount
    {
        get
        {
            // Counts the main asset as one plus every dependency slot, including slots still null;
            // a main asset with SetDepSize(3) gives 4.
            int count = 0;
            if (mAssetEx != null)
            {
                count++;
            }

            if (mDepAssets == null)
            {
                return count;
            }

            count += mDepAssets.Length;

            return count;
        }
    }
    //累计计算下载进度
    public float progress
    {
        get
        {
            // Each member adds its own progress divided by assetCount, so the result averages over
            // all slots. With the main asset at 1.0 and three deps at 0.5, 0.5 and 0, the sum is
            // 0.25 + 0.125 + 0.125 + 0 = 0.5. Null slots still count in the divisor but add
            // nothing.
            float progress = 0;
            int assetCount = this.assetCount;

            if (assetCount <= 0)
            {
                return 0f;
            }

            if (mAssetEx != null && mAssetEx.progress > 0f)
            {
                progress += mAssetEx.progress / assetCount;
            }

            if (mDepAssets == null)
            {
                return progress;
            }

            for (int i = 0; i < mDepAssets.Length; i++)
            {
                AssetEx assetSO = mDepAssets[i];
                if (assetSO == null)
                {
                    continue;
                }

                if (assetSO.progress > 0f)
                {
                    progress += assetSO.progress / assetCount;
                }
            }
            return progress;
        }
    }

    public int completeCount
    {
        get
        {
            // Null slots are skipped, so this count can stay below assetCount even after isDone
            // turns true.
            int count = 0;
            if (mAssetEx != null)
            {
                if (mAssetEx.isDone) count++;
            }

            if (mDepAssets == null)
            {
                return count;
            }

            for (int i = 0; i < mDepAssets.Length; i++)
            {
                AssetEx assetSO = mDepAssets[i];
                if (assetSO == null)
                {
                    continue;
                }

                if (assetSO.isDone) count++;
            }

            return count;
        }
    }

    //判断是否有Error
    public bool _error
    {
        get
        {
            // Reads the list that IsComplete fills through JudgeError, so it reflects only the
            // members checked so far. It logs the first failing asset's url and error and stops
            // there.
            foreach (AssetEx i in mErrorAssets)
            {
                if (i.error != null)
                {
                    ClientCommon.Log(i.url + " has some error: " + i.error);
                    return true;
                }
            }

            return false;
        }
    }

    //判断AssetDep中所有的Asset是否下载完成
    public bool isDone
    {
        get
        {
            // IsComplete also updates the error list as a side effect of this read.
            return IsComplete();
        }
    }

    public List<AssetEx> _errorAssets
    {
        get
        {
            return mErrorAssets;
        }
    }

    public bool Contains(AssetEx asset)
    {
        // AddDep relies on this check so that the same asset is never stored or counted twice
        // within one group.
        if (mAssetEx == asset)
        {
            return true;
        }

        if (mDepAssets == null)
        {
            return false;
        }

        for (int i = 0; i < mDepAssets.Length; i++)
        {
            AssetEx depSO = mDepAssets[i];
            if (asset == depSO)
            {
                return true;
            }
        }

        return false;
    }

    public void DownLoad()
    {
        return;
    }

    //加载所有依赖的Asset
    public void LoadAll()
    {
        // Only the dependency slots are asked to load; the main asset is not touched here.
        if (mDepAssets == null)
        {
            return;
        }

        for (int i = 0; i < mDepAssets.Length; i++)
        {
            AssetEx assetSO = mDepAssets[i];
            if (assetSO == null)
            {
                continue;
            }

            assetSO.LoadAll();
        }
    }
    
    //检测是否完成
    public void DetectComplete()
    {
        if (!mFounded)
        {
            return;
        }

        // This check also refreshes mErrorAssets, which _error reads below.
        if (!IsComplete())
        {
            return;
        }

        // The main asset must have been set through SetAsset before the group completes, because
        // its url is read here before any subscriber runs.
        AssetManager.instance.OnAssetDepDownloaded(mAssetEx.url,this);

        if (mLoadedCompleteHandler == null)
        {
            return;
        }

        // Subscribers get the same call on success and on failure; they can read _error or
        // _errorAssets to tell the two apart.
        if (!_error)
        {
            mLoadedCompleteHandler(this);
        }
        else
        {
            mLoadedCompleteHandler(this);
        }
    }

    //AssetSO下载完成
    public void AssetComplete(AssetEx assetSO)
    {
        // The argument is not used; any member finishing triggers a full re-check of the group.
        DetectComplete();
    }

    //判断是不是完成了
    private bool IsComplete()
    {
        // Returns false at the first member that is not done, so members after it are not
        // error-checked in that pass. With deps A done, B loading and C done, only the main asset
        // and A are judged.
        if (mAssetEx != null)
        {
            if (mAssetEx.isDone)
            {
                JudgeError(mAssetEx);
            }
            else
            {
                return false;
            }
        }

        if (mDepAssets == null)
        {
            return true;
        }

        for (int i = 0; i < mDepAssets.Length; i++)
        {
            AssetEx assetSO = mDepAssets[i];
            if (assetSO == null)
            {
                continue;
            }

            if (assetSO.isDone)
            {
                JudgeError(assetSO);
                continue;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    //判断下载的Asset是否有Error
    private void JudgeError(AssetEx assetSO)
    {
        if(assetSO == null)
        {
            return;
        }

        // Keeps mErrorAssets free of duplicates: an asset is added when its error is set and
        // removed when a later check finds it cleared.
        if (assetSO.error == null)
        {
            if (mErrorAssets.Contains(assetSO))
            {
                mErrorAssets.Remove(assetSO);
            }
        }
        else
        {
            if (!mErrorAssets.Contains(assetSO))
            {
                mErrorAssets.Add(assetSO);
            }
        }
    }

    public void Clear()
    {
        // Undoes the increments from SetAsset and AddDep, one per member; a member that reaches
        // zero or below gets this group's RemoveQuickly flag. The group's own fields are left as
        // they are.
        if (mAssetEx != null)
        {
            mAssetEx.refCount--;
            if (mAssetEx.refCount <= 0)
            {
                mAssetEx.RemoveQuickly = mRemoveQuickly;
            }
        }

        if (mDepAssets == null)
        {
            return; 
        }
        
        for (int i = 0; i < mDepAssets.Length; i++)
        {
            AssetEx assetSO = mDepAssets[i];
            if (assetSO == null)
            {
                continue;
            }

            assetSO.refCount--;
            if (assetSO.refCount <= 0)
            {
                assetSO.RemoveQuickly = mRemoveQuickly;
            }
        }
    
    }

    //设置主AssetSO
    public void SetAsset(AssetEx assetSO)
    {
        if (assetSO == null)
        {
            return;
        }

        // Each accepted call adds one reference, which Clear later removes.
        mAssetEx = assetSO;
        mAssetEx.refCount++;
    }

    //设置依赖Dep的数量
    public void SetDepSize(int length)
    {
        // A length of zero or less leaves the slot array as it was. A positive length always
        // allocates a fresh array, which drops the slots filled earlier.
        if (length <= 0)
        {
            return;
        }

        if (mDepAssets != null)
        {
            Debug.LogError(string.Empty);
        }

        mDepAssets = new AssetEx[length];
    }

    //添加Dep
    public void AddDep(AssetEx depSO, int index)
    {
        // A null asset, an unsized array or an index outside 0..Length-1 is ignored without
        // notice; an asset already in the group is neither stored again nor given another
        // reference.
        if (depSO == null)
        {
            return;
        }

        if (mDepAssets == null)
        {
            return;
        }

        if (index >= mDepAssets.Length || index < 0)
        {
            return;
        }

        bool isContains = Contains(depSO);
        if (!isContains)
        {
            mDepAssets[index] = depSO;
            depSO.refCount++;
        }
    }

    public AssetEx GetAsset()
    {
        return mAssetEx;
    }

    public AssetEx[] GetDeps()
    {
        return mDepAssets;
    }

    private void UnLoad(bool unloadAllLoadedObjects)
    {
        // Passes the flag on to the main asset and then to each non-null dependency in slot order.
        if (mAssetEx != null)
        {
            mAssetEx.UnLoad(unloadAllLoadedObjects);
        }

        if (mDepAssets == null)
        {
            return; 
        }

        for (int i = 0; i < mDepAssets.Length; i++)
        {
            AssetEx depSO = mDepAssets[i];
            if (depSO == null)
            {
                continue;
            }

            depSO.UnLoad(unloadAllLoadedObjects);
        }
    }

    public string ToDebugString()
    {
        // Appends url:isDone.error for each member present, with no separator between entries.
        System.Text.StringBuilderEx info = new System.Text.StringBuilderEx(128);
        if (mAssetEx != null)
        {
            info.AppendFormat("{0}:{1}.{2}", mAssetEx.url, mAssetEx.isDone, mAssetEx.error);
        }

        if (mDepAssets == null)
        {
            return info.ToString();
        }

        for (int i = 0; i < mDepAssets.Length; i++)
        {
            AssetEx depSO = mDepAssets[i];
            if (depSO == null)
            {
                continue;
            }
            info.AppendFormat("{0}:{1}.{2}", depSO.url, depSO.isDone, depSO.error);
        }
        return info.ToString();
    }
}
