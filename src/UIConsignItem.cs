/*
 * Binds one list row's child widgets by name, fills them from a ConsignGoods record, and turns its
 * two clicks into server requests carrying the row's consign id. Init must run before FillData so
 * the widgets exist. Widgets that are not found stay null and are skipped.
 */
using UnityEngine;
using FenteDex;
using T3Sheets;
using Common;

/// <summary>
/// One row of the consignment market: the goods' icon, name, quantity and price; the icon asks the
/// server for the goods' tooltip, the button buys them.
/// </summary>
class UIConsignItem : EXUIListItemTest
{
    /// <summary>
    /// Set by FillData; until then, both clicks send 0.
    /// </summary>
    public ulong mConsignId;
    private SimpleIcon mIcon;
    private UILabel mName;
    private UILabel mQuantity;
    private ExUIRichLabel mPrice;

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        // The icon and the icon button share the child it1.
        mIcon = ObjectCommon.AddChildSimpleIcon(obj, "it1");
        mName = ObjectCommon.GetChildUILabel(obj, "l1");
        mQuantity = ObjectCommon.GetChildUILabel(obj, "l2");
        mPrice = ObjectCommon.GetChildRichLabel(obj, "rl1");
        ExUIButton icon = ObjectCommon.GetChildExUIButton(obj, "it1");
        if (icon != null)
        {
            icon.OnButtonClick = OnIconClicked;
        }
        ExUIButton buy = ObjectCommon.GetChildExUIButton(obj, "b1");
        if (buy != null)
        {
            buy.OnButtonClick = OnBuyClicked;
        }
    }

    public void FillData(ConsignGoods goods)
    {
        mConsignId = goods._ConsignId;
        // An unknown sheet id leaves the icon as it was and blanks the name.
        ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(goods._SheetId);
        if (sheet != null && mIcon != null)
        {
            mIcon.SetIcon(sheet.m_Atlas, sheet.m_Icon);
        }
        if (mName != null)
        {
            mName.text = sheet == null ? string.Empty : sheet.GetNameWithColor();
        }
        if (mQuantity != null)
        {
            // A quantity of 1 or less shows nothing; for example, 5 shows "5" but 1 shows a blank.
            mQuantity.text = goods._Quantity > 1 ? goods._Quantity.ToString() : string.Empty;
        }
        if (mPrice != null)
        {
            // Prices are always shown as unbound yuanbao.
            mPrice.text = ClientRTextSupport.GetPriceRichTextEx(TConsumeType.UnBoundYuanBao, goods._Price);
        }
    }

    private void OnIconClicked()
    {
        T3MsgHandle.MsgTrade.SendToolTipConsign(mConsignId);
    }

    private void OnBuyClicked()
    {
        T3MsgHandle.MsgTrade.SendBuyConsign(mConsignId);
    }
}
