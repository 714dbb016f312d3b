using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// A prefab of effect engines (camera shake, camera wander...) that plays for the user: the
    /// engines run when the user's entity is the one that plays it.
    /// </summary>
    public class SpecialEffect
    {
        private string mPrefab;
        private GameObject mObject;

        public SpecialEffect(string prefab)
        {
            mPrefab = prefab;
        }

        private static bool IsUser(uint datasetId)
        {
            UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
            return user != null && user.GetDatasetId() == datasetId;
        }

        public void Play(uint datasetId)
        {
            if (!IsUser(datasetId))
            {
                return;
            }
            if (mObject == null)
            {
                GameObject prefab = Resources.Load(mPrefab) as GameObject;
                mObject = prefab == null ? null : Object.Instantiate(prefab) as GameObject;
            }
            if (mObject != null)
            {
                foreach (SPEBaseEngine engine in mObject.GetComponents<SPEBaseEngine>())
                {
                    engine.Play();
                }
            }
        }

        public void Stop(uint datasetId)
        {
            if (mObject == null || !IsUser(datasetId))
            {
                return;
            }
            foreach (SPEBaseEngine engine in mObject.GetComponents<SPEBaseEngine>())
            {
                engine.Stop();
            }
        }
    }
}
