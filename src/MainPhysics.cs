/*
 * Turns off physics collisions between each pair of the User, SPC and Monster layers once this
 * component starts.
 */
using UnityEngine;



public class MainPhysics : MonoBehaviour 
{
	void Start () 
	{		
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("User"), LayerMask.NameToLayer("SPC"), true);
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("User"), LayerMask.NameToLayer("Monster"), true);
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("SPC"), LayerMask.NameToLayer("Monster"), true);
    }
}
