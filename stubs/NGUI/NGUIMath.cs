// Stand-in for NGUI's NGUIMath: the bounds of widgets, from their sizes and pivots.
using UnityEngine;

public static class NGUIMath
{
    /// <summary>The box around every active widget under trans, in trans's local space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        // Disabled widgets on active objects still count in this stub, unlike NGUI, which skips
        // them unless asked to consider inactive ones.
        UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0)
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }
        Bounds b = new Bounds();
        bool first = true;
        foreach (UIWidget w in widgets)
        {
            Vector2 offset = w.pivotOffset;
            float x0 = -offset.x * w.width;
            float y0 = -offset.y * w.height;
            Vector3[] corners =
            {
                new Vector3(x0, y0, 0f), new Vector3(x0, y0 + w.height, 0f),
                new Vector3(x0 + w.width, y0 + w.height, 0f), new Vector3(x0 + w.width, y0, 0f),
            };
            foreach (Vector3 c in corners)
            {
                Vector3 v = trans.InverseTransformPoint(w.transform.TransformPoint(c));
                if (first)
                {
                    b = new Bounds(v, Vector3.zero);
                    first = false;
                }
                else
                {
                    b.Encapsulate(v);
                }
            }
        }
        return b;
    }
}
