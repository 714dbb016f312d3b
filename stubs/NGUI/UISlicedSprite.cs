// Stand-in for NGUI's UISlicedSprite: a sprite drawn by its border, so pixel-perfect keeps its size.
public class UISlicedSprite : UISprite
{
    public override void MakePixelPerfect()
    {
        int w = width, h = height;
        base.MakePixelPerfect();
        if (border != UnityEngine.Vector4.zero)
        {
            SetDimensions(w, h);
        }
    }
}
