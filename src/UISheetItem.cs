/*
 * Fills an icon slot from an item sheet, including the icon, quality frame and count, and opens
 * that sheet's default tooltip when the assigned object is clicked.
 */
using T3Sheets;
using UnityEngine;

//物品表中一个物品的图标：图标、品质框、数量，点击显示物品提示
public class UISheetItem : UIIconBase
{
	private ItemSheet mSheet;

	void Awake()
	{
		// Fields that are already assigned are kept; only empty ones are looked up by child name.
		if (spirteIcon == null) spirteIcon = ObjectCommon.GetChildUISlicedSprite(gameObject, "ss_icon");
		if (qualityIcon == null) qualityIcon = ObjectCommon.GetChildUISlicedSprite(gameObject, "ss_class");
		if (iconTextObj == null) iconTextObj = ObjectCommon.GetChild(gameObject, "l_num", false);
	}

	public void ResetItemInfo(ItemSheet sheet, int count)
	{
		mSheet = sheet;
		// A null sheet clears the icon. Because mSheet is then null, clicks open no tooltip.
		if (sheet == null)
		{
			ClearItem();
			return;
		}
		FlushItemIcon(sheet.m_Atlas, sheet.m_Icon, false);
		// The quality frame always comes from DefaultAtlas and is chosen by the sheet's ItemClass.
		FlushQualityIcon(DefaultAtlas, GetQualityIconName(sheet.ItemClass), false);
		SetCount(count);
	}

	public void ResetItemInfo(uint sheetId, int count)
	{
		ResetItemInfo(SheetManager.GetInstance().GetItemSheet(sheetId), count);
	}

	//数量大于1时显示
	public void SetCount(int count)
	{
		UILabel label = iconTextObj != null ? iconTextObj.GetComponent<UILabel>() : null;
		if (label != null) label.text = count > 1 ? count.ToString() : string.Empty;
	}

	public void SetClickDelegate(GameObject clickObj)
	{
		// Any object can be the click target; it does not have to be this icon.
		if (clickObj != null) UIEventListener.Get(clickObj).onClick = OnItemClick;
	}

	private void OnItemClick(GameObject go)
	{
		if (mSheet != null) FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(mSheet.GetDefaultToolTip());
	}
}
