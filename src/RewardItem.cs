/*
 * One reward preview cell. Flush shows an item's icon, quality frame and count from a sheet id and
 * quantity, or blanks the cell when given null. The button shows the tooltip of the item sheet
 * last resolved by Flush.
 */
using UnityEngine;
using Common;
using T3Sheets;
using FenteDex;

public class RewardItem
{
	private SimpleIcon		mIcon;
	private SimpleIcon		mQualityIcon;
	private ItemSheet		mItemSheet;
	private UILabel			mCount;

	public void Init(GameObject obj)
	{
		mIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss_icon");
		mQualityIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss_class");
		mCount = ObjectCommon.GetChildUILabel(obj, "l_psh");
		ExUIButton tmpButton = ObjectCommon.GetChildExUIButton(obj, "b1");
		if (tmpButton != null)
		{
			tmpButton.OnButtonClick = OnTipsClick;
		}
	}

	public void Clear()
	{
		mItemSheet = null;
		mCount.text = string.Empty;
		if (mIcon != null)
		{
			mIcon.ClearIcon();
		}
		if (mQualityIcon != null)
		{
			mQualityIcon.ClearIcon();
		}
	}

	public void Flush(ZentaRix.PBMsgItemQuantity pbItem)
	{
		// A null entry blanks the visuals but keeps mItemSheet, so the tooltip still shows the
		// previous item; only Clear drops it.
		if (pbItem == null)
		{
			if (mIcon != null)
			{
				mIcon.ClearIcon();
			}
			if (mQualityIcon != null)
			{
				mQualityIcon.ClearIcon();
			}
			if (mCount != null)
			{
				mCount.text = string.Empty;
			}
			return;
		}

		// An unknown sheet id leaves the previous icon and count visible but nulls mItemSheet, so
		// clicking shows no tooltip.
		mItemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(pbItem.sheet_id);
		if (mItemSheet == null)
		{
			return;
		}

		if (mIcon != null)
		{
			mIcon.SetIcon(mItemSheet.m_Atlas, mItemSheet.m_Icon);
		}
		if (mQualityIcon != null)
		{
			mQualityIcon.SetIcon("icon_ui", mItemSheet.GetItemQualitySprite());
		}
		if (mCount != null)
		{
			mCount.text = pbItem.count.ToString();
		}
	}

	public void OnTipsClick()
	{
		if (mItemSheet == null)
		{
			return;
		}

		GameUITooltip.ShowELabelTooltip(mItemSheet.GetDefaultToolTip());
	}
}
