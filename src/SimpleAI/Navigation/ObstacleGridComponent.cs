using UnityEngine;

namespace SimpleAI.Navigation
{
    /// <summary>
    /// The obstacle grid of a scene, on the scene's navigation object.
    /// </summary>
    public class ObstacleGridComponent : MonoBehaviour
    {
    }
}
