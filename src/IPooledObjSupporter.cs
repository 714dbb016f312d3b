/// <summary>An object ObjectPool lends: Reset makes it as new when it comes back.</summary>
public interface IPooledObjSupporter
{
    void Reset();
}
