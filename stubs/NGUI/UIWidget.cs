// Stand-in for NGUI's UIWidget: keeps colour, alpha, depth, pivot and size as numbers; draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public int depth;
    public Pivot pivot = Pivot.Center;
    public int width = 100;
    public int height = 100;

    public float alpha { get { return color.a; } set { color.a = value; } }

    public Vector2 localSize { get { return new Vector2(width, height); } }

    /// <summary>Where the pivot lies in the widget, (0,0) bottom left to (1,1) top right.</summary>
    internal Vector2 pivotOffset
    {
        get
        {
            int p = (int)pivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
    }

    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

    void Start()
    {
        OnStart();
    }

    protected virtual void OnStart() { }

    public virtual void Update() { }
}
