/// <summary>
/// Database observer that calls OnUpdateChanges on every change it is told of.
/// </summary>
public class CommonObserver : ZenraLix.IPropertyObserver
{
    public delegate void UpdateChanges();
    public UpdateChanges OnUpdateChanges;

    public override void Update(int node)
    {
        if (OnUpdateChanges != null)
        {
            OnUpdateChanges();
        }
    }

    public override void Clear()
    {
        OnUpdateChanges = null;
    }
}
