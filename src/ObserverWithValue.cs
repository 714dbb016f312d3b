/// <summary>
/// Database observer that tells its handler the leaf's new and old values.
/// </summary>
public class ObserverWithValue : ZenraLix.IPropertyObserver
{
    public delegate void UpdateChanges(long newValue, long oldValue);
    public UpdateChanges OnUpdateChanges;

    public override void Update(int node)
    {
        if (OnUpdateChanges != null)
        {
            ZenraLix.DBRoot db = ZenraLix.DBRoot.GetInstance();
            OnUpdateChanges(db.GetValue64(node), db.GetOldValue64(node));
        }
    }

    public override void Clear()
    {
        OnUpdateChanges = null;
    }
}
