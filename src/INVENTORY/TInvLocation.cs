namespace INVENTORY
{
    /// <summary>
    /// A place in the player's inventories: which inventory and which slot. In chat it is written
    /// as '$' and six digits, two for the inventory and four for the slot.
    /// </summary>
    public class TInvLocation
    {
        public TInventory InvType = TInventory.enInvNone;
        public int Slot = -1;

        public TInvLocation()
        {
        }

        public TInvLocation(TInventory invType, int slot)
        {
            InvType = invType;
            Slot = slot;
        }

        public TInvLocation(ZentaRix.PBMsgSlot pbSlot)
        {
            if (pbSlot != null)
            {
                InvType = (TInventory)pbSlot.inv_type;
                Slot = pbSlot.slot;
            }
        }

        public TInvLocation Clone()
        {
            return new TInvLocation(InvType, Slot);
        }

        public bool IsEqual(TInvLocation other)
        {
            return other != null && other.InvType == InvType && other.Slot == Slot;
        }

        public string ToChatString()
        {
            return string.Format("${0:D2}{1:D4}", (int)InvType, Slot);
        }

        public bool FromChatString(string str)
        {
            int inv, slot;
            if (str == null || str.Length != 6
                || !int.TryParse(str.Substring(0, 2), out inv) || !int.TryParse(str.Substring(2), out slot))
            {
                return false;
            }
            InvType = (TInventory)inv;
            Slot = slot;
            return true;
        }
    }
}
