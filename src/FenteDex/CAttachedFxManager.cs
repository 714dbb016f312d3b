/*
 * Recycles AttachedFX objects: create pops a freed object or makes a new one, and destroy resets
 * the object before pushing it back. Null is ignored.
 */
using System.Collections.Generic;

namespace FenteDex
{
    /// <summary>
    /// Pool of attached effects.
    /// </summary>
    public class CAttachedFxManager : Singleton<CAttachedFxManager>
    {
        private Stack<AttachedFX> mFree = new Stack<AttachedFX>();

        public AttachedFX CreateAttachedFx()
        {
            return mFree.Count > 0 ? mFree.Pop() : new AttachedFX();
        }

        public void DestroyAttachedFx(AttachedFX fx)
        {
            if (fx != null)
            {
                fx.Reset();
                mFree.Push(fx);
            }
        }
    }
}
