using UnityEngine;

/// <summary>
/// GM: marks the obstacles of the navigation world with an object each, sized as its bounds.
/// </summary>
public static class MarkObs
{
    public static void DrawMapCube()
    {
        foreach (Collider collider in SimpleWorld.GetInstance().Blocks)
        {
            GameObject cube = new GameObject("ObsCube");
            cube.transform.position = collider.bounds.center;
            cube.transform.localScale = collider.bounds.size;
        }
    }
}
