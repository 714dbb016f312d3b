using System.Collections.Generic;
using T3Sheets;

/// <summary>
/// ItemSheet.GetTooltip: the tooltip text of one item of a sheet, as GameItemEx writes it; an
/// extension, so that the sheets do not depend on the item code.
/// </summary>
public static class ItemSheetTooltip
{
    public static string GetTooltip(this ItemSheet sheet, List<GameItemEx.ItemToolTipBlock> blockList, bool isBagTooltip = false)
    {
        ZentaRix.PBMsgItem pb = new ZentaRix.PBMsgItem();
        pb.slot_info = new ZentaRix.PBMsgInvSlot();
        pb.slot_info.sheet_id = sheet.sheetID.ID;
        pb.slot_info.quantity = 1;
        GameItemEx item = new GameItemEx();
        item.LoadFromPB(pb);
        return item.GetTooltip(blockList, isBagTooltip);
    }

    /// <summary>
    /// The tooltip with every block, as the bag shows it.
    /// </summary>
    public static string GetDefaultToolTip(this ItemSheet sheet)
    {
        return sheet.GetTooltip(UIItemBase.ItemToolTipCSS.GetInstance().GetBagTPCSS(), true);
    }
}
