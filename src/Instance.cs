using UnityEngine;

/// <summary>
/// The game object that a pooled info (an audio info) stands for: cast onto an object, uncast
/// to let it go again.
/// </summary>
public class Instance : IPooledObjSupporter
{
    public GameObject InstanceObject;

    public virtual void Reset()
    {
    }

    /// <summary>Takes go; the object held before is destroyed when destroyOldObject.</summary>
    public virtual void Cast(GameObject go, bool destroyOldObject = true)
    {
        if (destroyOldObject && InstanceObject != null && InstanceObject != go)
            Object.Destroy(InstanceObject);
        InstanceObject = go;
    }

    /// <summary>Lets the object go and returns it.</summary>
    public virtual GameObject UnCast()
    {
        GameObject go = InstanceObject;
        InstanceObject = null;
        return go;
    }

    /// <summary>Takes go and returns the object held before, left as it is.</summary>
    public GameObject ReplaceInstanceObject(GameObject go)
    {
        GameObject old = InstanceObject;
        InstanceObject = go;
        return old;
    }
}
