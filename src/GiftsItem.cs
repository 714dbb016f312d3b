/*
 * One cell of the preview list: Init attaches a UIGameItemEx2 to the "it0" child and wires its
 * click to open that item's tooltip. FillSheetInfo fills the cell from an ItemSheet, and
 * FillGiftsInfo from a ShowItemInfo name and count. Null input, or a name with no sheet, clears
 * the slot, so the cell serves as an empty filler.
 */
using UnityEngine;
using FenteDex;
using T3Sheets;

class GiftsItem : EXUIListItemTest
{
    private ItemSheet mSheet;
    private UIGameItemEx2 currentItem;

    public override void Init(GameObject obj)
    {
        // The base Init runs even when obj is null, before the early return.
        base.Init(obj);
        if (obj == null)
        {
            return;
        }

        GameObject tempObj = ObjectCommon.GetChild(obj,"it0",false);
        if (tempObj != null)
        {
            currentItem = tempObj.AddComponent<UIGameItemEx2>();
            if (currentItem != null)
            {
                currentItem.SetOnClicked(OnItemClick);
            }
        }
    }

    private void OnItemClick(UIGameItemEx2 obj)
    {
        if (obj == null)
        {
            return;
        }
        // The sheet is taken from the clicked slot, so a filler cell whose sheet was set to null
        // opens no tooltip.
        ItemSheet sheet = obj.GetSheet();
        if (sheet != null)
        {
            string tip = sheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(),true);
            Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(tip, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    public void FillSheetInfo(ItemSheet sheet)
    {
        if (sheet == null)
        {
            if (currentItem != null)
            {
                currentItem.SetSheet(null);
            }
            return;
        }
        mSheet = sheet;

        if (currentItem != null)
        {
           currentItem.SetSheet(mSheet);
        }
    }

    public void FillGiftsInfo(ShowItemInfo itemInfo)
    {
        if (itemInfo == null)
        {
            if (currentItem != null)
            {
                currentItem.SetSheet(null);
            }
            return;
        }

        // The name stored by ItemShowManager is turned back into a sheet here; only then is the
        // count passed to the slot.
        ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(itemInfo.itemName);
        if (sheet == null)
        {
            if (currentItem != null)
            {
                currentItem.SetSheet(null);
            }
            return;
        }
        mSheet = sheet;

        if (currentItem != null)
        {
            currentItem.SetSheet(mSheet, itemInfo.itemNumber, false);
        }
    }

    /// <summary>
    /// Clears the slot before the base reset so a reused cell does not keep showing the previous
    /// item.
    /// </summary>
    public override void Reset(GameObject parent)
    {
        if (currentItem != null)
        {
            currentItem.Clear();
        }
        base.Reset(parent);
    }

    /// <summary>
    /// Drops the sheet and object references and clears the slot before the base release.
    /// </summary>
    public override void Release()
    {
        mSheet = null;
        mObj = null;
        if (currentItem != null)
        {
            currentItem.Clear();
        }
        currentItem = null;

        base.Release();
    }
}
