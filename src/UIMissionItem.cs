/*
 * Shows one item slot with a quantity, an icon and a quality-coloured background. FillData sets
 * all three from an item sheet and keeps the sheet so the tip button can open its tooltip, while a
 * null sheet clears the slot.
 */
using UnityEngine;
using T3Sheets;


class UIMissionItem : UnityEngine.MonoBehaviour
{
    private ExUIRichLabel mQuantityLabel;    // 物品数量
    private SimpleIcon mIcon;                // 物品图标
    private SimpleIcon mColorIcon;           // 背景色图标
    private ItemSheet mSheet = null;         // 道具信息


    void OnDestroy()
    {
        mQuantityLabel = null;
        mIcon = null;
        mColorIcon = null;
        mSheet = null;
    }

    void Awake()
    {
        // 加入按钮事件
        ExUIButton tipButton = ObjectCommon.GetChildExUIButton(gameObject, "b1");
        if (tipButton != null)
        {
            tipButton.OnButtonClick = OnButtonTipClicked;
        }

        mQuantityLabel = ObjectCommon.GetChildRichLabel(gameObject, "l2");
        mIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "ss4");
        mColorIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "ss3");
    }

    void OnButtonTipClicked()
    {
        if (mSheet == null)
        {
            return;
        }
        FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(mSheet.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true), null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
    }

    public void FillData(uint quantity, ItemSheet sheet)
    {
        // The sheet is stored before the null check, so clearing the slot this way also stops the
        // tip button from opening a tooltip.
        mSheet = sheet;
        if (mSheet == null)
        {
            Clear();
            return;
        }

        // set item count
        if (null != mQuantityLabel)
        {
            mQuantityLabel.text = quantity.ToString();
        }

        // set item icon
        if (null != mIcon)
        {
            mIcon.SetIcon(sheet.m_Atlas, sheet.m_Icon);
        }

        // set item color
        if (null != mColorIcon)
        {
            // The background sprite comes from the fixed icon_ui atlas and is chosen by the
            // sheet's quality.
            mColorIcon.SetIcon("icon_ui", sheet.GetQulitySprite());
        }
    }

    /// <summary>
    /// Blanks the label and both icons but keeps mSheet, so a direct call leaves the tooltip
    /// working.
    /// </summary>
    public void Clear()
    {
        if (null != mQuantityLabel)
        {
            mQuantityLabel.text = string.Empty;
        }
        if (null != mIcon)
        {
            mIcon.ClearIcon();
        }
        if (null != mColorIcon)
        {
            mColorIcon.ClearIcon();
        }
    }
}
