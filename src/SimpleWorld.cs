/*
 * Keeps one lazily created shared set of colliders that block navigation; DynRasterize adds or
 * removes one, and Blocks returns the live set itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The navigation world of the scene: the colliders that block it for now.
/// </summary>
public class SimpleWorld
{
    private static SimpleWorld msInstance;

    private HashSet<Collider> mBlocks = new HashSet<Collider>();

    public IEnumerable<Collider> Blocks
    {
        get { return mBlocks; }
    }

    public static SimpleWorld GetInstance()
    {
        if (msInstance == null)
        {
            msInstance = new SimpleWorld();
        }
        return msInstance;
    }

    public void DynRasterize(Collider collider, bool add)
    {
        if (collider == null)
        {
            return;
        }
        // The set holds each collider once, so adding it twice keeps one entry and removing an
        // absent one does nothing.
        if (add)
        {
            mBlocks.Add(collider);
        }
        else
        {
            mBlocks.Remove(collider);
        }
    }
}
