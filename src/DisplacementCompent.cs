/*
 * Slides the object's local position in a straight line from its Awake position to the Init target
 * over half a second, then snaps there and removes itself.
 */
using UnityEngine;
using FenteDex;

class DisplacementCompent : MonoBehaviour
{
    const float mTime = 0.5f;

    Vector3 mTargetPos;

    Vector3 mOriginalPos;

    float mBeginTime;
    void Awake()
    {
        mOriginalPos = gameObject.transform.localPosition;
        mBeginTime = Time.time;
    }

    /// <summary>
    /// Call right after adding the component; until then the target is the zero vector.
    /// </summary>
    public void Init(Vector3 targetPos)
    {
        mTargetPos = targetPos;
    }

	void Update ()
    {
        if ((Time.time - mBeginTime) > mTime)
        {
            gameObject.transform.localPosition = mTargetPos;
            Destroy(this);
        }
        else
        {
            // For example, 0.25 s after Awake the object is at the midpoint.
            gameObject.transform.localPosition = (mTargetPos - mOriginalPos) * (Time.time - mBeginTime) / mTime + mOriginalPos;
        }
	}
}
