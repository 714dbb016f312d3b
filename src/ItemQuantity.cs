using System.Collections.Generic;
using T3Sheets;

/// <summary>
/// A count of one item sheet.
/// </summary>
public class ItemQuantity
{
    private ItemSheet mSheet;
    private int mCount;

    public ItemQuantity(ItemSheet sheet, int count)
    {
        mSheet = sheet;
        mCount = count;
    }

    public ItemSheet GetSheet()
    {
        return mSheet;
    }

    public int GetCount()
    {
        return mCount;
    }

    public bool IsEmpty()
    {
        return mSheet == null || mCount == 0;
    }

    /// <summary>
    /// Adds each entry of addList to the entry of the same sheet in list, or appends it.
    /// </summary>
    public static void MergeList(ref List<ItemQuantity> list, List<ItemQuantity> addList)
    {
        foreach (ItemQuantity add in addList)
        {
            ItemQuantity same = list.Find(q => q.mSheet == add.mSheet);
            if (same != null)
            {
                same.mCount += add.mCount;
            }
            else
            {
                list.Add(new ItemQuantity(add.mSheet, add.mCount));
            }
        }
    }
}
