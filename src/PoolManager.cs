/// <summary>
/// The shared object pools. The client only sets it up and empties it; no pool is kept in it.
/// </summary>
public class PoolManager
{
    private static PoolManager mInst = new PoolManager();
    public static PoolManager Instance { get { return mInst; } }

    public void Init()
    {
    }

    public void ClearAllCache(bool all)
    {
    }
}
