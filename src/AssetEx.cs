/*
 * Holds one load: a bundle is downloaded through WWW in the background, a Resources object is
 * loaded at once inside Start. The isDone getter polls the download and, the first time it is
 * finished, stores its bundle, error and byte size. Load, LoadAll and Instantiate call Start
 * first, so reading an asset starts its load, but they do not wait for a running download. UnLoad
 * puts the asset back to not started, so a later Start loads it again.
 */
using UnityEngine;

/// <summary>
/// One asset: a bundle of the client's data, by its path below the data folder (StreamingLoader
/// resolves it), or a Resources object by its path. AssetManager starts its download; what reads
/// it before that starts it at once.
/// </summary>
public class AssetEx
{
    public enum AssetType
    {
        AssetType_AssetBundle,
        AssetType_Resources,
    }

    public delegate void LoadComplete(AssetEx asset);

    public LoadComplete mLoadComplete;
    public AssetPRI mPRI;
    public int refCount;
    public bool RemoveQuickly;

    private string mUrl;
    private AssetType mType;
    private Object mResource;
    private WWW mWWW;
    private AssetBundle mBundle;
    private string mError;
    private bool mDone;

    public AssetEx(string url, AssetType type, AssetPRI pri)
    {
        mUrl = url;
        mType = type;
        mPRI = pri;
    }

    public string url { get { return mUrl; } }
    /// <summary>
    /// True while a download is pending or once any load has finished; after UnLoad both are
    /// cleared, so this is false again.
    /// </summary>
    public bool started { get { return mWWW != null || mDone; } }

    public void Start()
    {
        if (started)
            return;
        if (mType == AssetType.AssetType_AssetBundle)
        {
            mWWW = new WWW(StreamingLoader.GetResPath(mUrl));
            return;
        }
        mResource = Resources.Load(mUrl);
        // Loaded synchronously, so the asset is done at once; a missing object still counts as
        // done, only with an error.
        mError = mResource == null ? mUrl + " is not in Resources" : null;
        mDone = true;
    }

    public bool isDone
    {
        get
        {
            if (!mDone && mWWW != null && mWWW.isDone)
            {
                mError = mWWW.error;
                mBundle = mWWW.assetBundle;
                if (mError == null && mBundle == null)
                    mError = mUrl + " is no asset bundle";
                // The downloaded byte count; Resources loads leave size at 0.
                size = mWWW.bytes.Length;
                mDone = true;
            }
            return mDone;
        }
    }

    public float progress { get { return isDone ? 1f : mWWW != null ? mWWW.progress : 0f; } }
    public string error { get { return isDone ? mError : null; } }
    public int size { get; private set; }

    private AssetBundle Bundle()
    {
        Start();
        // Null while the download is still running, so Load then returns null instead of blocking.
        return isDone ? mBundle : null;
    }

    public Object Load(string name)
    {
        AssetBundle b = Bundle();
        return b == null ? null : b.Load(name);
    }

    public Object[] LoadAll()
    {
        AssetBundle b = Bundle();
        // A Resources asset is returned as a one-element array.
        return b != null ? b.LoadAll() : mResource != null ? new Object[] { mResource } : null;
    }

    /// <summary>A copy of the main asset (the bundle's, or the Resources object), named as it.</summary>
    public Object Instantiate()
    {
        AssetBundle b = Bundle();
        Object main = b != null ? b.mainAsset : mResource;
        if (main == null)
            return null;
        Object copy = Object.Instantiate(main);
        copy.name = main.name;
        return copy;
    }

    public void UnLoad(bool unloadAllLoadedObjects)
    {
        if (mBundle != null)
            mBundle.Unload(unloadAllLoadedObjects);
        mBundle = null;
        mResource = null;
        mWWW = null;
        // With mWWW null and mDone false, started turns false, so the next Start loads again; size
        // keeps its old value.
        mDone = false;
    }
}
