/*
 * Counts bag items flagged as new for each tab of the character panel, working over InvBase's slot
 * array. GetAllNewItemCountByType maps a tab to one of four scans: every item, equipment only, one
 * exact item type, or everything outside a fixed set of types minus new equipment. Each scan skips
 * null or empty slots, and the typed scans also skip slots with no sheet. All scans return 0 when
 * the array is null or empty, so asking before any slot is loaded yields 0.
 */
using INVENTORY;
using Common;
using T3Sheets;
using UnityEngine;

public class InvBag : InvBase {


    public InvBag()
        : base()
	{
        // Marks these slots as the bag inventory; InvBase.UpdateSlot passes this type to
        // GameItemSlot.LoadFromPB.
        mInvType = TInventory.enBag;
        // Allocates 110 bag slots, and SortBagList scans the same fixed range 0 to 109. Array
        // entries stay null until UpdateSlot fills them.
        mSlotCount = 110;
        mItemSlots = new GameItemSlot[mSlotCount];
    }

    #region NEWTIPS
    /// <summary>
    /// 按类型获取new物品数量
    /// </summary>
    /// <returns>The all new item count by type.</returns>
    public uint GetAllNewItemCountByType(UICharacterAttributePanel.TBagTabType mType)
    {
        uint count = 0;
        // The gem, material and pet tabs each match one exact TItemType. Equipment goes through
        // ItemTypeSupport.IsEquipment instead, and an unlisted tab yields 0.
        switch (mType)
        {
            case UICharacterAttributePanel.TBagTabType.enAll:
                count = GetAllNewItemCount();
                break;
            case UICharacterAttributePanel.TBagTabType.enEquip:
                count = GetNewEquipCount();
                break;
            case UICharacterAttributePanel.TBagTabType.enGem:
                TItemType gemType = TItemType.Gem;
                count = GetNewItemCountByType(gemType);
                break;
            case UICharacterAttributePanel.TBagTabType.enMaterial:
                TItemType materialType = TItemType.Material;
                count = GetNewItemCountByType(materialType);
                break;
            case UICharacterAttributePanel.TBagTabType.enPet:
                TItemType petType = TItemType.PetItem;
                count = GetNewItemCountByType(petType);
                break;
            case UICharacterAttributePanel.TBagTabType.enOthers:
                count = GetNewOthersCount();
                break;
            default:
                break;
        }
        return count;
    }

    /// <summary>
    /// 背包中new物品总数
    /// </summary>
    /// <returns>The all new item count.</returns>
    public uint GetAllNewItemCount()
    {
        uint count = 0;
        if (mItemSlots == null || mItemSlots.Length < 1)
            return count;

        int Length = mItemSlots.Length;
        for (int i = 0; i < Length; i++)
        {
            GameItemSlot itemSlot = mItemSlots[i];
            // Null entries are slots UpdateSlot never filled. Both null and empty slots are left
            // out of the count.
            if (itemSlot == null || itemSlot.Empty())
                continue;
            if (itemSlot.IsNewItem())
                count++;
        }
         
        return count;
    }

    uint GetNewEquipCount()
    {
        uint count = 0;

        if (mItemSlots == null || mItemSlots.Length < 1)
            return count;

        int Length = mItemSlots.Length;
        for (int i = 0; i < Length; i++)
        {
            GameItemSlot itemSlot = mItemSlots[i];
            if (itemSlot == null || itemSlot.Empty())
                continue;

            // Items whose sheet cannot be resolved are not counted in any typed tab, though
            // GetAllNewItemCount still counts them.
            ItemSheet itemSheet = itemSlot.GetSheet();
            if (itemSheet == null)
                continue;

            //判断是否是装备
            if (!ItemTypeSupport.IsEquipment(itemSheet.m_ItemType))
                continue;

            if (itemSlot.IsNewItem())
                count++;
        }
        return count;
    }

    uint GetNewItemCountByType(TItemType type)
    {
        uint count = 0;

        if (mItemSlots == null || mItemSlots.Length < 1)
            return count;

        int Length = mItemSlots.Length;
        for (int i = 0; i < Length; i++)
        {
            GameItemSlot itemSlot = mItemSlots[i];
            if (itemSlot == null || itemSlot.Empty())
                continue;
            ItemSheet itemSheet = itemSlot.GetSheet();
            if (itemSheet == null)
                continue;

            // Requires an exact type match; for enGem, only m_ItemType == TItemType.Gem passes.
            if (itemSheet.m_ItemType != type)
                continue;

            if (itemSlot.IsNewItem())
                count++;
        }
        return count;
    }
    /// <summary>
    /// 计算其它类型背包数量
    /// </summary>
    /// <returns>The new others count.</returns>
    uint GetNewOthersCount()
    {
        uint count = 0;

        if (mItemSlots == null || mItemSlots.Length < 1)
            return count;

        int Length = mItemSlots.Length;
        for (int i = 0; i < Length; i++)
        {
            GameItemSlot itemSlot = mItemSlots[i];
            if (itemSlot == null || itemSlot.Empty())
                continue;

            ItemSheet itemSheet = itemSlot.GetSheet();
            if (itemSheet == null)
                continue;

            // Types that have their own tab, plus Designer, are left out of this tally.
            if ((itemSheet.m_ItemType == TItemType.PetItem || itemSheet.m_ItemType == TItemType.Gem ||
                itemSheet.m_ItemType == TItemType.Designer || itemSheet.m_ItemType == TItemType.Material))
                continue;

            if (itemSlot.IsNewItem())
                count++;
        }

        //装备数量要减去其他类型统计数值
        count -= GetNewEquipCount();
        // The result is this loop's tally minus GetNewEquipCount's tally. For example, 5 new items
        // outside the four excluded types, 2 of them equipment, gives 3 for the others tab.
        return count;
    }
    #endregion
}
