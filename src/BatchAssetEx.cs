using System.Collections.Generic;

/// <summary>
/// A set of asset loads reported together: once FoundComplete has closed it and every load is
/// done, AssetManager calls its handler once.
/// </summary>
public class BatchAssetEx
{
    public delegate void BatchComplete(BatchAssetEx batch);

    public BatchComplete mComplete;
    public List<AssetCollectDepEx> mDeps = new List<AssetCollectDepEx>();
    public bool mFounded;
    public int refCount;

    public void FoundComplete()
    {
        mFounded = true;
    }

    public int assetCount
    {
        get { return mDeps.Count; }
    }

    public int completeCount
    {
        get
        {
            int n = 0;
            foreach (AssetCollectDepEx dep in mDeps)
            {
                if (dep.isDone)
                    n++;
            }
            return n;
        }
    }
}
