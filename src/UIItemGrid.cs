/*
 * Shows one item slot, made of an icon, a quality frame and a quantity label, filled from the
 * sheet and quantity passed to SetItem. Clicking it opens the item's tooltip. The data survives
 * disabling: OnDisable only clears the visuals, and OnEnable redraws them from the stored sheet.
 */
using Common;
using T3Sheets;
using FenteDex;
using UnityEngine;

class UIItemGrid : MonoBehaviour
{
    ItemSheet mItemSheet;
    int mQuantity;

    ExUIRichLabel mRLabelQuantity;
    SimpleIcon mSimpleIcon;
    SimpleIcon mClassIcon;

    #region Mono

    void Awake()
    {
        ExUIButton btn = ObjectCommon.GetChildComponent<ExUIButton>(gameObject, "b1");
        if (null != btn)
        {
            btn.OnButtonClick = OnBtnClicked;
        }

        mRLabelQuantity = ObjectCommon.GetChildComponent<ExUIRichLabel>(gameObject, "l2");

        // Both icons are added as components under "ss3" and "ss4"; the first holds the item's own
        // icon and the second its quality sprite from the "icon_ui" atlas.
        mSimpleIcon = ObjectCommon.AddChildComponent<SimpleIcon>(gameObject, "ss3");
        mClassIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "ss4");
    }

    void OnDestroy()
    {
        mItemSheet = null;
        mRLabelQuantity = null;
        mSimpleIcon = null;
        mClassIcon = null;
    }

    void OnEnable()
    {
        Flush();
    }

    void OnDisable()
    {
        Clear();
    }

    #endregion

    void Flush()
    {
        // A null sheet clears every visual instead of leaving a stale icon.
        if (null == mItemSheet)
        {
            Clear();
            return;
        }

        if (null != mSimpleIcon)
        {
            mSimpleIcon.SetIcon(mItemSheet.m_Atlas, mItemSheet.m_Icon);
        }

        if (null != mRLabelQuantity)
        {
            // The quantity is written as plain digits, so zero shows as "0" whenever a sheet is
            // set.
            mRLabelQuantity.text = mQuantity.ToString();
        }

        if (null != mClassIcon)
        {
            mClassIcon.SetIcon("icon_ui", mItemSheet.GetItemQualitySprite());
        }

    }

    void Clear()
    {
        if (null != mSimpleIcon)
        {
            mSimpleIcon.ClearIcon();
        }
        if (null != mClassIcon)
        {
            mClassIcon.ClearIcon();
        }
        if (null != mRLabelQuantity)
        {
            mRLabelQuantity.text = string.Empty;
        }
    }


    void OnBtnClicked()
    {
        if (null == mItemSheet)
        {
            // Empty slots ignore clicks.
            return;
        }

        string tooltip = mItemSheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
        Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(tooltip, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
    }

    public void SetItem(ItemSheet sheet, int quantity)
    {
        mItemSheet = sheet;
        mQuantity = quantity;
        Flush();
    }

    public void ClearItem()
    {
        // Unlike OnDisable, this drops the stored data, so re-enabling the object leaves it empty.
        mItemSheet = null;
        mQuantity = 0;
        Clear();
    }
}
