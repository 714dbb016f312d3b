using System.Collections.Generic;

/// <summary>
/// Unused objects kept by name to be taken again, at most a number per name; past the total
/// limit Update lets the oldest go, one a call, through the releaser.
/// </summary>
public class ObjectCachePool
{
    public class CacheReleaser
    {
        public delegate void ReleaseDelegate(object obj);
        private ReleaseDelegate mRelease;

        public void RegisterRelease(ReleaseDelegate fun)
        {
            mRelease = fun;
        }

        public void Release(object obj)
        {
            if (mRelease != null)
                mRelease(obj);
        }
    }

    private CacheReleaser mReleaser;
    private int mMaxPerName;
    private int mMaxTotal;
    private Dictionary<string, List<object>> mCaches = new Dictionary<string, List<object>>();
    private List<string> mOrder = new List<string>();

    public ObjectCachePool(CacheReleaser releaser, int maxPerName, int maxTotal)
    {
        mReleaser = releaser;
        mMaxPerName = maxPerName;
        mMaxTotal = maxTotal;
    }

    /// <summary>False when the name has its full number already.</summary>
    public bool AddCache(string name, object obj)
    {
        List<object> list;
        if (!mCaches.TryGetValue(name, out list))
            mCaches[name] = list = new List<object>();
        if (list.Count >= mMaxPerName)
            return false;
        list.Add(obj);
        mOrder.Add(name);
        return true;
    }

    public object TryHitCache(string name)
    {
        List<object> list;
        if (!mCaches.TryGetValue(name, out list) || list.Count == 0)
            return null;
        object obj = list[list.Count - 1];
        list.RemoveAt(list.Count - 1);
        mOrder.RemoveAt(mOrder.LastIndexOf(name));
        return obj;
    }

    public int GetFreeCacheCount(string name)
    {
        List<object> list;
        return mCaches.TryGetValue(name, out list) ? list.Count : 0;
    }

    /// <summary>Lets count objects of the name go, the oldest first.</summary>
    public void ShrinkCache(string name, int count)
    {
        List<object> list;
        if (!mCaches.TryGetValue(name, out list))
            return;
        for (; count > 0 && list.Count > 0; count--)
        {
            object obj = list[0];
            list.RemoveAt(0);
            mOrder.Remove(name);
            mReleaser.Release(obj);
        }
    }

    public void ClearCache(string name)
    {
        ShrinkCache(name, GetFreeCacheCount(name));
    }

    public void ClearAllCache()
    {
        foreach (string name in new List<string>(mCaches.Keys))
            ClearCache(name);
    }

    public void Update()
    {
        if (mOrder.Count > mMaxTotal)
            ShrinkCache(mOrder[0], 1);
    }
}
