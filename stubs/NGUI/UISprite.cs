// Stand-in for NGUI's UISprite: keeps its atlas, sprite name and fill; sizes come from the atlas data.
using UnityEngine;

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
    public float fillAmount = 1f;

    public Material material { get { return atlas != null ? atlas.spriteMaterial : null; } }

    UISpriteData GetAtlasSprite()
    {
        return atlas != null ? atlas.GetSprite(spriteName) : null;
    }

    /// <summary>Left, bottom, right and top border of the sprite, from the atlas data.</summary>
    public Vector4 border
    {
        get
        {
            UISpriteData sd = GetAtlasSprite();
            return sd == null ? Vector4.zero : new Vector4(sd.borderLeft, sd.borderBottom, sd.borderRight, sd.borderTop);
        }
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sd = GetAtlasSprite();
        if (sd != null)
        {
            width = sd.width + sd.paddingLeft + sd.paddingRight;
            height = sd.height + sd.paddingTop + sd.paddingBottom;
        }
    }
}
