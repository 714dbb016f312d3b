/*
 * Adapts a database property observer into a parameterless callback: Update calls OnUpdateChanges
 * when set and ignores the node, and Clear detaches it.
 */
namespace FenteDex
{
    public class SpecialPropertyDBObserver : ZenraLix.IPropertyObserver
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


}
