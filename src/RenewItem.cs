/*
 * Turns a GameObject into a clickable renewal item icon. Init attaches a click listener on child
 * b1 and a PetItemIcon with its sprites, and Fill draws the item icon and quality frame from a
 * sheet. A click opens the equipment selector, and Clear detaches the listener and releases the
 * icon.
 */
using UnityEngine;
using Common;
using FenteDex;

//续费道具
class RenewItem
{
    UIIconBase mRenewItemIcon;
    UIEventListener listener;
    public RenewItem()
    {

    }

    public void Init(GameObject obj)
    {

        this.listener = ObjectCommon.AddChildComponent<UIEventListener>(obj, "b1");
        if (null != this.listener)
        {
            this.listener.onClick = OnIconButtonClicked;
        }
        mRenewItemIcon = obj.AddComponent<PetItemIcon>();
        mRenewItemIcon.spirteIcon = ObjectCommon.AddChildComponent<UISlicedSprite>(obj, "ss3");
        mRenewItemIcon.qualityIcon = ObjectCommon.AddChildComponent<UISlicedSprite>(obj, "ss4");
        mRenewItemIcon.iconTextObj = ObjectCommon.GetChild(obj, "l1");
    }

    /// <summary>
    /// Needs Init to have run and a non-null itemSheet. Without the icon or its sprites it returns
    /// without drawing.
    /// </summary>
    public void Fill(T3Sheets.ItemSheet itemSheet)
    {
        if (null == mRenewItemIcon || null == mRenewItemIcon.spirteIcon || null == mRenewItemIcon.qualityIcon)
        {
            return;
        }
        mRenewItemIcon.FlushItemIcon(itemSheet.m_Atlas, itemSheet.m_Icon, false);
        
        string qualityName = mRenewItemIcon.GetQualityIconName(itemSheet.ItemClass);
        mRenewItemIcon.FlushQualityIcon("icon_ui", qualityName, false);
    }

	private void OnIconButtonClicked(UnityEngine.GameObject obj)
	{
        Singleton<EquipmentRenewManager>.Instance.EquipSelect();

    }

    /// <summary>
    /// Unhooks the click, then releases the icon's item and resources before dropping the
    /// reference, so a later Fill does nothing until Init runs again.
    /// </summary>
    public void Clear()
    {
        if (null != this.listener)
        {
            this.listener.onClick = null;
        }
        this.listener = null;
        this.ClearIcon();
        this.mRenewItemIcon = null;
    }

    public void ClearIcon()
    {
        if (null != mRenewItemIcon)
        {
            mRenewItemIcon.ClearItem();
            mRenewItemIcon.ClearResource();
        }
    }
}
