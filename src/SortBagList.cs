/*
 * Keeps a lazily rebuilt list of bag locations ordered by ascending item sort weight.
 * OnItemChanged only marks the list dirty. The next GetSortedList rebuilds it by reading each bag
 * slot from the PlayerInvManager singleton and inserting it in order.
 */
using System.Collections.Generic;
using INVENTORY;

public class SortBagList
{
    private List<TInvLocation> mSortedBagList;
    /// <summary>
    /// True until the list matches the bag. It starts true so the first GetSortedList builds the
    /// list.
    /// </summary>
    private bool mDirty;

    public SortBagList()
    {
        mSortedBagList = new List<TInvLocation>();
        mDirty = true;
    }

    public void OnItemChanged()
    {
        mDirty = true;
    }

    private void ReSortList()
    {
        if (!mDirty)
            return;

        if (mSortedBagList == null)
            mSortedBagList = new List<TInvLocation>();

        mSortedBagList.Clear();

        // Scans a fixed range of 110 bag slots, the count InvBag allocates. Slots with no item or
        // no sheet are left out of the list.
        for (int i=0; i < 110; i++)
        {
            GameItemSlot slot = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(TInventory.enBag, i);
            if (slot == null)
                continue;

            if (slot.GetSheet() == null)
                continue;

            TInvLocation location = new TInvLocation(TInventory.enBag, i);

            // Insertion sort: the new location goes before the first entry whose weight is
            // higher, so equal weights keep slot order (e.g. weights 5,5 from slots 2 and 7 stay 2
            // then 7).
            int count = mSortedBagList.Count;
            bool inserted = false;
            for (int j = 0; j < count; j++)
            {
                TInvLocation temp = mSortedBagList[j];
                if (temp == null)
                    continue;

                GameItemSlot slot1 = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(temp);
                if (slot1 == null)
                    continue;

                if (slot1.GetSheet() == null)
                    continue;

                // Passes over entries with equal or lower weight. For example, inserting weight 4
                // into weights 2,5,5 lands before the first 5, at index 1.
                if (slot1.GetSortWeight() <= slot.GetSortWeight())
                    continue;

                mSortedBagList.Insert(j, location);
                inserted = true;
                break;
            }

            if (!inserted)
                mSortedBagList.Add(location);

        }
        mDirty = false;
    }

    public List<TInvLocation> GetSortedList()
    {
        if (mDirty)
            ReSortList();

        // Returns the same list object, which a rebuild clears and refills in place, so a
        // reference a caller keeps changes on the next rebuild.
        return mSortedBagList;
    }
}
