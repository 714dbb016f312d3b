/*
 * Shows one inventory gem as a list cell, using a UIGameItemEx2 component that Init attaches, and
 * opens the bag-style tooltip for that gem on click. FillGem and GetItemSheet do nothing, or
 * return null, until Init has run.
 */
using FenteDex;
using UnityEngine;

public class GemCell : EXUIListItemTest
{
    private UIGameItemEx2 mUIGameItem;

    public GemCell() { }

    public override void Release()
    {
        base.Release();
    }

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mUIGameItem = obj.AddComponent<UIGameItemEx2>();
        mUIGameItem.SetOnClicked(OnClick);
    }

    public void FillGem(INVENTORY.TInvLocation invLoc)
    {
        if (mUIGameItem == null)
            return;
        mUIGameItem.SetInfo(invLoc);
    }

    public T3Sheets.ItemSheet GetItemSheet()
    {
        if (mUIGameItem == null)
            return null;

        // The sheet is not cached. It is read again from the player's inventory, using the
        // location last passed to FillGem, so a slot that has since emptied gives null and no
        // tooltip.
        GameItemSlot curSlot = Singleton<PlayerInvManager>.GetInstance().GetItem(mUIGameItem.GetInfo());
        if (curSlot == null)
            return null;

        return curSlot.GetSheet();
    }

    void OnClick(UIGameItemEx2 currentSelect)
    {
        if (currentSelect == null)
            return;
        T3Sheets.ItemSheet item = GetItemSheet();
        if (item == null)
            return;

        Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(item.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true),
                                                                null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
    }

    public void Clear()
    {
        
    }
}
