// Stand-in for UnityEngine.Matrix4x4: the client only keeps one as a field.
namespace UnityEngine
{
    public struct Matrix4x4
    {
    }
}
