using System.Collections.Generic;
using UnityEngine;
using SimpleAI.Planning;

namespace SimpleAI.Navigation
{
    public interface IPathRequestQuery
    {
        List<PathNode> GetSolutionPath();

        /// <summary>
        /// Gives the same solution as the overload above, as positions resolved through the given
        /// terrain instead of nodes.
        /// </summary>
        Vector3[] GetSolutionPath(IPathTerrain world);

        Vector3 GetStartPos();
        Vector3 GetGoalPos();

        // Convenience getters.
        IPathAgent GetPathAgent();

        // Has the search been performed?
        bool HasCompleted();

        // Was it a success, i.e. route found?
        bool HasSuccessfullyCompleted();

        // Was it a failure, i.e. route not found (yet)? (This allows like uh... multi-step algorithems)
        bool HasFailed();
    }
}
