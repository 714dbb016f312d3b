// Stand-in for UnityEngine.Collision and ContactPoint: what a contact reports; nothing simulates contacts.
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public ContactPoint[] contacts = new ContactPoint[0];
        public Vector3 relativeVelocity;
    }
}
