/*
 * Holds a GameObject and the ParticleSystem found on it at construction, and every member checks
 * for null first, so with no object or no particle system it does nothing and reads give 0, 0 or
 * Vector3.zero. AttachToWeapon parents the object and then places it at a local offset; Play
 * activates the object before starting the system.
 */
using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// A particle effect in the scene: its object and the particle system on it.
    /// </summary>
    public class ParticleInstance
    {
        public GameObject InstanceObject;
        private ParticleSystem mParticle;

        public ParticleInstance(GameObject obj)
        {
            InstanceObject = obj;
            // The particle system is looked up only here, so one added to the object later is not
            // seen.
            mParticle = obj == null ? null : obj.GetComponent<ParticleSystem>();
        }

        public float Duration
        {
            // Both timing values read 0 when the object has no ParticleSystem.
            get { return mParticle == null ? 0 : mParticle.duration; }
        }

        public float LifeTime
        {
            get { return mParticle == null ? 0 : mParticle.startLifetime; }
        }

        public bool Empty()
        {
            // Unity's == also treats a destroyed object as null, so this turns true once the
            // object is destroyed; an object with no particle system is not empty.
            return InstanceObject == null;
        }

        /// <summary>
        /// Pos and Rotate set world space; LocalPos and LocalRotate are relative to the parent.
        /// </summary>
        public Vector3 Pos
        {
            set { if (InstanceObject != null) InstanceObject.transform.position = value; }
        }

        public Vector3 LocalPos
        {
            get { return InstanceObject == null ? Vector3.zero : InstanceObject.transform.localPosition; }
            set { if (InstanceObject != null) InstanceObject.transform.localPosition = value; }
        }

        public Quaternion Rotate
        {
            set { if (InstanceObject != null) InstanceObject.transform.rotation = value; }
        }

        public Quaternion LocalRotate
        {
            set { if (InstanceObject != null) InstanceObject.transform.localRotation = value; }
        }

        public Vector3 Scale
        {
            set { if (InstanceObject != null) InstanceObject.transform.localScale = value; }
        }

        public int GetLayer()
        {
            return InstanceObject == null ? 0 : InstanceObject.layer;
        }

        public void SetLayer(int layer)
        {
            if (InstanceObject != null)
            {
                InstanceObject.layer = layer;
            }
        }

        public void Parent(Transform parent)
        {
            if (InstanceObject != null)
            {
                // Setting transform.parent keeps the world position, so any wanted offset must be
                // set afterwards.
                InstanceObject.transform.parent = parent;
            }
        }

        public void UnParent()
        {
            Parent(null);
        }

        public void AttachToWeapon(ExCharacterStaticWeapon weapon, Vector3 offset)
        {
            // When the weapon has no object the effect is unparented, so the offset ends up as a
            // world position.
            AttachToWeapon(weapon.Object == null ? null : weapon.Object.transform, offset);
        }

        public void AttachToWeapon(Transform weapon, Vector3 offset)
        {
            Parent(weapon);
            // The offset is applied after parenting so it is read relative to the weapon.
            LocalPos = offset;
        }

        public void Play()
        {
            if (InstanceObject != null)
            {
                // The object is activated first, since a particle system on an inactive object
                // does not play.
                InstanceObject.SetActive(true);
            }
            if (mParticle != null)
            {
                mParticle.Play();
            }
        }

        public void Stop()
        {
            if (mParticle != null)
            {
                // Stopping leaves the object active.
                mParticle.Stop();
            }
        }
    }
}
