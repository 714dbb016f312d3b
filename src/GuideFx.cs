using System.Collections.Generic;
using UnityEngine;
using FenteDex;

/// <summary>
/// The guide to the teleports of the scene: it keeps their ground positions and points the user
/// to the nearest one not reached yet.
/// </summary>
public class GuideFx
{
    private const float ReachDistance = 2.0f;

    private List<Vector2> mDsts = new List<Vector2>();

    public Vector2? Target { get; private set; }

    public void Init()
    {
        mDsts.Clear();
        Target = null;
    }

    public void ReciveGuideDst(int x, int y)
    {
        mDsts.Add(new Vector2(x, y));
    }

    public void Update()
    {
        UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (user == null)
        {
            Target = null;
            return;
        }
        Vector3 pos = user.GetPosition();
        Vector2 here = new Vector2(pos.x, pos.z);
        Target = null;
        float min = float.MaxValue;
        for (int i = mDsts.Count - 1; i >= 0; --i)
        {
            float distance = (here - mDsts[i]).magnitude;
            if (distance < ReachDistance)
            {
                mDsts.RemoveAt(i);
            }
            else if (distance < min)
            {
                min = distance;
                Target = mDsts[i];
            }
        }
    }
}
