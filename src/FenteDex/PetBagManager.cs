/*
 * Holds the player's pet debris counts received from the server and works out how many an exchange
 * needs. LoadData replaces the whole list from a stream. ExchangeSuccess reloads it and raises a
 * refresh event. The count helpers use the exchange sheet named by Setting.PetExchangeListSheet to
 * map an item name to its debris sheet and the amounts it needs.
 */
using System.Collections.Generic;
using ZenraLix;
using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// 宠物背包管理类
    /// </summary>
    class PetBagManager : Singleton<PetBagManager>
    {
        List<DebrisInfo> DebrisList;            //碎片列表

        public PetBagManager()
        {
            DebrisList = new List<DebrisInfo>();
        }

        //读取碎片背包信息
        public void LoadData(ref ZenraLix.BitMemStream bmStream)
        { 
            if (DebrisList == null)
                DebrisList = new List<DebrisInfo>();

            // Each load replaces the list; entries are not merged with earlier data.
            DebrisList.Clear();

            int count = 0;
            bmStream.Serial(ref count);
            for (int i = 0; i < count; i++)
            {
                DebrisInfo debris = new DebrisInfo();
                debris.Serial(ref bmStream);
                DebrisList.Add(debris);
            }
        }

        //兑换成功
        public void ExchangeSuccess(ref ZenraLix.BitMemStream bmStream)
        { 
            // The debris list comes first in this message and the pet sheet id follows it, so the
            // two reads must stay in this order.
            LoadData(ref bmStream);

            uint petSheetId = 0;
            bmStream.Serial(ref petSheetId);

            RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEFlushDebrisInfo);
        }

        //取得某条碎片的数量
        public int GetDebrisCount(string itemName)
        {
            T3Sheets.ExchangeSheetList exchangeSheet = GetExchangeSheet();
            if (exchangeSheet == null)
                return 0;
            uint pieceSheetId = exchangeSheet.GetExchangeDebrisSheetId(itemName);
            if (DebrisList == null)
                return 0;
            int count = DebrisList.Count;
            // Returns the count of the first entry with that sheet id; no entry gives 0.
            for (int i = 0; i < count; ++i)
            {
                if (DebrisList[i].SheetId == pieceSheetId)
                    return DebrisList[i].Count;
            }
            return 0;
        }

        //取得兑换某宠需要的碎片数
        public int GetExchangeDebrisTotal(string itemName)
        {
            T3Sheets.ExchangeSheetList exchangeSheet = GetExchangeSheet();
            if (exchangeSheet == null)
                return 0;
            return exchangeSheet.GetExchangeDebrisCount(itemName);
        }

        //取得某宠需要使用的共通碎片
        public int GetUseCommonDebrisCount(string itemName)
        {
            T3Sheets.ExchangeSheetList exchangeSheet = GetExchangeSheet();
            if (exchangeSheet == null)
                return 0;

            int debrisTotal = exchangeSheet.GetExchangeDebrisCount(itemName); //需要碎片数
            int debrisMin = exchangeSheet.GetExchangeMinDebrisCount(itemName); //最小碎片数（碎片数起始随机上线）
            uint commonDebrisCount = exchangeSheet.GetCommonDebrisCount(itemName); //共通碎片数
            int curDebrisCount = GetDebrisCount(itemName); //当前已有碎片数

            // Worked example: total 10, minimum 4, common 3, owned 8. This gives 10 - 4 = 6, then
            // it is capped to common 3, then to 10 - 8 = 2, so 2 is returned. Owning more than the
            // total gives a negative value, which is clamped to 0.
            int needDebris = debrisTotal - debrisMin;
            if ((long)commonDebrisCount < needDebris)
                needDebris = (int)commonDebrisCount;
            if (debrisTotal - curDebrisCount < needDebris)
                needDebris = debrisTotal - curDebrisCount;
            if (needDebris < 0)
                needDebris = 0;

            return needDebris;
        }

        public T3Sheets.ExchangeSheetList GetExchangeSheet()
        {
            return SheetManager.GetInstance().GetExchangeListSheet(Setting.PetExchangeListSheet);
        }
    }
}
