using UnityEngine;

namespace SimpleAI.Navigation
{
    /// <summary>
    /// The path grid of a scene, on the scene's navigation object.
    /// </summary>
    public class PathGridComponent : MonoBehaviour
    {
    }
}
