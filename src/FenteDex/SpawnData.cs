/*
 * Records one model load. Status goes to READY when OnLoadComplete stores the object, and every
 * registered handler is then called. Destroy removes the object but keeps the handlers, while
 * Reset drops both the object and the handlers without destroying anything.
 */
using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// The loading of an entity's model: its status, the object once loaded, and the handlers
    /// told when the load completes.
    /// </summary>
    public class SpawnData
    {
        /// <summary>
        /// READY is set only by OnLoadComplete; NONE is set by Destroy and Reset.
        /// </summary>
        public enum SpawnStatus
        {
            NONE = 0,
            LOADING,
            READY,
        }

        public delegate void LoadComplete();

        public SpawnStatus Status = SpawnStatus.NONE;
        protected GameObject mObject;
        private LoadComplete mOnLoadComplete;

        public void RegisterLoadCompleteEvent(LoadComplete handler)
        {
            // A multicast delegate, so registering the same handler twice calls it twice.
            mOnLoadComplete += handler;
        }

        public void UnRegisterLoadCompleteEvent(LoadComplete handler)
        {
            mOnLoadComplete -= handler;
        }

        /// <summary>
        /// The object and status are stored before the handlers run, so a handler that calls
        /// Generate gets the new object.
        /// </summary>
        protected void OnLoadComplete(GameObject obj)
        {
            mObject = obj;
            Status = SpawnStatus.READY;
            if (mOnLoadComplete != null)
            {
                mOnLoadComplete();
            }
        }

        public GameObject Generate()
        {
            return mObject;
        }

        /// <summary>
        /// Handlers stay registered, so a later load tells them again.
        /// </summary>
        public void Destroy()
        {
            if (mObject != null)
            {
                Object.Destroy(mObject);
            }
            mObject = null;
            Status = SpawnStatus.NONE;
        }

        /// <summary>
        /// Only forgets the object and does not destroy it, so whoever took the object now owns it.
        /// </summary>
        public void Reset()
        {
            mObject = null;
            mOnLoadComplete = null;
            Status = SpawnStatus.NONE;
        }
    }
}
