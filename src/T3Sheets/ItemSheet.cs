using System.Collections.Generic;
using Common;

namespace T3Sheets
{
    /// <summary>
    /// An item (".sitem"): name, icons, type, quality, level and role needs, gem, pet, fashion and
    /// recycling values. An empty role list fits every role.
    /// </summary>
    public class ItemSheet : EntitySheet
    {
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
        public int gemType;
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
        ERole[] RoleReq;
        int SeriseSlot;
        uint Limit;
        int DisintegrateCost;
        int DisintegrateZQ;
        int LockCostCount;
        int UnLockCostCount;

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

        public string GetNameWithColor()
        {
            string name = m_Name;
            ClientCommon.DrawStrWithColor(ref name, ItemClass);
            return name;
        }

        /// <summary>
        /// The quality frame's sprite in the icon_ui atlas, named after the quality.
        /// </summary>
        public string GetItemQualitySprite()
        {
            return ItemClass.ToString();
        }

        public string GetQulitySprite()
        {
            return GetItemQualitySprite();
        }

        public List<ERole> GetRolReqList()
        {
            return RoleReq == null ? new List<ERole>() : new List<ERole>(RoleReq);
        }

        public bool IsRoleFix(ERole role)
        {
            return RoleReq == null || RoleReq.Length == 0 || System.Array.IndexOf(RoleReq, role) >= 0;
        }

        /// <summary>
        /// The tooltip text of one item of this sheet, as GameItemEx writes it.
        /// </summary>
        public string GetTooltip(List<GameItemEx.ItemToolTipBlock> blockList, bool isBagTooltip = false)
        {
            ZentaRix.PBMsgItem pb = new ZentaRix.PBMsgItem();
            pb.slot_info = new ZentaRix.PBMsgInvSlot();
            pb.slot_info.sheet_id = sheetID.ID;
            pb.slot_info.quantity = 1;
            GameItemEx item = new GameItemEx();
            item.LoadFromPB(pb);
            return item.GetTooltip(blockList, isBagTooltip);
        }
    }
}
