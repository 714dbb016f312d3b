// Stand-in for NGUI's UIAtlas: the sprite list and material of an atlas, as data.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
    public Material spriteMaterial;

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        for (int i = 0; i < spriteList.Count; i++)
        {
            if (spriteList[i] != null && spriteList[i].name == name)
            {
                return spriteList[i];
            }
        }
        return null;
    }
}
