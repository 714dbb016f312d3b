/*
 * Supports fashion inheritance on the client. It keeps a 64-entry price table indexed by series
 * slot, which the server's TRANS_PRICE message fills. It validates a main and vice pair, resolves
 * the resulting sheet from the vice item's series list, and reports the price through
 * ComputeTransPrice. Send and receive go through MsgFashion, and a success reply raises
 * GEFahsTransSuccess with the price.
 */
using UnityEngine;
using T3Sheets;
using Common;
using T3MsgHandle;
using ZenraLix;


namespace FenteDex
{
    //时装传承器
    public class FashionTransManager : Singleton< FashionTransManager >
    {
        /// <summary>
        /// Indexed by series slot from 0 to 63. A 0 entry means the server sent no price for that
        /// slot.
        /// </summary>
        int[] mTransPriceTable = null;
        public FashionTransManager( )
        {
            mTransPriceTable = new int[64];
            for(int index = 0; index < 64; ++index)
            {
                mTransPriceTable[index] = 0;
            }
        }
        //传承成功
        public void OnTransSuccess(ref BitMemStream impulse)
        {
            if(impulse == null)
            {
                return ;
            }
            // The success reply carries one int price, which is passed as the event's only
            // parameter.
            int price = 0;
            impulse.Serial(ref price);
            //传承成功
            ClientEvent e =  RealSingleton< ClientEventManager >.GetInstance().AddEvent(GameEventID.GEFahsTransSuccess);
            e.AddParameter(price);
        }

        public void OnImpulseFashionTransPrice(ref BitMemStream impulse)
        {
            if(impulse == null)
            {
                return ;
            }
            // The whole table is zeroed before each update, so slots missing from the new message
            // drop back to 0.
            for(int index = 0; index < 64; ++index)
            {
                mTransPriceTable[index] = 0;
            }
            int count = 0;
            // The body is a count followed by that many pairs of series slot and price.
            impulse.Serial(ref count);
            for(int idx = 0; idx < count; ++idx)
            {
                int serise = 0;
                int price = 0;
                // Both values are read before validation, so a skipped pair still consumes its
                // bytes and the next pair stays aligned.
                impulse.Serial(ref serise);
                impulse.Serial(ref price);

                // Example: count 2 with pairs (3, 500) and (70, 100) sets slot 3 to 500. Slot 70
                // is out of range and ignored, and a price of 0 or less is ignored too.
                if(serise < 0 || serise >= 64)
                {
                    continue;
                }
                if(price <= 0)
                {
                    continue;
                }
                mTransPriceTable[serise] = price;
            }
        }

        /// <summary>
        /// The result is the entry of the vice item's series list at the main item's series slot.
        /// </summary>
        public ItemSheet GetTransTarget(GameItemSlot mainItem, GameItemSlot viceItem)
        {
            if(mainItem == null || mainItem.GetSheet() == null)
            {
                return null;
            }
            if(viceItem == null || viceItem.GetSheet() == null)
            {
                return null;
            }
            int mainSerise = mainItem.GetSheet().GetSeriseSlot();
            int viceSerise = viceItem.GetSheet().GetSeriseSlot();

            // A series slot of 64 on either item is refused before any indexing.
            if(mainSerise == 64 || viceSerise == 64)
            {
                return null;
            }
            // Example: main slot 2 with a vice series list of length 4 yields the sheet named by
            // seriseItems[2]. A list of length 2 yields null.
            string[] seriseItems = viceItem.GetSheet().mSeriesItems;
            if(seriseItems == null || seriseItems.Length <= mainSerise)
            {
                return null;
            }
            ItemSheet outItem = SheetManager.GetInstance().GetItemSheet(seriseItems[mainSerise]);

            return outItem;
        }

        /// <summary>
        /// The price depends only on the main item's series slot. On any failure rOutPrice stays 0
        /// and the result is false.
        /// </summary>
        public bool ComputeTransPrice(GameItemSlot mainItem, GameItemSlot viceItem, out int rOutPrice)
        {
            rOutPrice = 0;
            if(mainItem == null || mainItem.GetSheet() == null)
            {
                return false;
            }
            if(mTransPriceTable == null)
            {
                return false;
            }

            int seriseSlot = mainItem.GetSheet().GetSeriseSlot();
            if(seriseSlot == 64)
            {
                return false;
            }
            if(seriseSlot < 0 || seriseSlot >= mTransPriceTable.Length)
            {
                return false;
            }
            // Can return true with price 0 when the server sent no price for that slot.
            rOutPrice = mTransPriceTable[seriseSlot];
            return true;
        }

        //可以是传承器的主材料时装么?
        public bool CanBeMainItem(GameItemSlot mainItem)
        {
            if(mainItem == null)
            {
                return false;
            }
            ItemSheet sheet = mainItem.GetSheet();
            if(sheet == null)
            {
                return false;
            }
            // Any item whose sheet is a fashion type can be the main item.
            if(ItemTypeSupport.isFashion(sheet.m_ItemType) == false)
            {
                return false;
            }

            return true;
        }
        //可以是传承器的副材料时装么？
        public bool CanBeViceItem(GameItemSlot viceItem)
        {
            if(viceItem == null)
            {
                return false;
            }
            ItemSheet sheet = viceItem.GetSheet();
            if(sheet == null)
            {
                return false;
            }
            if(ItemTypeSupport.isFashion(sheet.m_ItemType) == false)
            {
                return false;
            }
            string[] seriseItems = sheet.mSeriesItems;
            if(seriseItems == null || seriseItems.Length == 0)
            {
                return false;
            }
            // The vice item must be the sheet that the first entry of its own series list resolves
            // to.
            ItemSheet othreSheet = SheetManager.GetInstance().GetItemSheet(seriseItems[0]);
            //通过第一个在套装内的位置判断
            if(othreSheet != sheet)
            {
                return false;
            }

            return true;
        }

        //检查传承语义
        public bool CanTrans(GameItemSlot mainitem, GameItemSlot viceItem, out string rOutMsg)
        {
            rOutMsg = string.Empty;
            // Checks run in a fixed order, and the first failure names the message key. Two null
            // items are equal here, so they report FATRANS_SAMEITEM.
            if(mainitem == viceItem)
            {
                rOutMsg = "FATRANS_SAMEITEM";
                return false;
            }

            if(CanBeMainItem(mainitem) == false)
            {
                rOutMsg = "FATRANS_INVMAIN";
                return false;
            }
            if(CanBeViceItem(viceItem) == false)
            {
                rOutMsg = "FATRANS_INVVICE";
                return false;
            }

            // Reached only after both items passed their checks, so both sheets are non-null.
            if(mainitem.GetSheet().m_ItemType != viceItem.GetSheet().m_ItemType)
            {
                rOutMsg = "FATRANS_DIFFTYPE";
                return false;
            }
            rOutMsg = string.Empty;
            return true; 
        }

        /// <summary>
        /// Slots are sent as uint, unlike the int slots MsgFashion.SendAdvance takes.
        /// </summary>
        public void SendFashionTrans(uint mainSlot, uint viceSlot)
        {
            MsgFashion.sendFashionTrans(mainSlot, viceSlot);
        }
    }
}
