// Stand-in for UnityEngine.Rigidbody: moves its transform directly; no forces are simulated.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }
}
