/*
 * Stores one inventory as a fixed-size slot array plus the inventory type, both set by subclass
 * constructors such as InvBag and InvEquip. Reads are bounds-checked and return null for missing
 * slots. UpdateSlot fills a slot from a PBMsgInvSlot message and creates its GameItemSlot on first
 * use.
 */
using ZentaRix;
using INVENTORY;

public class InvBase
{
    /// <summary>
    /// Entries start null and are created lazily in UpdateSlot. Clear keeps the objects and only
    /// clears their contents.
    /// </summary>
    protected GameItemSlot[] mItemSlots;
    protected int mSlotCount;
    protected TInventory mInvType;

    public InvBase()
    {
    }

    public int GetSlotCount()
    {
        return mSlotCount;
    }

    public GameItemSlot GetItemSlot(int slot)
    {
        if (mItemSlots == null)
            return null;

        int nInvSlotCount = mItemSlots.Length;
        if (slot < 0 || slot >= nInvSlotCount)
            return null;

        return mItemSlots[slot];
    }

    public bool UpdateSlot(PBMsgInvSlot pbSlot)
    {
        if (pbSlot == null)
            return false;

        if (mItemSlots == null)
            return false;

        int nSlot = pbSlot.slot;
        if (nSlot < 0 || nSlot >= mItemSlots.Length)
            return false;

        if (mItemSlots[nSlot] == null)
            mItemSlots[nSlot] = new GameItemSlot();

        // Returns LoadFromPB's result. It returns false without creating anything when the
        // message, the array or the slot index is invalid.
        bool bFlag = mItemSlots[nSlot].LoadFromPB(mInvType,pbSlot);
        return bFlag;
    }

    public virtual void Clear()
    {
        if (mItemSlots == null)
            return;

        int nSize = mItemSlots.Length;
        for (int i = 0; i < nSize; i++)
        {
            GameItemSlot slot = mItemSlots[i];
            if (slot == null)
                continue;
            
            slot.Clear();
        }
    }



}
