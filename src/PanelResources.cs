/*
 * On release, lowers the atlas count once for every sprite below this object that has an atlas,
 * inactive sprites included.
 */
using UnityEngine;

//挂在窗口上：窗口被自动移除资源时，放回窗口里的图片占用的图集
public class PanelResources : MonoBehaviour
{
	public void OnResRelease()
	{
		UISprite[] sprites = GetComponentsInChildren<UISprite>(true);
		for (int i = 0; i < sprites.Length; i++)
		{
			if (sprites[i].atlas != null)
			{
				UIResourceManager.instance.ReduceAtlasCount(sprites[i], sprites[i].atlas.name);
			}
		}
	}
}
