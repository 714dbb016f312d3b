/*
 * Displays one item from an item sheet as an icon plus a quality frame, and opens the item's
 * tooltip when clicked. SetItem stores the sheet and fills the icons, and OnEnable refills them
 * from the stored sheet. Fill and the click handler both do nothing until a sheet is set.
 */
using UnityEngine;
using FenteDex;
using Common;
/// <summary>
/// 宝物项控制
/// </summary>
class MysteryValuable : MonoBehaviour
{
    SimpleIcon mIconItem = null;
    SimpleIcon mIconQuality = null;
    T3Sheets.ItemSheet mItemSheet = null;

    void Awake()
    {
        ExUIButton selfButton = ObjectCommon.GetChildExUIButton(this.gameObject, "b1");
        if (null != selfButton)
        {
            selfButton.OnButtonClick = new TmUiEvent(OnButtonClicked);
        }

        mIconItem = ObjectCommon.AddChildSimpleIcon(this.gameObject, "ss3");
        mIconQuality = ObjectCommon.AddChildSimpleIcon(this.gameObject, "ss2");
    }

    void OnEnable()
    {
        Fill();
    }

    /// <summary>
    /// 填充界面
    /// </summary>
    void Fill()
    {
        if (mItemSheet == null)
        {
            return;
        }

        if (mIconItem != null)
        {
            mIconItem.SetIcon(mItemSheet.m_Atlas, mItemSheet.m_Icon);
        }

        if (mIconQuality != null)
        {
            mIconQuality.SetIcon("icon_ui", mItemSheet.GetItemQualitySprite());
        }
    }

    /// <summary>
    /// 设置宝物项
    /// </summary>
    public void SetItem(T3Sheets.ItemSheet itemSheet)
    {
        // A null sheet is ignored, and the previously set item stays displayed.
        if (itemSheet == null)
        {
            return;
        }

        mItemSheet = itemSheet;
        Fill();
    }

    void OnButtonClicked()
    {
        if (mItemSheet == null)
        {
            return;
        }

        // The tooltip uses the bag tooltip style and the enNB placement.
        FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(
           mItemSheet.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true),
           (UIToolTipManagerEx.CTipBtnCSS)null,
           null,
           UIToolTipManagerEx.TTipPlaceType.enNB
           );
    }
}
