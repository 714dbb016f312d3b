using UnityEngine;

namespace SimpleAI.Navigation
{
    // Represents an object that wants to navigate on a PathTerrain.
    //
    // How the route is planned and how the travel is conducted is all
    // left up to the object; this is strictly an interface for
    // requesting a route. (Although most agent subclasses will probably encapsulate
    // some sort of path following implementation to help out.)
    //
    // I considered making this interface generic on the coordinate type (e.g. Vector3)
    // to avoid casting but it just complicates things when defining the CompleteRequest event.
	public interface IPathAgent
	{
	    // Required, and should return the position of the agent's feet (or as a non-biped,
        // whatever you want) so we know where to start pathing from and so on.
        //
        // The arg is just so we know what our goal is in case that is needed to know
        // predicting what the agent's nav-stance position will be.
        Vector3 GetPathAgentFootPos(Vector3 goalPos);

	    // Should provide a response to a succesful request from this agent---that is,
        // the request has found a valid route to the goal.
        //
        // This is useful for the main reason that it serves as a "route found" event to stop
        // the NavigationSystem's query blocking and return control to the agent.
        // 
        // NOTE:
        //      It is very important that implementations of this function DO NOT execute any blocking code,
        //      (e.g. an infinite loop or a really huge for loop) or deadlocks may occur when a query is being checked.
        void OnPathAgentRequestSucceeded(IPathRequestQuery request);

        // Similar to OnCompleteRequest but reports on an unsucessful request, i.e. a path
        // was not found.
        //
        // This is useful for the main reason that it serves as a "route NOT found" event to stop
        // the NavigationSystem's query blocking and return control to the agent.
        //
        // (This probably serves no use for most typical navigation systems.)
        // 
        // NOTE:
        //      It is very important that implementations of this function DO NOT execute any blocking code,
        //      (e.g. an infinite loop or a really huge for loop) or deadlocks may occur when a query is being checked.
        void OnPathAgentRequestFailed();
    }
}
