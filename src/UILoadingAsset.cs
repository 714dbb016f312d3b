/*
 * Tracks the assets that a loading screen waits on and reports one combined progress value for
 * them.
 */
using System.Collections.Generic;

//加载界面等待的资源，进度为各资源进度的平均
public class UILoadingAsset
{
	private List<AssetCollectDepEx> mAssets = new List<AssetCollectDepEx>();

	public void AddAsset(AssetCollectDepEx asset)
	{
		if (asset != null && !mAssets.Contains(asset))
		{
			mAssets.Add(asset);
		}
	}

	public void Clear()
	{
		mAssets.Clear();
	}

	public float progress
	{
		get
		{
			// With no assets the progress is 1, which means done. A finished asset counts as 1
			// whatever its own progress says, so one done asset and one at 0.4 give 0.7.
			if (mAssets.Count == 0)
			{
				return 1f;
			}
			float sum = 0f;
			for (int i = 0; i < mAssets.Count; i++)
			{
				sum += mAssets[i].isDone ? 1f : mAssets[i].progress;
			}
			return sum / mAssets.Count;
		}
	}
}
