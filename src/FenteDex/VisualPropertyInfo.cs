/*
 * Holds a player's three packed visual property words and the hair and body models it wears, and
 * raises events when they change. VPB and VPC pack single-byte fields into the low bytes of a
 * 64-bit word. The Update methods store the new word first and then notify. OnUpdateShowInfo fires
 * for VPA and VPC, and the entity overloads also pass the new VPB or VPC to the PlayerEntity.
 * Equipment and default weapon changes go straight to their own delegates.
 */
using T3Sheets;

namespace FenteDex
{
    /// <summary>
    /// The look of a player from its three visual properties: A (equipment), B (role) and C
    /// (race, sex, hair); it tells its listeners what changed.
    /// </summary>
    public class VisualPropertyInfo
    {
        public struct UnionVPA
        {
            public ulong VProperty64;
        }

        public struct UnionVPB
        {
            public ulong VProperty64;

            /// <summary>
            /// Role is the lowest byte. The setter clears that byte and ORs in the new value,
            /// leaving the other 56 bits untouched.
            /// </summary>
            public byte Role
            {
                get { return (byte)(VProperty64 & 0xFF); }
                set { VProperty64 = (VProperty64 & ~0xFFUL) | value; }
            }
        }

        public struct UnionVPC
        {
            public ulong VProperty64;

            /// <summary>
            /// Race, Sex and Hair are bytes 0, 1 and 2. For 0x030201, Race is 1, Sex is 2 and Hair
            /// is 3, and setting Sex to 5 gives 0x030501.
            /// </summary>
            public byte Race
            {
                get { return (byte)(VProperty64 & 0xFF); }
                set { VProperty64 = (VProperty64 & ~0xFFUL) | value; }
            }

            public byte Sex
            {
                get { return (byte)((VProperty64 >> 8) & 0xFF); }
                set { VProperty64 = (VProperty64 & ~0xFF00UL) | ((ulong)value << 8); }
            }

            public byte Hair
            {
                get { return (byte)((VProperty64 >> 16) & 0xFF); }
                set { VProperty64 = (VProperty64 & ~0xFF0000UL) | ((ulong)value << 16); }
            }
        }

        public delegate void ChangeEquipmentInfo(string partName, string modelName, string[] colorName);
        public delegate void UpdateShowInfo();
        public delegate void ChangeWeaponInfo(ItemSheet itemSheet, ItemSheet.S_StaticFX fx);

        public ChangeEquipmentInfo OnChangeEquipmentInfo;
        public UpdateShowInfo OnUpdateShowInfo;
        public ChangeWeaponInfo OnChangeWeaponInfo;

        public UnionVPA VPA;
        public UnionVPB VPB;
        public UnionVPC VPC;
        public string Head = string.Empty;
        public string[] HeadColor;
        public string Clothe = string.Empty;
        public string[] ClotheColor;
        public ItemSheet DefaultWeapon;

        /// <summary>
        /// Keeps a part that the model now wears ("hair" or "body") and passes it on.
        /// </summary>
        public void SetEquipment(string partName, string modelName, string[] colorName)
        {
            // Only "hair" and "body" are stored, but any other part name is still passed to the
            // listener.
            if (partName == "hair")
            {
                Head = modelName;
                HeadColor = colorName;
            }
            else if (partName == "body")
            {
                Clothe = modelName;
                ClotheColor = colorName;
            }
            if (OnChangeEquipmentInfo != null)
            {
                OnChangeEquipmentInfo(partName, modelName, colorName);
            }
        }

        public void UpdateVPA(UnionVPA newVPA, UnionVPA oldVPA)
        {
            VPA = newVPA;
            // VPA is always stored, but listeners hear of it only when the word changed.
            if (newVPA.VProperty64 != oldVPA.VProperty64 && OnUpdateShowInfo != null)
            {
                OnUpdateShowInfo();
            }
        }

        public void UpdateVPC(UnionVPC newVPC, UnionVPC oldVPC, bool force)
        {
            VPC = newVPC;
            // force makes listeners refresh even when the word is the same.
            if ((force || newVPC.VProperty64 != oldVPC.VProperty64) && OnUpdateShowInfo != null)
            {
                OnUpdateShowInfo();
            }
        }

        public void SetDefaultWeapon(ItemSheet weapon)
        {
            DefaultWeapon = weapon;
            // A null weapon is stored without notice, and a real one is sent with a default, empty
            // effect.
            if (weapon != null && OnChangeWeaponInfo != null)
            {
                OnChangeWeaponInfo(weapon, default(ItemSheet.S_StaticFX));
            }
        }

        public void UpdateVPB(PlayerEntity entity, ulong value, int pI, bool force)
        {
            // The old word is copied before the overwrite so the change test compares against it.
            // The entity hears only of a change or a forced update.
            UnionVPB old = VPB;
            VPB.VProperty64 = value;
            if (entity != null && (force || old.VProperty64 != value))
            {
                entity.OnVPBChanged(VPB);
            }
        }

        public void UpdateVPC(PlayerEntity entity, ulong value, int pI, bool force)
        {
            UnionVPC old = VPC;
            // Going through the other UpdateVPC stores the word and fires OnUpdateShowInfo under
            // the same change-or-force rule. Unlike with VPB, the entity is always called, and the
            // flag tells it whether the word changed or the update was forced.
            UpdateVPC(new UnionVPC { VProperty64 = value }, old, force);
            if (entity != null)
            {
                entity.OnVPCChanged(VPC, force || old.VProperty64 != value);
            }
        }
    }
}
