/*
 * Computes two equipment costs from sheet data, shared through a singleton. GetLegacyCostValue
 * turns two GameItemEx objects into their sheets and the old item's enchant level, then calls
 * GetLegacyCost, which multiplies three factors looked up in the legacy cost sheet.
 * GetLegacyCostValue maps any failure to -1. GetDisintegrateCost walks a set of selected item
 * widgets and adds their money cost, produced value and count onto caller-supplied totals.
 */
using UnityEngine;
using Common;
using T3Sheets;
using T3MsgHandle;
using ProtoBuf;
using ZentaRix;


namespace FenteDex
{

    /// <summary>
    /// 洗炼背包管理器
    /// </summary>

    public class PolishInvManager : Singleton<PolishInvManager>
    {
        public PolishInvManager()
        {
        }

        /// <summary>
        /// The price is the product of three factors: one from the old item's type, one from the
        /// new item's class and one from the old item's enchant level. For example, factors 2, 3
        /// and 5 give 30. A null sheet, a negative level, a missing cost sheet or any failed factor
        /// lookup returns false, with rOutPrice left at 0.
        /// </summary>
        public bool GetLegacyCost(ItemSheet oldItemSheet , int oldItemEchLv , ItemSheet newItemSheet , ref int rOutPrice)
        {
            rOutPrice = 0;
            if (oldItemSheet == null || newItemSheet == null)
            {
                return false;
            }

            if (oldItemEchLv < 0)
            {
                return false;
            }

            LegacyCostSheet sheet = Singleton<SheetManager>.GetInstance().GetSheetByName(xyjClient.Setting.LegacyCostSheet) as LegacyCostSheet;
            if (sheet == null)
            {
                return false;
            }
            int typeFactor = 0, classFactor = 0, soulFactor = 0;

            if (!sheet.GetTypeFactor(oldItemSheet.m_ItemType, ref typeFactor))
            {
                return false;
            }

            if (!sheet.GetClassFactor(newItemSheet.ItemClass, ref classFactor))
            {
                return false;
            }


            if (!sheet.GetSoulFactor(oldItemEchLv, ref soulFactor))
            {
                return false;
            }

            rOutPrice = typeFactor * classFactor * soulFactor;
            return true;
        }

        /// <summary>
        /// Returns -1 for a null item or when GetLegacyCost fails, so callers treat -1 as "no
        /// price".
        /// </summary>
        public int GetLegacyCostValue(GameItemEx oldItemEx , GameItemEx newItemEx)
        {
            if(oldItemEx == null || newItemEx == null)
            {
                return -1;
            }
            ItemSheet oldSheet = oldItemEx.GetItemSheet();
            ItemSheet newSheet = newItemEx.GetItemSheet();
            int oldEnchLv = oldItemEx.GetEnchantLv();
            int price = 0;
            if(!GetLegacyCost(oldSheet , oldEnchLv , newSheet , ref price))
            {
                return -1;
            }

            return price;
        }

        /// <summary>
        /// The results are added to the ref arguments rather than assigned, so callers must zero
        /// them first to get a fresh total. An entry is skipped and not counted when it is null,
        /// when its location is not found in the player inventory, or when its sheet is null.
        /// </summary>
        public void GetDisintegrateCost(UIGameItemEx2[] gameItemArray, ref int disCount, ref int costMoney, ref int produceLQ)
        {
            if (gameItemArray == null)
            {
                return;
            }

            //统计拆解获得的灵力和费用
            for (int i = 0; i < gameItemArray.Length; ++i)
            {
                UIGameItemEx2 gameItem = gameItemArray[i];

                if (gameItem == null)
                {
                    continue;
                }
                GameItemSlot gameItemSlot = Singleton<PlayerInvManager>.GetInstance().GetItem(gameItem.GetInfo());
                if (gameItemSlot == null)
                {
                    continue;
                }
                int produceMinLQ = 0;// 默认为强化0级的灵气值  
                // The enchant level is used as a string key, so level 3 looks up "3". When an
                // entry is found, its backLingqiValue is added to the sheet's base produce value:
                // a base of 10 plus 5 gives 15. Otherwise only the base is used.
                BackLingQiInfo backLingQiInfo = Singleton<BackLingQiManager>.GetInstance().GetProduceLingQiValue(gameItemSlot.GetEnchantLv().ToString());
                ItemSheet itemSheet = gameItemSlot.GetSheet();
                if (itemSheet != null)
                {
                    if (backLingQiInfo != null)
                    {                       
                        produceMinLQ = itemSheet.GetDisingerateZQProduce() + backLingQiInfo.backLingqiValue;//玩家强化过灵气返回获取到的灵气*（从错表中获取的灵气值+强化过的该等级回收的灵气值）
                    }
                    else
                    {
                        produceMinLQ = itemSheet.GetDisingerateZQProduce();//灵气
                    }

                    costMoney = costMoney + itemSheet.GetDisingerateCost();//货币
                    produceLQ = produceLQ + produceMinLQ;//返回获取到的灵气

                    disCount = disCount + 1;
                }
            }
        }
    }
}
