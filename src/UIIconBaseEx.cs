/*
 * Sets an atlas sprite on a UISprite that the owner supplies through SetSprite, which must come
 * first. SetIcon releases the previous atlas, records the new names and tries at once; if the
 * atlas is not loaded yet, it registers OnLoaded to retry. Clear gives the atlas back and makes
 * any later callback do nothing.
 */
using UnityEngine;

/// <summary>
/// An icon on a sprite that the owner gives it: the atlas is taken from UIResourceManager, and
/// set once it has loaded.
/// </summary>
public class UIIconBaseEx
{
    private UISprite mSprite;
    private string mAtlas;
    private string mSpriteName;

    public void SetSprite(UISprite sprite)
    {
        mSprite = sprite;
    }

    public void SetIcon(string atlasName, string spriteName)
    {
        // Releases the previous atlas before taking the new one.
        Clear();
        if (mSprite == null || string.IsNullOrEmpty(atlasName))
        {
            return;
        }
        mAtlas = atlasName;
        mSpriteName = spriteName;
        OnLoaded(null);
    }

    private void OnLoaded(AssetCollectDepEx assetDep)
    {
        // After Clear, mAtlas is null, so a late callback returns here.
        if (mSprite == null || mAtlas == null)
        {
            return;
        }
        // Only the first try registers a callback. The callback's own call passes null, so it
        // never registers twice.
        UIAtlas atlas = UIResourceManager.instance.GetAtlasResource(mAtlas, mSprite, assetDep == null ? (AssetCollectDepEx.AssetCollectDepComplete)OnLoaded : null);
        if (atlas != null)
        {
            mSprite.atlas = atlas;
            mSprite.spriteName = mSpriteName;
        }
        // Shown even while its atlas is still loading.
        mSprite.gameObject.SetActive(true);
    }

    public void Clear()
    {
        if (mSprite != null && mSprite.atlas != null && mAtlas != null)
        {
            UIResourceManager.instance.ReduceAtlasCount(mSprite, mAtlas);
            mSprite.atlas = null;
        }
        mAtlas = null;
        mSpriteName = null;
    }

    public void SetDepth(int depth)
    {
        if (mSprite != null)
        {
            mSprite.depth = depth;
        }
    }

    public void SetGrey(bool grey)
    {
        if (mSprite != null)
        {
            mSprite.color = grey ? Color.gray : Color.white;
        }
    }
}
