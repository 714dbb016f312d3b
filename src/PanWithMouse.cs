/*
 * Tilts this object toward the mouse around the rotation captured in Start. The cursor's offset
 * from screen centre sets a target of up to degrees.x of yaw and degrees.y of pitch, eased in each
 * frame.
 */
using UnityEngine;

[AddComponentMenu("NGUIEx/Other/Pan With Mouse")]
public class PanWithMouse : MonoBehaviour
{
    private Transform mTrans;
    private Quaternion mStart;
    public Vector2 degrees = new Vector2(5f, 3f);
    public float range = 1f;
    private Vector2 mRot = Vector2.zero;

    private void Start()
    {
        this.mTrans = base.transform;
        this.mStart = this.mTrans.localRotation;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        Vector3 mousePosition = Input.mousePosition;
        float halfWidth = Screen.width * 0.5f;
        float halfHeight = Screen.height * 0.5f;
        if (this.range < 0.1f)
        {
            this.range = 0.1f;
        }
        // The offset is normalized to -1..1 and divided by range, so a smaller range saturates
        // sooner. With range 0.5, a cursor at three quarters of the width gives 1. Each frame the
        // lerp closes 5×deltaTime of the gap.
        float x = Mathf.Clamp(((mousePosition.x - halfWidth) / halfWidth) / this.range, -1f, 1f);
        float y = Mathf.Clamp(((mousePosition.y - halfHeight) / halfHeight) / this.range, -1f, 1f);
        this.mRot = Vector2.Lerp(this.mRot, new Vector2(x, y), deltaTime * 5f);
        this.mTrans.localRotation = this.mStart * Quaternion.Euler(-this.mRot.y * this.degrees.y, this.mRot.x * this.degrees.x, 0f);
    }
}
