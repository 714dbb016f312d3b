/*
 * Wraps one GameObject and looks up its CharacterController, BoxCollider and Animation once, when
 * it is constructed. Each accessor checks for a missing object and falls back to a neutral value
 * (zero position, scale 1, null transform or bone, unknown bone id) instead of throwing. Bones are
 * the object's direct children, and GetBoneByID and GetBoneIDByName use the same child index, so
 * an id from one works in the other.
 */
using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// The engine object of an entity: its GameObject and the components the client looks up on
    /// it.
    /// </summary>
    public class EntityInstance
    {
        public GameObject InstanceObject;
        public CharacterController CharacterController;
        public BoxCollider Boxcollider;
        public Animation ObjAnimation;

        public EntityInstance(GameObject obj)
        {
            InstanceObject = obj;
            // Components are looked up only here, so any added to the object later stay null in
            // these fields.
            if (obj != null)
            {
                CharacterController = obj.GetComponent<CharacterController>();
                Boxcollider = obj.GetComponent<BoxCollider>();
                ObjAnimation = obj.GetComponent<Animation>();
            }
        }

        public Vector3 Pos
        {
            get { return InstanceObject == null ? Vector3.zero : InstanceObject.transform.position; }
            set
            {
                if (InstanceObject != null)
                {
                    InstanceObject.transform.position = value;
                }
            }
        }

        /// <summary>
        /// The object's uniform scale.
        /// </summary>
        public float scale
        {
            // Reads only the x axis; the setter writes all three axes alike, so scale = 2 gives
            // (2, 2, 2) and reads back as 2.
            get { return InstanceObject == null ? 1f : InstanceObject.transform.localScale.x; }
            set
            {
                if (InstanceObject != null)
                {
                    InstanceObject.transform.localScale = Vector3.one * value;
                }
            }
        }

        public Transform GetTransform()
        {
            return InstanceObject == null ? null : InstanceObject.transform;
        }

        /// <summary>
        /// Gives the GameObject away: the instance no longer holds it.
        /// </summary>
        public GameObject UnCast()
        {
            GameObject obj = InstanceObject;
            // After this, Pos, scale and the bone calls all use their empty-object fallbacks, and
            // only the caller holds the object.
            InstanceObject = null;
            CharacterController = null;
            Boxcollider = null;
            ObjAnimation = null;
            return obj;
        }

        public Transform GetBoneByID(int id)
        {
            // The range check keeps GetChild from throwing; any id outside 0 to childCount - 1
            // gives null.
            if (InstanceObject == null || id < 0 || id >= InstanceObject.transform.childCount)
            {
                return null;
            }
            return InstanceObject.transform.GetChild(id);
        }

        /// <summary>
        /// The index of the child bone of that name below the object, or USER_BONE_UNKNOWN.
        /// </summary>
        public int GetBoneIDByName(string name)
        {
            if (InstanceObject != null)
            {
                Transform root = InstanceObject.transform;
                // Only direct children are searched and the first name match wins; deeper
                // descendants are never found.
                for (int i = 0; i < root.childCount; ++i)
                {
                    if (root.GetChild(i).name == name)
                    {
                        return i;
                    }
                }
            }
            return T3Sheets.NpcSheet.VisualBones.USER_BONE_UNKNOWN;
        }
    }
}
