// Stand-in for NGUI's UIPanel: keeps alpha, depth and clipping values; draws nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public int depth;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    /// <summary>Centre in x, y and size in z, w.</summary>
    public Vector4 clipRange;
    public Vector2 clipOffset;
    public Vector2 clipSoftness = new Vector2(4f, 4f);
}
