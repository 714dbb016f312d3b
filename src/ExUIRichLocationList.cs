/*
 * Keeps an insertion-ordered list of distinct, non-empty location names wrapped in
 * ExUIRichLocation objects. Entries can be looked up by name or index, and the first and last
 * entries can be read directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExUIRichLocationList
{
    private List<ExUIRichLocation> mLocationList = new List<ExUIRichLocation>();

    public ExUIRichLocationList()
    {

    }

    public bool Init()
    {
        return true;
    }

    public void Free()
    {
        mLocationList.Clear();
    }

    /// <summary>
    /// Returns false, leaving the list unchanged, for a null or empty name, for a name already
    /// matched by EqualTo, or when the new location's Init fails.
    /// </summary>
    public bool AddLocation(string location)
    {
        if ( location == null || location.Length < 1 )
        {
            return false;
        }

        ExUIRichLocation newLocation = GetLocation(location);
        if ( newLocation != null )
        {
            return false;
        }

        newLocation = new ExUIRichLocation();
        if ( !newLocation.Init() )
        {
            newLocation = null;
            return false;
        }

        newLocation.SetLocation(location);

        mLocationList.Add(newLocation);

        return true;
    }

    public int GetCount()
    {
        return mLocationList.Count;
    }

    /// <summary>
    /// Searches linearly and returns the first entry whose EqualTo accepts the name, or null if
    /// none does.
    /// </summary>
    public ExUIRichLocation GetLocation(string location)
    {
        for ( int i = 0; i < mLocationList.Count; ++i )
        {
            ExUIRichLocation curLocation = mLocationList[i];
            if ( curLocation.EqualTo(location) )
            {
                return curLocation;
            }
        }

        return null;
    }

    /// <summary>
    /// An index that is negative or at least the count returns null instead of throwing.
    /// </summary>
    public ExUIRichLocation GetLocation(int nLocationIndex)
    {
        if ( nLocationIndex < 0 )
        {
            return null;
        }

        if ( nLocationIndex >= mLocationList.Count )
        {
            return null;
        }

        return mLocationList[nLocationIndex];
    }

    /// <summary>
    /// GetHead and GetTail return null on an empty list. With one entry, both return that entry.
    /// </summary>
    public ExUIRichLocation GetHead()
    {
        if ( mLocationList.Count < 1 )
        {
            return null;
        }

        return mLocationList[0];
    }

    public ExUIRichLocation GetTail()
    {
        if ( mLocationList.Count < 1 )
        {
            return null;
        }

        return mLocationList[mLocationList.Count - 1];
    }
}
