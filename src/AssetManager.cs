/*
 * AssetManager keeps one AssetEx per path in mAssets and a list of loads not yet reported. Each
 * Update runs in a fixed order: start waiting loads up to the thread limit, Plain before Low;
 * report finished ones to their handlers, then to the dependency sets in mDeps; move sets created
 * since the last frame into mDeps and call CreateEnd; fire batches that are closed and fully done;
 * unload assets marked RemoveQuickly that have no references. The instance creates its own
 * GameObject, which is kept across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the client's asset bundles: one AssetEx per path, at most the download thread number at
/// a time, by priority. Each frame it reports finished loads to their handlers, to the
/// dependency sets that wait on them and to batches; a load's handlers run in a later frame than
/// the request, so a caller can still add its own.
/// </summary>
public class AssetManager : MonoBehaviour
{
    private static AssetManager mInst;
    /// <summary>
    /// Static, so the limit holds for the single manager; with the default of 1, one load is
    /// started at a time.
    /// </summary>
    private static int mDLThreadNum = 1;

    private Dictionary<string, AssetEx> mAssets = new Dictionary<string, AssetEx>();
    private List<AssetEx> mLoading = new List<AssetEx>();
    private List<AssetCollectDepEx> mNewDeps = new List<AssetCollectDepEx>();
    private List<AssetCollectDepEx> mDeps = new List<AssetCollectDepEx>();
    private List<BatchAssetEx> mBatches = new List<BatchAssetEx>();

    public static AssetManager instance
    {
        get
        {
            if (mInst == null)
            {
                GameObject go = new GameObject("AssetManager");
                DontDestroyOnLoad(go);
                mInst = go.AddComponent<AssetManager>();
            }
            return mInst;
        }
    }

    public static void SetDLThreadNum(int num)
    {
        mDLThreadNum = num;
    }

    public int GetDLThreadNum()
    {
        return mDLThreadNum;
    }

    public AssetEx GetAsset(string url, AssetEx.LoadComplete fun, AssetPRI pri)
    {
        return GetAsset(url, fun, AssetEx.AssetType.AssetType_AssetBundle, pri);
    }

    /// <summary>
    /// The asset of that path, loaded once; fun runs when it is done (also when it already is).
    /// </summary>
    public AssetEx GetAsset(string url, AssetEx.LoadComplete fun, AssetEx.AssetType type, AssetPRI pri)
    {
        if (string.IsNullOrEmpty(url))
            return null;
        AssetEx asset;
        // A second request for the same path gets the cached asset; the type and priority of the
        // first request stay.
        if (!mAssets.TryGetValue(url, out asset))
        {
            asset = new AssetEx(url, type, pri);
            mAssets.Add(url, asset);
        }
        if (fun != null)
            asset.mLoadComplete += fun;
        // An asset that already finished is added again, so the next Update finds it started and
        // done and runs the new handler then.
        if (!mLoading.Contains(asset))
            mLoading.Add(asset);
        return asset;
    }

    /// <summary>The asset at url and the assets it needs, reported together to fun.</summary>
    public AssetCollectDepEx GetCollectDepAsset(string url, string[] deps, AssetCollectDepEx.AssetCollectDepComplete fun, AssetPRI pri)
    {
        return GetCollectDepAsset(url, AssetEx.AssetType.AssetType_AssetBundle, deps, fun, pri);
    }

    public AssetCollectDepEx GetCollectDepAsset(string url, AssetEx.AssetType type, string[] deps, AssetCollectDepEx.AssetCollectDepComplete fun, AssetPRI pri)
    {
        AssetCollectDepEx dep = AssetCollectDepEx.Create(fun);
        dep.url = url;
        dep.SetAsset(GetAsset(url, null, type, pri));
        if (deps != null)
        {
            dep.SetDepSize(deps.Length);
            for (int i = 0; i < deps.Length; i++)
                dep.AddDep(GetAsset(deps[i], null, pri), i);
        }
        // The set is only moved into mDeps by Update after that frame's reporting pass, so it
        // receives AssetComplete calls from a later frame on.
        mNewDeps.Add(dep);
        return dep;
    }

    public BatchAssetEx CreateBatchAsset(BatchAssetEx.BatchComplete fun)
    {
        BatchAssetEx batch = new BatchAssetEx();
        batch.mComplete = fun;
        mBatches.Add(batch);
        return batch;
    }

    public AssetCollectDepEx AddAsset2Batch(BatchAssetEx batch, string url, string[] deps, AssetPRI pri)
    {
        AssetCollectDepEx dep = GetCollectDepAsset(url, deps, null, pri);
        batch.mDeps.Add(dep);
        return dep;
    }

    /// <summary>A dependency set that reported completion waits on nothing more.</summary>
    public void OnAssetDepDownloaded(string url, AssetCollectDepEx dep)
    {
        mDeps.Remove(dep);
    }

    void Update()
    {
        // Finished loads that are still in the list count as running here, because they are only
        // removed further down.
        int running = 0;
        foreach (AssetEx a in mLoading)
        {
            if (a.started)
                running++;
        }
        // Priorities are tried in enum order. Example: limit 1, nothing running, one Low and one
        // Plain waiting; the Plain pass starts its asset, running becomes 1, and the Low asset
        // waits.
        for (AssetPRI pri = AssetPRI.DownloadPRI_Plain; pri <= AssetPRI.DownloadPRI_Low; pri++)
        {
            foreach (AssetEx a in mLoading)
            {
                // This break only leaves the inner loop; every later priority pass breaks at once
                // as well.
                if (running >= mDLThreadNum)
                    break;
                if (!a.started && a.mPRI == pri)
                {
                    a.Start();
                    running++;
                }
            }
        }

        // Iterates over a copy, because handlers may call GetAsset, which adds to mLoading.
        foreach (AssetEx a in mLoading.ToArray())
        {
            if (!a.started || !a.isDone)
                continue;
            mLoading.Remove(a);
            AssetEx.LoadComplete fun = a.mLoadComplete;
            // Cleared before the call, so a handler that requests the same path again is queued
            // for a later report, not run twice now.
            a.mLoadComplete = null;
            if (fun != null)
                fun(a);
            foreach (AssetCollectDepEx dep in mDeps.ToArray())
            {
                // Checked again because an earlier AssetComplete may already have removed this set
                // through OnAssetDepDownloaded.
                if (mDeps.Contains(dep) && dep.Contains(a))
                    dep.AssetComplete(a);
            }
        }

        AssetCollectDepEx[] founded = mNewDeps.ToArray();
        mNewDeps.Clear();
        foreach (AssetCollectDepEx dep in founded)
        {
            mDeps.Add(dep);
            dep.CreateEnd();
        }

        foreach (BatchAssetEx batch in mBatches.ToArray())
        {
            // A batch fires only after FoundComplete; a closed batch with no loads fires at once,
            // since 0 equals 0.
            if (batch.mFounded && batch.completeCount == batch.assetCount)
            {
                mBatches.Remove(batch);
                if (batch.mComplete != null)
                    batch.mComplete(batch);
            }
        }

        List<string> removed = new List<string>();
        foreach (KeyValuePair<string, AssetEx> kv in mAssets)
        {
            // refCount is only read here; callers must keep it up to date. Unload(false) keeps
            // objects already taken from the bundle.
            if (kv.Value.RemoveQuickly && kv.Value.refCount <= 0 && !mLoading.Contains(kv.Value))
            {
                kv.Value.UnLoad(false);
                removed.Add(kv.Key);
            }
        }
        // Removed after the loop, because a dictionary cannot change while it is being enumerated.
        foreach (string url in removed)
            mAssets.Remove(url);
    }
}
