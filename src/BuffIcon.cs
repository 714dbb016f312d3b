/*
 * Shows one buff as an icon with a numeric label. Reset stores a BuffInfo, refreshes the icon from
 * it and then unlocks the icon. Clear releases the icon resources, blanks the label and locks the
 * icon. A containing list reads BuffLock to tell icons that hold a buff from empty ones. The label
 * "l1" and sprite "ss1" children are found in Awake, and are looked up again wherever the label is
 * still missing.
 */
using System;
using UnityEngine;
using Common;
using FenteDex;

public class BuffIcon : UIIconBase
{
	public BuffInfo mBuffInfo;
	private bool mBuffLock = false;
	
	public bool ResponseClick { get; set; }
	
	public bool BuffLock
	{
		get { return mBuffLock; }
		set { mBuffLock = value; }
	}
	
	UILabel mEffect;
	
	void Awake()
	{
		if (gameObject != null)
		{
			mEffect = ObjectCommon.GetChildUILabel(gameObject, "l1");
			spirteIcon = ObjectCommon.GetChildUISlicedSprite(gameObject, "ss1");
		}
	}
	
	protected override void OnIconDestroy()
	{
		mBuffInfo = null;
		mBuffLock = true;
		mEffect = null;
		
		base.OnIconDestroy();
	}
	
	public void OnBuffInfoChanged()
	{
		if(mBuffInfo != null)
		{
			atlasName = mBuffInfo.Atlas;
			iconName = mBuffInfo.Icon;
			
			// If the label has not been found yet, this call only looks the children up and leaves
			// the label text as it was; the text is written on a later change.
			if(mEffect == null)
			{
				if (gameObject != null)
				{
					mEffect = ObjectCommon.GetChildUILabel(gameObject, "l1");
					spirteIcon = ObjectCommon.GetChildUISlicedSprite(gameObject, "ss1");
				}
			}
			else
			{
				// Example: BuffExplain "5%" with Layers 3 splits into "5" and "", gives 15 and
				// shows "+15%". A first part that is not a number, such as "abc", throws in
				// Convert.ToInt32, and the catch then shows "+abc".
				string[] strs = mBuffInfo.BuffExplain.Split('%');
				
				if (strs.Length >= 1)
				{
					try
					{
						int buffEffect = Convert.ToInt32(strs[0]) * mBuffInfo.Layers;
						if (mEffect != null)
							mEffect.text = "+" + buffEffect.ToString();
						
						if (mBuffInfo.BuffExplain.Contains("%"))
							if (mEffect != null)
								mEffect.text += "%";
					}
					catch (System.Exception ex)
					{
						Debug.LogWarning(ex.ToString());
						if (mEffect != null)
							mEffect.text = "+" + mBuffInfo.BuffExplain;
					}
				}
			}
			
			ResetCDTime(mBuffInfo.DisabledTime, mBuffInfo.DisabledTime);
			FlushIcon();
		}
		else
			Clear();
	}
	
	public void Clear()
	{
		ClearResource();
		
		if (mEffect == null)
		{
			if (gameObject != null)
			{
				mEffect = ObjectCommon.GetChildUILabel(gameObject, "l1");
				spirteIcon = ObjectCommon.GetChildUISlicedSprite(gameObject, "ss1");
			}
		}
		
		if (mEffect != null)
			mEffect.text = string.Empty;
		mBuffLock = true;
	}
	
	public void Reset(BuffInfo buffInfo)
	{
		mBuffInfo = buffInfo;
		OnBuffInfoChanged();
		mBuffLock = false;
	}
	
	public override void OnSpring()
	{
		
	}
	
	private void ResetCDTime(float maxTime, float curTime)
	{
		
	}
	
	void Update()
	{
		
	}
	
	private void OnBuffIconClick(GameObject go)
	{
		
	}
	
	public void OnItemGameUITooltip(bool show)
	{
		if (show && mBuffInfo != null && enabled)
		{
			string szTooltip = string.Format("<S=TipNameLvSub1>{0}</S>\n<S=TextDesc>{1}</S>", mBuffInfo.BuffName, mBuffInfo.BuffExplain);
			GameUITooltip.ShowTextSimple(szTooltip, true);
		}
		else
		{
			GameUITooltip.HideUITooltip();
		}
	}
}
