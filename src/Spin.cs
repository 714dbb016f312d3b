using UnityEngine;

/// <summary>
/// Spins the attached object at the specified speed.
/// </summary>

public class Spin : MonoBehaviour
{
    public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

    Rigidbody mRb;
    Transform mTrans;

    void Start ()
    {
        mTrans = transform;
        // Uses the legacy rigidbody shortcut. Whether a body is present decides between Update and
        // FixedUpdate.
        mRb = rigidbody;
    }

    void Update () { if (mRb == null) ApplyDelta(Time.deltaTime); }
    void FixedUpdate () { if (mRb != null) ApplyDelta(Time.deltaTime); }

    /// <summary>
    /// Apply the necessary adjustment to the rotation.
    /// </summary>

    public void ApplyDelta (float delta)
    {
        // Converts turns to degrees. For example, 0.1 rotations per second over 0.5 s is an 18°
        // step.
        delta *= 360f;
        Quaternion rot = Quaternion.Euler(rotationsPerSecond * delta);

        if (mRb == null)
        {
            // Multiplying on the right rotates about the object's own local axes.
            mTrans.rotation = mTrans.rotation * rot;
        }
        else
        {
            mRb.MoveRotation(mRb.rotation * rot);
        }
    }
}
