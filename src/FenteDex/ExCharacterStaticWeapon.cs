using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// The weapon of a character's model; Pos is where it is in the world.
    /// </summary>
    public class ExCharacterStaticWeapon : ExStaticWeapon
    {
        private Transform mHand;

        public ExCharacterStaticWeapon(Transform hand)
        {
            mHand = hand;
        }

        public Vector3 Pos
        {
            get
            {
                if (Object != null)
                {
                    return Object.transform.position;
                }
                return mHand == null ? Vector3.zero : mHand.position;
            }
        }
    }
}
