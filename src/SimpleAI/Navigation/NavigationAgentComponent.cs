using UnityEngine;

namespace SimpleAI.Navigation
{
    /// <summary>
    /// Marks an object that walks the navigation grid.
    /// </summary>
    public class NavigationAgentComponent : MonoBehaviour
    {
    }
}
