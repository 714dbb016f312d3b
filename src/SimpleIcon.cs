/*
 * Sets a sprite's atlas and sprite name, applying again once the atlas load completes, and
 * releases the atlas count when the icon is cleared.
 */
using UnityEngine;

//单张图标：图集用名字从UIResourceManager取，还在加载时加载完再设置
public class SimpleIcon : MonoBehaviour
{
	public UISprite mSprite;

	private string mAtlasName;
	private string mSpriteName;

	void Awake()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
	}

	public void SetIcon(string atlasName, string spriteName)
	{
		mAtlasName = atlasName;
		mSpriteName = spriteName;
		// OnLoaded is handed to the atlas lookup. It applies again with no callback, so it cannot
		// chain further.
		Apply(OnLoaded);
	}

	private void OnLoaded(AssetCollectDepEx assetDep)
	{
		// A ClearIcon before the load finishes sets the name to null, so a late callback does
		// nothing.
		if (mSpriteName != null) Apply(null);
	}

	private void Apply(AssetCollectDepEx.AssetCollectDepComplete loaded)
	{
		if (mSprite == null || string.IsNullOrEmpty(mAtlasName))
		{
			return;
		}
		UIAtlas atlas = UIResourceManager.instance.GetAtlasResource(mAtlasName, mSprite, loaded);
		if (atlas != null)
		{
			mSprite.atlas = atlas;
			mSprite.spriteName = mSpriteName;
		}
		mSprite.gameObject.SetActive(true);
	}

	public void ClearIcon()
	{
		mSpriteName = null;
		if (mSprite != null)
		{
			if (mSprite.atlas != null && mAtlasName != null) UIResourceManager.instance.ReduceAtlasCount(mSprite, mAtlasName);
			mSprite.atlas = null;
			mSprite.spriteName = string.Empty;
		}
		mAtlasName = null;
	}
}
