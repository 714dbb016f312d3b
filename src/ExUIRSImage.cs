/*
 * Image piece of a rich label: when a node is assigned it asks the static GetSpriteHandler to fill
 * the frame sprite's list for the node's image symbol, passing ImageLoadComplete as the callback
 * for loads that finish later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ExUIRSImage : ExUIRSBase
{
	public UIExFrameASprite mFrameASprite;

	public static Delegate_GetSprite GetSpriteHandler = null;


	public delegate void Delegate_GetSprite(string symbol,ref List<UIExFrameASprite.FASprite> Sprites,UISprite sprite, ExUIRichLabel.VoidDelegate fun);
	public delegate void VoidDelegate();

	protected override void UpdateDepth()
	{
		if (mFrameASprite == null)
		{
			return;
		}
		
		// Called from SetBoxCollider just before the hit box is added; raises the sprite's depth
		// by one on every call.
		mFrameASprite.depth++;
	}

	protected override void OnExUIRSDestroy()
	{
		mFrameASprite = null;
		base.OnExUIRSDestroy();
	}
	
	public override void SetAlpha(float alpha)
	{
		if (mFrameASprite != null)
		{
			mFrameASprite.alpha = alpha;
		}
	}
	
	public override RSType GetRSType()
	{
		return RSType.RSType_Image;
	}
	
	public override void Clear()
	{
		base.Clear();
		if (mFrameASprite != null)
		{
			mFrameASprite.Clear();
		}
	}
	
	protected override void OnRichNodeChange()
	{
		if (mFrameASprite != null)
		{
			mFrameASprite.mInterval = richNode.mMaxInterval;
			if (GetSpriteHandler != null && richNode != null) {
				GetSpriteHandler(richNode.mImageSmybol, ref mFrameASprite.mSprites, mFrameASprite,ImageLoadComplete);
				// No frames came back yet, so the atlas is cleared until ImageLoadComplete asks
				// for the list again and calls OnInit.
				if (mFrameASprite.mSprites.Count <= 0) {
					mFrameASprite.atlas = null;
				}
			}

		}
	}

	public void ImageLoadComplete()
	{
		if (GetSpriteHandler != null && richNode != null && mFrameASprite != null) {
			GetSpriteHandler(richNode.mImageSmybol, ref mFrameASprite.mSprites, mFrameASprite,null);
		}
		if(mFrameASprite != null)
			mFrameASprite.OnInit();
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
