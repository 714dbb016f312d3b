/*
 * Declares a source that samples terrain height at a world position.
 */
using UnityEngine;

namespace SimpleAI.Navigation
{
    public interface IHeightmap
    {
        float SampleHeight(Vector3 position);
    }
}
