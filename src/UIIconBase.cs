/*
 * Draws an icon sprite and a quality frame sprite from atlases held by UIResourceManager. Each
 * Flush call records the atlas and sprite names and sets them at once if the atlas is ready;
 * otherwise, the load callback applies the latest recorded names later. ClearItem hides both
 * sprites and makes pending callbacks do nothing. ClearResource, which also runs on destroy, hands
 * the atlases back.
 */
using Common;
using UnityEngine;

/*
 * 图标：物品（技能）图标和品质框两张图，图集用名字从UIResourceManager取，还在加载时加载完再设置。
 */
public class UIIconBase : MonoBehaviour
{
	//品质框等默认图标所在的图集
	public const string DefaultAtlas = "icon_ui";

	public UISlicedSprite spirteIcon;
	public UISlicedSprite qualityIcon;
	//图标上的文字（数量等），随图标显示
	public GameObject iconTextObj;

	//FlushIcon显示的图集和图标
	public string atlasName;
	public string iconName;

	/// <summary>
	/// Recorded so that late load callbacks and Release know which atlas and sprite apply.
	/// </summary>
	private string mIconAtlas;
	private string mIconSprite;
	private string mQualityAtlas;
	private string mQualitySprite;

	public static void InitDefaultIcon()
	{
		// Only starts getting the default atlas; no sprite is set and no callback is registered.
		UIResourceManager.instance.GetAtlasResource(DefaultAtlas, null, null);
	}

	void OnDestroy()
	{
		OnIconDestroy();
	}

	protected virtual void OnIconDestroy()
	{
		// Atlases are released while the sprite references still exist, because Release needs
		// them.
		ClearResource();
		spirteIcon = null;
		qualityIcon = null;
		iconTextObj = null;
	}

	public void FlushItemIcon(string atlasName, string spriteName, bool isDrag = false)
	{
		mIconAtlas = atlasName;
		mIconSprite = spriteName;
		// The callback applies the stored names, so a newer Flush that happens before the load
		// ends wins.
		SetSprite(spirteIcon, atlasName, spriteName, OnIconLoaded);
		if (iconTextObj != null) iconTextObj.SetActive(true);
	}

	public void FlushIcon()
	{
		FlushItemIcon(atlasName, iconName);
	}

	//点击图标
	public virtual void OnSpring()
	{
	}

	public void FlushQualityIcon(string atlasName, string spriteName, bool isDrag = false)
	{
		mQualityAtlas = atlasName;
		mQualitySprite = spriteName;
		SetSprite(qualityIcon, atlasName, spriteName, OnQualityLoaded);
	}

	private void OnIconLoaded(AssetCollectDepEx assetDep)
	{
		// A ClearItem since the request has nulled the name, so a late load shows nothing. The
		// null callback avoids registering again.
		if (mIconSprite != null) SetSprite(spirteIcon, mIconAtlas, mIconSprite, null);
	}

	private void OnQualityLoaded(AssetCollectDepEx assetDep)
	{
		if (mQualitySprite != null) SetSprite(qualityIcon, mQualityAtlas, mQualitySprite, null);
	}

	private static void SetSprite(UISprite sprite, string atlasName, string spriteName, AssetCollectDepEx.AssetCollectDepComplete loaded)
	{
		// With no sprite or no atlas name, nothing is set and the sprite's visibility is
		// unchanged.
		if (sprite == null || string.IsNullOrEmpty(atlasName))
		{
			return;
		}
		UIAtlas atlas = UIResourceManager.instance.GetAtlasResource(atlasName, sprite, loaded);
		if (atlas != null)
		{
			sprite.atlas = atlas;
			sprite.spriteName = spriteName;
		}
		// Shown even while its atlas is still loading.
		sprite.gameObject.SetActive(true);
	}

	public string GetQualityIconName(TItemClass itemClass)
	{
		return itemClass.ToString();
	}

	//不可用时图标变灰
	public void SetIconDisableCol(bool disable)
	{
		if (spirteIcon != null) spirteIcon.color = disable ? Color.gray : Color.white;
	}

	public void ClearItem()
	{
		mIconSprite = null;
		mQualitySprite = null;
		// Only hides the sprites; the atlases stay held until ClearResource.
		if (spirteIcon != null) spirteIcon.gameObject.SetActive(false);
		if (qualityIcon != null) qualityIcon.gameObject.SetActive(false);
		if (iconTextObj != null) iconTextObj.SetActive(false);
	}

	//放回占用的图集
	public void ClearResource()
	{
		Release(spirteIcon, ref mIconAtlas);
		Release(qualityIcon, ref mQualityAtlas);
	}

	private static void Release(UISprite sprite, ref string atlasName)
	{
		// Only a sprite that received its atlas and has a recorded name is handed back, but the
		// name is cleared in every case.
		if (sprite != null && sprite.atlas != null && atlasName != null)
		{
			UIResourceManager.instance.ReduceAtlasCount(sprite, atlasName);
			sprite.atlas = null;
		}
		atlasName = null;
	}
}
