/// <summary>
/// Database observer that tells its handler the id it was made with.
/// </summary>
public class ObserverWithID : ZenraLix.IPropertyObserver
{
    public delegate void UpdateChangeds(int key);

    public UpdateChangeds OnUpdateChanges;
    private int mID;

    public ObserverWithID(int id)
    {
        mID = id;
    }

    public override void Update(int node)
    {
        if (OnUpdateChanges != null)
        {
            OnUpdateChanges(mID);
        }
    }

    public override void Clear()
    {
        OnUpdateChanges = null;
    }
}
