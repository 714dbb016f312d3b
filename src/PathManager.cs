using UnityEngine;

/// <summary>
/// Finds the way from one point of the map to another and hands it to OnFindWay. The scenes carry
/// no navigation grid, so the way is the straight line.
/// </summary>
public class PathManager
{
    public delegate void FindWay(Vector3[] path);

    private static PathManager msInstance;

    public FindWay OnFindWay;

    public static PathManager GetInstance()
    {
        if (msInstance == null)
        {
            msInstance = new PathManager();
        }
        return msInstance;
    }

    public void MoveToPosition(Vector3 from, Vector3 to)
    {
        if (OnFindWay != null)
        {
            OnFindWay(new Vector3[] { from, to });
        }
    }
}
