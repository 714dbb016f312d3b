/*
 * Holds the client-side state of fashion advancement: which inventory slot is the main item, which
 * is the vice item, the target sheet and the material list. OnClickFashionItem is driven by
 * GEClickFashionItem after Init registers it. It acts according to FashionMode, and the vice mode
 * needs a main item first. A main pick looks up the advanced sheet, raises GEFlushMainFashionInfo
 * and asks the server for the combine cost. ReceiveCombineCost and ReceiveAdvance handle the
 * server replies that MsgFashion routes here, and raise UI refresh events. SendAdvance sends the
 * stored MainSlot and ViceSlot.
 */
namespace FenteDex
{
	using UnityEngine;
	using System.Collections.Generic;
	using Common;
	using T3Sheets;
	using T3MsgHandle;
	using ZenraLix;

    /// <summary>
    /// 时装进阶
    /// </summary>
	class FashionAdvanceManager : Singleton<FashionAdvanceManager>
	{
        /// <summary>
        /// Number of material entries GetMaterialSheet and GetMaterialNumber accept, so valid
        /// indices are 0 to 2.
        /// </summary>
        private const int MaterialSize = 3;
		private ItemSheet mMainFashionSheet = null;
		private ItemSheet mAdvanceFashionSheet = null;
        private ItemSheet mViceFashionSheet = null;

        /// <summary>
        /// Taken from the main sheet's FashionComsume when a main item is picked; it is not rebuilt
        /// in vice mode.
        /// </summary>
        public List<DfnFashionComsume> mComsumeMaterialList = null;
        /// <summary>
        /// Filled only by ReceiveCombineCost from the server's reply.
        /// </summary>
        public int LegacyCost = 0;
        public int mItemIndex = 0;

        /// <summary>
        /// Neither branch of OnClickFashionItem handles MainShowFashion, so in that mode a click
        /// only records ItemIndex.
        /// </summary>
        private FashioAdvanceMode mFashionMode = FashioAdvanceMode.MainShowFashion;
        /// <summary>
        /// Set when a main pick starts, before the item lookup. The vice branch refuses to run
        /// until this is true; only ResetInfo clears it.
        /// </summary>
        public bool MainFashionFilled = false;

        /// <summary>
        /// Read once from the client setting when the singleton is created. A sheet whose
        /// FashionQuality reaches it cannot be used as main or vice.
        /// </summary>
        private uint MaxQuality = xyjClient.Setting.MaxFashionQuality;

        /// <summary>
        /// Starts true and is cleared by ReceiveAdvance; nothing shown here sets it back to true.
        /// </summary>
        public bool IsLocked = true;

        /// <summary>
        /// 主槽时尚符
        /// </summary>
        private int mMainSlot = -1;
        /// <summary>
        /// 副槽时尚符
        /// </summary>
        private int mViceSlot = -2;

        #region 属性
        /// <summary>
        /// 进阶后的时装
        /// </summary>
        public ItemSheet AdvanceFashionSheet
        {
            get
            {
                return mAdvanceFashionSheet;
            }
            set
            {
                mAdvanceFashionSheet = value;
            }
        }
        /// <summary>
        /// 物品的Index，-1为无穿戴类型
        /// </summary>
        public int ItemIndex
        {
            get
            {
                return mItemIndex;
            }
            set
            {
                this.mItemIndex = value;
            }
        }
        /// <summary>
        /// 消耗的材料列表
        /// </summary>
        public List<DfnFashionComsume> ComsumeMaterialList
        {
            get
            {
                return mComsumeMaterialList;
            }
            set
            {
                mComsumeMaterialList = value;
            }
        }
        /// <summary>
        /// Returns int.MaxValue when no main item is set; otherwise returns the main sheet's money
        /// cost.
        /// </summary>
        public int GetComsumeMoney()
        {
            const int defaultMoney = int.MaxValue;
            if (null != MainFashionSheet)
            {
                return MainFashionSheet.FashionComsumeMoney;
            }
            return defaultMoney;
        }
        /// <summary>
        /// Returns int.MaxValue when no main item is set; otherwise returns the main sheet's
        /// FashionComsumeLingQi.
        /// </summary>
        public int GetComsumeLingQi()
        {
            const int defaultMoney = int.MaxValue;
            if (null != MainFashionSheet)
            {
                return MainFashionSheet.FashionComsumeLingQi;
            }
            return defaultMoney;
        }
        /// <summary>
        /// 主时装Sheet
        /// </summary>
        public ItemSheet MainFashionSheet
        {
            get
            {
                return mMainFashionSheet;
            }
            set
            {
                mMainFashionSheet = value;
            }
        }
        /// <summary>
        /// 副时装
        /// </summary>
        public ItemSheet ViceFashionSheet
        {
            get
            {
                return mViceFashionSheet;
            }
            set
            {
                mViceFashionSheet = value;
            }
        }
        /// <summary>
        /// 进阶的模式
        /// </summary>
        public FashioAdvanceMode FashionMode
        {
            get
            {
                return mFashionMode;
            }
            set
            {
                mFashionMode = value;
            }
        }
        public int MainSlot
        {
            get
            {
                return mMainSlot;
            }
            set
            {
                mMainSlot = value;
            }
        }
        /// <summary>
        /// The backing field starts at -2 while MainSlot starts at -1, so the two differ before any
        /// pick. ResetInfo sets both to -1.
        /// </summary>
        public int ViceSlot
        {
            get
            {
                return mViceSlot;
            }
            set
            {
                mViceSlot = value;
            }
        }
        #endregion

        /// <summary>
        /// Registers OnClickFashionItem for GEClickFashionItem.
        /// </summary>
        public void Init()
        {
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEClickFashionItem, OnClickFashionItem);
        }
		
		public void Clear()
		{
		
		}

        /// <summary>
        /// Clears the picks and both slots but keeps AdvanceFashionSheet, ComsumeMaterialList,
        /// ItemIndex, FashionMode and LegacyCost.
        /// </summary>
        public void ResetInfo()
        {
            this.MainFashionSheet = null;
            this.ViceFashionSheet = null;
            MainFashionFilled = false;
            ViceSlot = -1;
            MainSlot = -1;
        }

        #region OnClickFashionItem
        private void OnClickFashionItem(ClientEvent eve)
        {
            if (eve == null)
            {
                return;
            }
            // The event must carry exactly one parameter, the inventory location of the clicked
            // item.
            if (eve.GetParametersCout() != 1)
            {
                return;
            }
            INVENTORY.TInvLocation loc = null;
            eve.GetParameter<INVENTORY.TInvLocation>(ref loc, 0);
            if (loc == null)
            {
                return;
            }
            // Recorded before the mode is checked, so it changes even when a later check rejects
            // the click.
            this.ItemIndex = loc.Slot;
            
            //如果为提升模式
            if (FashionMode == FashioAdvanceMode.MainFashion)
            {
                MainFashionFilled = true;


                GameItemSlot mainItem = PlayerInvManager.GetInstance().GetItem(loc);
                if (mainItem == null)
                {
                    return;
                }
                // The slot is stored before the sheet and quality checks, so a rejected main item
                // still occupies MainSlot.
                MainSlot = this.ItemIndex;

                //装备主显示时装,MainItem在时装界面为点击的时装，ViceItem在这里即为时尚符
                this.MainFashionSheet = mainItem.GetSheet();

                if (MainFashionSheet == null)
                {
                    return;
                }

                //如果时尚符质量大于最大质量
                if (MainFashionSheet.FashionQuality >= MaxQuality)
                {
                    // Example: with MaxQuality 5, a main item of quality 5 shows
                    // MAX_QUALITY_FASHION and no advance sheet is looked up.
                    MessageCodeMgr.GetInstance().ShowMessage("MAX_QUALITY_FASHION");
                    return;
                }
                // A null or empty advance id becomes an empty string so Trim can run; the lookup
                // result then decides whether to continue.
                string sheetID = MainFashionSheet.GetFashionAdvanceSheet;
                if (string.IsNullOrEmpty(sheetID))
                {
                    sheetID = string.Empty;
                }
                //获取进阶后的时尚符
                this.AdvanceFashionSheet = SheetManager.GetInstance().GetItemSheet(sheetID.Trim());
                if (AdvanceFashionSheet == null)
                {
                    return;
                }
                // The material list and the flush event only happen once an advance target sheet
                // has been found.
                ComsumeMaterialList = MainFashionSheet.FashionComsume;
                RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFlushMainFashionInfo);

                // Sends the current ViceSlot as well, which is still -2 or -1 when no vice item
                // has been picked.
                SendCombineCost();
            }
            else if (FashionMode == FashioAdvanceMode.ViceFashion)//如果为副进阶
            {
                
                // A vice pick before any main pick shows PUT_MAINFASHION_FIRST and changes nothing
                // else.
                if (!MainFashionFilled)
                {
                    MessageCodeMgr.GetInstance().ShowMessage("PUT_MAINFASHION_FIRST");
                    return;
                }
                GameItemSlot viceItem = PlayerInvManager.GetInstance().GetItem(loc);
                if (viceItem == null)
                {
                    return;
                }
                ViceSlot = this.ItemIndex;
                // Picking the main item's own slot as vice resets ViceSlot to -1 and shows
                // SAME_FASHION.
                if (ViceSlot == MainSlot)
                {
                    ViceSlot = -1;
                    MessageCodeMgr.GetInstance().ShowMessage("SAME_FASHION");
                    return;
                }

                //取出时装的
                this.ViceFashionSheet = viceItem.GetSheet();
                if (ViceFashionSheet == null)
                {
                    return;
                }
                //如果大于最大质量
                if (ViceFashionSheet.FashionQuality >= MaxQuality)
                {
                    MessageCodeMgr.GetInstance().ShowMessage("MAX_QUALITY_FASHION");
                    return;
                }
                //新添加，判断主副时装套装是否相同
                if (ViceFashionSheet != null && ViceFashionSheet.sheetID != null && MainFashionSheet != null && MainFashionSheet.sheetID != null && !string.IsNullOrEmpty(ViceFashionSheet.sheetID.GetSheetID()) && !string.IsNullOrEmpty(MainFashionSheet.sheetID.GetSheetID()) && ViceFashionSheet.sheetID.GetSheetID() != MainFashionSheet.sheetID.GetSheetID())
                {
                    // Rejects only when both sheet ids are present and differ; if either id is
                    // null or empty, the vice item is accepted.
                    MessageCodeMgr.GetInstance().ShowMessage("NOT_SAME_SHEET_FASHION");
                    return;   
                }


                // Unlike the main branch, a vice pick does not request a new combine cost.
                RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFlushViceFashionInfo);
            }
        }
        #endregion
        //判断主副时装套装是否相同
        public bool checkSameSheet()
        {
            // Same rule as the vice pick: returns false with NOT_SAME_SHEET_FASHION only when both
            // ids exist and differ, and true in every other case, including a missing sheet.
            if (ViceFashionSheet != null && ViceFashionSheet.sheetID != null && MainFashionSheet != null && MainFashionSheet.sheetID != null && !string.IsNullOrEmpty(ViceFashionSheet.sheetID.GetSheetID()) && !string.IsNullOrEmpty(MainFashionSheet.sheetID.GetSheetID()) && ViceFashionSheet.sheetID.GetSheetID() != MainFashionSheet.sheetID.GetSheetID())
            {
                MessageCodeMgr.GetInstance().ShowMessage("NOT_SAME_SHEET_FASHION");
                return false;
            }
            return true;
                
        }

        /// <summary>
        /// 根据材料的索引取得Sheet
        /// </summary>
        /// <param name="index">0-2</param>
        public ItemSheet GetMaterialSheet(int index)
        {
            // Example: index 3 gives null because MaterialSize - 1 is 2; index 1 reads the second
            // entry of ComsumeMaterialList.
            if (index < 0 || index > MaterialSize - 1)
            {
                return null;
            }
            // A blank Sheet name gives null; otherwise the name is trimmed before the sheet
            // lookup.
            if(string.IsNullOrEmpty(ComsumeMaterialList[index].Sheet))
            {
                return null;
            }
            return SheetManager.GetInstance().GetItemSheet(ComsumeMaterialList[index].Sheet.Trim());
        }
        /// <summary>
        /// 根据材料的索引取得需要的数量
        /// </summary>
        public uint GetMaterialNumber(int index)
        {
            // Out-of-range indices return uint.MaxValue in place of a real count.
            if (index < 0 || index > MaterialSize - 1)
            {
                return uint.MaxValue;
            }
            return ComsumeMaterialList[index].Number;
        }
        /// <summary>
        /// Sends whatever MainSlot and ViceSlot currently hold, without checking them here.
        /// </summary>
        public void SendAdvance()
        {
            MsgFashion.SendAdvance(MainSlot, ViceSlot);
        }
        /// <summary>
        /// The reply body is not read; its arrival alone unlocks and raises GEClearFashionInfo.
        /// </summary>
        public void ReceiveAdvance(ref BitMemStream bms)
        {
            if (null == bms)
            {
                return;
            }
            IsLocked = false;
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEClearFashionInfo);
        }
        /// <summary>
        /// Reads one int cost from the reply into LegacyCost before raising GEFlushFashionMoney, so
        /// listeners see the new value.
        /// </summary>
        public void ReceiveCombineCost(ref BitMemStream bms)
        {
            if (null == bms)
            {
                return;
            }
            bms.Serial(ref LegacyCost);
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFlushFashionMoney);
        }
        /// <summary>
        /// 发送进阶费用请求
        /// </summary>
        public void SendCombineCost()
        {
            MsgFashion.SendCombineCost(MainSlot, ViceSlot);
        }

        /// <summary>
        /// Returns int.MaxValue when no advance target is known; otherwise returns its
        /// userMinLevel.
        /// </summary>
        public int getAdvanceFashionLevel()
        {

            const int defaultLevel = int.MaxValue;
            if (null != AdvanceFashionSheet)
            {
                return AdvanceFashionSheet.userMinLevel;
            }
            return defaultLevel;
        }
       
	}
}
