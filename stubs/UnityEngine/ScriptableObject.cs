// Stand-in for UnityEngine.ScriptableObject: a data asset class of the scripts (read by AssetFiles).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
