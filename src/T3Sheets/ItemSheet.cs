/*
 * Holds one item's sheet data and answers questions about it: which equipment slots it fits, its
 * attack ranges taken from MaxStaticProp, its colored name and quality frame sprite, whether a
 * role may use it, and whether it is a currency. Most fields are plain values read through
 * getters. The derived answers are computed on each call from m_ItemType, ItemClass, RoleReq and
 * MaxStaticProp, so nothing is cached and nothing needs a set-up order.
 */
using System.Collections.Generic;
using Common;
using SLOTTYPE;

namespace T3Sheets
{
    /// <summary>
    /// An item (".sitem"): name, icons, type, quality, level and role needs, gem, pet, fashion and
    /// recycling values. An empty role list fits every role.
    /// </summary>
    public class ItemSheet : EntitySheet
    {
        /// <summary>The effect that a weapon of this sheet shows on the model.</summary>
        public struct S_StaticFX
        {
        }

        public string m_Name;
        public string m_Atlas;
        public string m_Icon;
        public string m_SmallIcon;
        public TItemType m_ItemType;
        public TItemClass ItemClass;
        public int itemClassValue;
        public string itemDescription;
        public int userMinLevel;
        public int gemLevel;
        public TGemType gemType;
        public int gemValue;
        public int mCallPetStarLevel;
        public string mItemColor;
        public string mItemMesh;
        public string[] mSeriesItems;
        public int mSwallowCost;
        public int mSwallowExp;
        public string OriginPlace;
        public int GotoType;
        public bool Saleable;
        public string BindTypeName;
        public int FashionComsumeLingQi;
        public int FashionComsumeMoney;
        public uint FashionQuality;
        public List<DfnFashionComsume> FashionComsume;
        string FashionAdvanceSheet;
        DfnItemPetBook ItemPetBook;
        string ShowType;
        string BackGroundDescription;
        /// <summary>
        /// Roles allowed to use the item. Null and an empty array both mean every role, and
        /// IsRoleFix and GetRolReqList treat them alike.
        /// </summary>
        ERole[] RoleReq;
        int SeriseSlot;
        /// <summary>
        /// A Limit of 0 means the item has no time limit, which is exactly what TimeLimited tests.
        /// </summary>
        uint Limit;
        int DisintegrateCost;
        int DisintegrateZQ;
        int LockCostCount;
        int UnLockCostCount;
        /// <summary>
        /// May be null, in which case GetAtk reports ItemStaticProperty.EmptyAtkValue.
        /// </summary>
        List<ItemStaticPropertyModifierValue> MaxStaticProp;

        public string GetFashionAdvanceSheet { get { return FashionAdvanceSheet; } }
        public DfnItemPetBook GetItemPetBook { get { return ItemPetBook; } }
        public int GetLockCostCount { get { return LockCostCount; } }
        public int GetUnLockCostCount { get { return UnLockCostCount; } }

        public string GetItemShowType() { return ShowType; }
        public string GetItemBackGroundDescription() { return BackGroundDescription; }
        public int GetSeriseSlot() { return SeriseSlot; }
        public uint LimitTime() { return Limit; }
        public bool TimeLimited() { return Limit > 0; }
        public int GetDisingerateCost() { return DisintegrateCost; }
        public int GetDisingerateZQProduce() { return DisintegrateZQ; }
        public List<ItemStaticPropertyModifierValue> GetMaxStaticPropList() { return MaxStaticProp; }
        /// <summary>
        /// Physical attack reads the battle property with TypeIndex 2, and magic attack on the next
        /// line reads TypeIndex 1.
        /// </summary>
        public ItemStaticProperty.AtkValue GetPhyAtk() { return GetAtk(2); }
        public ItemStaticProperty.AtkValue GetMagAtk() { return GetAtk(1); }

        /// <summary>
        /// The attack range of battle property typeIndex among the maxima (value to max value).
        /// </summary>
        ItemStaticProperty.AtkValue GetAtk(int typeIndex)
        {
            // Takes the first entry that is a battle property with the requested index; later
            // entries with the same index are ignored.
            ItemStaticPropertyModifierValue prop = MaxStaticProp == null ? null : MaxStaticProp.Find(
                p => p.characterPropertyType == CharacterPropertyType.BattleProperty && p.TypeIndex == typeIndex);
            // No matching entry, or an entry without a modifier, yields
            // ItemStaticProperty.EmptyAtkValue instead of a new value.
            if (prop == null || prop.mModifierValue == null)
            {
                return ItemStaticProperty.EmptyAtkValue;
            }
            ItemStaticProperty.AtkValue atk = new ItemStaticProperty.AtkValue();
            // The range runs from the modifier's own value up to the entry's maximum; for example,
            // modifier 120 and mMaxValue 150 give 120 to 150.
            atk.Min = prop.mModifierValue.Modifier;
            atk.Max = prop.mMaxValue;
            return atk;
        }

        /// <summary>
        /// The equipment slots an item of this type goes in (both hands' slots for rings and
        /// bracelets); none for what is not worn, which EquipSuggestionManager then never suggests.
        /// </summary>
        public List<INVENTORY.TInvLocation> GetEquipLocation()
        {
            TSlotEquipment[] slots;
            // Weapons are tested first, and exactly one branch picks the slot set. The HeHel to
            // MiHel and HeArm to MiArm ranges rely on those types lying next to each other in
            // TItemType. Fashion types map to fashion slots by their offset from Fashion_Headgear,
            // so both enums must keep those entries in matching order.
            if (ItemTypeSupport.IsWeapon(m_ItemType)) slots = new TSlotEquipment[] { TSlotEquipment.Handr };
            else if (m_ItemType == TItemType.Shield || m_ItemType == TItemType.Cuff) slots = new TSlotEquipment[] { TSlotEquipment.Handl };
            else if (m_ItemType >= TItemType.HeHel && m_ItemType <= TItemType.MiHel) slots = new TSlotEquipment[] { TSlotEquipment.Head };
            else if (m_ItemType >= TItemType.HeArm && m_ItemType <= TItemType.MiArm) slots = new TSlotEquipment[] { TSlotEquipment.Chest };
            else if (m_ItemType == TItemType.Glove) slots = new TSlotEquipment[] { TSlotEquipment.Arms };
            else if (m_ItemType == TItemType.Bracelet) slots = new TSlotEquipment[] { TSlotEquipment.Wristl, TSlotEquipment.Wristr };
            else if (m_ItemType == TItemType.Ring) slots = new TSlotEquipment[] { TSlotEquipment.Fingel, TSlotEquipment.Fingerr };
            else if (m_ItemType == TItemType.Necklace) slots = new TSlotEquipment[] { TSlotEquipment.Necklace };
            else if (m_ItemType == TItemType.Belt) slots = new TSlotEquipment[] { TSlotEquipment.Legs };
            else if (m_ItemType == TItemType.Boots) slots = new TSlotEquipment[] { TSlotEquipment.Feet };
            else if (ItemTypeSupport.isFashion(m_ItemType)) slots = new TSlotEquipment[] { TSlotEquipment.Fashion_Headgear + (m_ItemType - TItemType.Fashion_Headgear) };
            else slots = new TSlotEquipment[0];
            // Each slot becomes an equipment-inventory location. A type that is not worn gives an
            // empty list, never null.
            List<INVENTORY.TInvLocation> list = new List<INVENTORY.TInvLocation>();
            foreach (TSlotEquipment slot in slots)
            {
                list.Add(new INVENTORY.TInvLocation(TInventory.enEquipment, (int)slot));
            }
            return list;
        }

        public string GetNameWithColor()
        {
            string name = m_Name;
            // DrawStrWithColor rewrites the local copy with the quality's color, and m_Name itself
            // is left unchanged.
            ClientCommon.DrawStrWithColor(ref name, ItemClass);
            return name;
        }

        /// <summary>
        /// The quality frame's sprite in the icon_ui atlas, named after the quality.
        /// </summary>
        public string GetItemQualitySprite()
        {
            // The sprite name is the TItemClass member name, the same naming
            // UIIconBase.GetQualityIconName uses.
            return ItemClass.ToString();
        }

        public string GetQulitySprite()
        {
            return GetItemQualitySprite();
        }

        public List<ERole> GetRolReqList()
        {
            // Returns a fresh list, so callers may change it without touching RoleReq.
            return RoleReq == null ? new List<ERole>() : new List<ERole>(RoleReq);
        }

        public bool IsRoleFix(ERole role)
        {
            // A role fits when no requirement is set or when it appears in RoleReq; for example,
            // an empty RoleReq fits every role.
            return RoleReq == null || RoleReq.Length == 0 || System.Array.IndexOf(RoleReq, role) >= 0;
        }

        /// <summary>
        /// Money, yuanbao and the values kept as numbers (zhenqi, lingqi, exp, honor), not bag items.
        /// </summary>
        public bool IsCurrency()
        {
            // Relies on the currency types coming first in TItemType, up to and including
            // HonorWater. Any type declared before HonorWater counts as a currency.
            return m_ItemType <= TItemType.HonorWater;
        }
    }
}
