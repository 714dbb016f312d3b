/*
 * Wraps one selectable transform-target slot. InitItem finds its children and hooks the button,
 * ResetItem fills it with an item and a callback, and ClearItem empties it. A click passes the
 * item's gem type to the callback and opens the item's tooltip.
 */
using Common;
using UnityEngine;
using T3Sheets;

class TransformTargetItem
{
    public delegate void OnClick(TGemType type);

    public OnClick OnButtonClick;
    public GameObject mParentObj;
    public SimpleIcon mItemIcon;
    public ItemSheet mItemSheet;
    public GameObject mIconText;

    /// <summary>
    /// 初始化转化目标item
    /// </summary>
    /// <param name="parent"></param>
    public void InitItem(GameObject parent)
    {
        if (parent == null)
        {
            return;
        }

        mParentObj = parent;

        // The "not selected" child is hidden once, at setup.
        GameObject notSelectObj = ObjectCommon.GetChild(parent, "ss5");

        if (notSelectObj != null)
        {
            notSelectObj.SetActive(false);
        }

        ExUIButton button = ObjectCommon.AddChildComponent<ExUIButton>(parent, "b1");
        if (button != null)
        {
            // Button wiring happens once here; later resets only swap OnButtonClick.
            button.OnButtonClick = OnBtnClick;
        }

        mItemIcon = ObjectCommon.AddChildSimpleIcon(parent, "ss3");

        if (mItemIcon != null)
        {
            mItemIcon.mSprite = ObjectCommon.GetChildUISlicedSprite(parent, "ss3");
        }

        mIconText = ObjectCommon.GetChild(parent, "l1");
    }

    public void ResetItem(ItemSheet itemSheet, OnClick onClick)
    {
        if (itemSheet == null)
        {
            return;
        }

        mItemSheet = itemSheet;

        mItemIcon.SetIcon(itemSheet.m_Atlas, itemSheet.m_Icon);
       
        OnButtonClick = onClick;

        if (mIconText != null)
        {
            // The hint text is hidden while an item is shown and shown again by ClearItem.
            mIconText.SetActive(false);
        }
    }

    /// <summary>
    /// 清理转化目标
    /// </summary>
    public void ClearItem()
    {
        if (mItemIcon != null)
        {
            mItemIcon.ClearIcon();
        }

        if (mIconText != null)
        {
            mIconText.SetActive(true);
        }

        OnButtonClick = null;
        mItemSheet = null;
    }

    public Vector3 GetParentObjLocalPosition()
    {
        if (mParentObj != null)
        {
            return mParentObj.transform.localPosition;
        }

        // Zero when InitItem never got a parent.
        return Vector3.zero;
    }

    /// <summary>
    /// 选中转化目标
    /// </summary>
    public void SelectItem(bool isShowTip = true)
    {
        // Both the callback and the item must be set, so a cleared slot ignores clicks and calls
        // to SelectItem.
        if (OnButtonClick != null && mItemSheet != null)
        {
            OnButtonClick(mItemSheet.gemType);

            if (isShowTip)
            {
                UIToolTipManagerEx.GetInstance().OpenToolTip(mItemSheet.GetDefaultToolTip(), null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
            }
        }
    }

	void	OnBtnClick()
	{
		// Button clicks always show the tooltip; callers wanting a silent selection call
		// SelectItem(false).
		SelectItem();
	}
}
