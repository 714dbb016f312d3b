/*
 * Holds the renewal state that the window shares: the selected inventory location and a day count
 * that the +/- steps keep within 1 to 30. It reads the item's sheet and expiry through
 * PlayerInvManager and builds the projected expiry date. It sends the renewal request and opens an
 * item selector limited to time-limited bag equipment. A selection does not write the location
 * directly: SetRenewEquip raises a GEClickHonorEquipment event, and the window's handler stores
 * the location.
 */
using System;
using Common;
using UnityEngine;

namespace FenteDex
{
    class EquipmentRenewManager: Singleton<EquipmentRenewManager>
    {
        /// <summary>
        /// Null means no item is selected. The getters pass it to PlayerInvManager.GetItem as is.
        /// </summary>
        global::INVENTORY.TInvLocation mCurInvLocation;
        /// <summary>
        /// Starts at one day, and Clear and the window's close and remove paths set it back to 1.
        /// </summary>
        int mEquipmentRenewDays = 1 ;

        //当前续费道具的下标
        private const int mInvalidSlot = -1;

        //装备续费道具最大天数
        private const int RenewHighestDays = 30;
        public void Clear()
        {
            this.mEquipmentRenewDays = 1;   //初始续费一天
            this.mCurInvLocation = null;
        }

        public int GetRenewDays()
        {
            return this.mEquipmentRenewDays;
        }

        /// <summary>
        /// Stores the value without a range check. The typed-input path caps it at RenewHighestDays
        /// first.
        /// </summary>
        public void SetRenewDays(int renewDays)
        {
            this.mEquipmentRenewDays = renewDays;
        }

        public T3Sheets.ItemSheet GetEquipmentRenewSheet()
        {
            GameItemSlot slot = Singleton<PlayerInvManager>.GetInstance().GetItem(this.mCurInvLocation);
            if(null != slot)
            {
                return slot.GetSheet();
            }
            return null;
        }

        /// <summary>
        /// Returns the item's current expiry string with no days added. An expiry of 0 counts as no
        /// expiry and gives empty text.
        /// </summary>
        public string GetEquipmentExpireTime()
        {
            GameItemSlot slot = Singleton<PlayerInvManager>.GetInstance().GetItem(this.mCurInvLocation);
            if(null == slot || slot.GetExpirtedTime() == 0)
            {
                return string.Empty;
            }
            return slot.GetExpirtedTimeString();
        }

        /// <summary>
        /// Converts the stored expiry through ClientTime, adds the chosen days and formats the
        /// date. Example: an item expiring on day D with 5 days chosen shows D+5.
        /// </summary>
        public string GetEquipmentTime()
        {
            GameItemSlot slot = Singleton<PlayerInvManager>.GetInstance().GetItem(this.mCurInvLocation);
            if(null == slot || slot.GetExpirtedTime() == 0)
            {
                return string.Empty;
            }
            UInt32 expireTime = slot.GetExpirtedTime();
            DateTime dt = ClientTime.GetDataTime(expireTime);
            dt = dt.AddDays(this.mEquipmentRenewDays);
            return dt.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Example: at 30 days the check 31 &lt;= 30 fails, so the max-days tip is shown and false
        /// tells the caller not to redraw the cost.
        /// </summary>
        public bool AddDays()
        {
            if(this.mEquipmentRenewDays + 1 <= RenewHighestDays)
            {
                this.mEquipmentRenewDays ++;
                return true;
            }
            else
            {
                string showTips = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Equipment_Renew_Max_Days");
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(showTips);
            }
            return false;
        }

        /// <summary>
        /// One day is the floor, and at 1 this shows the min-days tip and returns false.
        /// </summary>
        public bool MinusDays()
        {
            if(this.mEquipmentRenewDays > 1)
            {
                this.mEquipmentRenewDays --;
                return true;
            }
            else
            {
                string showTips = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Equipment_Renew_Min_Days");
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(showTips);
            }
            return false;
        }

        /// <summary>
        /// Checks the day bounds and the selection before sending. The message carries only the
        /// slot index, cast to UInt32, and the day count.
        /// </summary>
        public void EquipmentRenew()
        {
            if(this.mEquipmentRenewDays < 0)
            {
                string showTips = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Equipment_Renew_Min_Days");
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(showTips);
                return;
            }
            if(this.mEquipmentRenewDays > RenewHighestDays)
            {
                string showTips = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Equipment_Renew_Max_Days");
                RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(showTips);
                return;
            }
            if(this.mCurInvLocation == null)
            {
                return;
            }
            T3MsgHandle.MsgItem.SendReNewItem((UInt32)this.mCurInvLocation.Slot, this.mEquipmentRenewDays);
        }

        public int GetRenewHighestDays()
        {
            return (int)EquipmentRenewManager.RenewHighestDays;
        }

        /// <summary>
        /// Builds the equipment filter, lists matching bag locations in sorted order, keeps only
        /// time-limited items, and opens the common selector for one item with SetRenewEquip as the
        /// callback.
        /// </summary>
        public void EquipSelect()
        {
            PlayerInvManager.CItemFilterParam param = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.Equip);
            System.Collections.Generic.List<INVENTORY.TInvLocation> itemList = Singleton<PlayerInvManager>.GetInstance().GetSortedList(param,
                TItemAssemble.enBag,
                null);
            itemList = this.EquipSift(itemList);
            ItemSelectManager.HandleItemOneSelected itemSelect = this.SetRenewEquip;
            Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, itemList, itemSelect, 1, true);
        }

        //设置当前续费角色的道具
        private void SetRenewEquip(global::INVENTORY.TInvLocation firstSelectd)
        {
            // A null choice is ignored. Otherwise the inventory type and slot are added in that
            // order, which the window reads back as parameters 0 and 1.
            if(null ==  firstSelectd)
            {
                return;
            }

            INVENTORY.TInventory containerId = firstSelectd.InvType;
            int itemIndex = firstSelectd.Slot;
            ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEClickHonorEquipment);
            if(null != eve)
            {
                eve.AddParameter(containerId);
                eve.AddParameter(itemIndex);
            }
        }

        /// <summary>
        /// Returns a new list, never null even for null input. Null entries, locations with no item
        /// or sheet, and sheets whose LimitTime is 0 are dropped, so only items with a time limit
        /// reach the selector.
        /// </summary>
        private System.Collections.Generic.List<INVENTORY.TInvLocation> EquipSift(System.Collections.Generic.List<INVENTORY.TInvLocation> itemList)
        {
            System.Collections.Generic.List<INVENTORY.TInvLocation> showList = new System.Collections.Generic.List<INVENTORY.TInvLocation>();
            if(null != itemList)
            {
                for(int i = 0; i < itemList.Count; i ++)
                {
                    if(null ==  itemList[i])
                    {
                        continue;
                    }
                    GameItemSlot slot = Singleton<PlayerInvManager>.GetInstance().GetItem(itemList[i]);
                    if(null == slot || null == slot.GetSheet() || slot.GetSheet().LimitTime() == 0)
                    {
                        continue;
                    }
                    showList.Add(itemList[i]);
                }
            }
            return showList;
        }

        public global::INVENTORY.TInvLocation CurInvLocation
        {
            get{return mCurInvLocation;}
            set{mCurInvLocation = value;}
        }

        /// <summary>
        /// Always returns -1, and the setter discards anything assigned.
        /// </summary>
        public int InvalidSlot
        {
            get{return mInvalidSlot;}
            set{}
        }
    }
}
