/*
 * Declares something that yields a navigation goal position for a given start point.
 */
using UnityEngine;

namespace SimpleAI.Navigation
{
    public interface INavTarget
    {
        Vector3 GetNavTargetPosition(Vector3 startPos);
    }
}
