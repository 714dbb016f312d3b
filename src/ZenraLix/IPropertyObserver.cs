namespace ZenraLix
{
    /// <summary>
    /// Watches a leaf or a branch of the server database; Update gets the handle it watches.
    /// </summary>
    public abstract class IPropertyObserver
    {
        public abstract void Update(int node);

        public virtual void Clear()
        {
        }
    }
}
