/*
 * Holds the character's 23 equipment slots under TInventory.enEquipment, using InvBase storage.
 */
using INVENTORY;
using Common;

// 角色装备栏
public class InvEquip : InvBase {


    
	public InvEquip()
        : base()
	{
        mInvType = TInventory.enEquipment;
        mSlotCount = 23;
        mItemSlots = new GameItemSlot[mSlotCount];
    }
}
