/*
 * Spins target, or this object when target is empty, about the parent's Y axis while it is dragged
 * through NGUI.
 */
using UnityEngine;

[AddComponentMenu("NGUIEx/Other/Spin With Mouse")]
public class SpinWithMouse : MonoBehaviour
{
    private Transform mTrans;
    public Transform target;
    public float speed = 1f;

    private void OnDrag(Vector2 delta)
    {
        // Clearing the click notification stops a drag from also counting as a click. A drag of 10
        // pixels right at speed 1 turns by -5 degrees.
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
        if ((target != null))
        {
            this.target.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * this.speed, 0f) * this.target.localRotation;
        }
        else
        {
            this.mTrans.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * this.speed, 0f) * this.mTrans.localRotation;
        }
    }

    private void Start()
    {
        this.mTrans = base.transform;
    }
}
