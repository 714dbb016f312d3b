// Stand-in for the client's null test on engine objects (not Unity's API); destroyed counts as null.
namespace UnityEngine
{
    public static class ObjectExtensions
    {
        public static bool IsNotNull(this Object obj) { return obj != null; }
    }
}
