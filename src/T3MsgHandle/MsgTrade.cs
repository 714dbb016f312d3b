/*
 * Connects shop, consignment and mystery-shop messages to the client's trade managers, and builds
 * the matching requests. Most handlers pass the raw stream to TradeManager, ConsignManager or
 * SuperTradeManager, which read the fields. impulseSetShopName is the exception and decodes its
 * two fields itself. Every send method resets the shared MsgClient.mOutMsg buffer, writes a named
 * header through GenericXmlMsgHeaderManager, appends its fields and hands the stream to
 * PushToServer. Since they all share that buffer, only one request can be built at a time. If
 * PushNameToStream rejects the header name, nothing is sent.
 */
using System;
using Common;
using ZentaRix;
using ZenraLix;
using FenteDex;

namespace T3MsgHandle
{
    public class MsgTrade : MsgSuperFather
    {
        public MsgTrade()
        {

        }

        /// <summary>
        /// Binds each BOTCHAT header name to its handler. The forwarding handlers read nothing, so
        /// the called manager must read the fields in the order the message carries them.
        /// </summary>
        public override void RegisterMessageHandler()
        {
            AddMessageHandler("BOTCHAT:SHOP_NAME", impulseSetShopName);
            AddMessageHandler("BOTCHAT:ANSWER_CONSIGN", impulseAnswerConsign);
            AddMessageHandler("BOTCHAT:Add_MY_CONSIGN", impulseAddMyConsign);
            AddMessageHandler("BOTCHAT:ANSWER_MY_CONSIGN", impulseAnswerMyConsign);
            AddMessageHandler("BOTCHAT:UPDATE_MY_CONSIGN", impulseUpdateMyConsign);
            AddMessageHandler("BOTCHAT:REMOVE_MY_CONSIGN", impulseRemoveMyConsign);
            AddMessageHandler("BOTCHAT:SHOP_INFO_EX", impulseReciveShopInfo);
            AddMessageHandler("BOTCHAT:REMOVE_CONSIGN", impulseRemoveConsign);
            AddMessageHandler("BOTCHAT:MYSTERY_INFO", impulseMysteryInfo);
            AddMessageHandler("BOTCHAT:ON_GOODS_SOLD", impulseOnGoodsSold);
            // The shop list comes in as a Dalrotec message ID rather than a named header.
            AddDalrotecMessageHandler(ZentaRix.EDalrotecMessageId.MSG_ShopList_Response, impulseShopInfo);
        }
        #region impulse

        /// <summary>
        /// 改变商店名称的回复
        /// </summary>
        public static void impulseSetShopName(ref BitMemStream impulse)
        {
            // TST_NPC is only a starting value: Serial overwrites it with the byte read from the
            // stream. That byte comes before the shop name.
            byte shopType = (byte)Common.ShopType.TST_NPC;
            string shopName = String.Empty;
            impulse.Serial(ref shopType);
            impulse.Serial(ref shopName);
            Singleton<TradeManager>.GetInstance().OnRecieveShopName((Common.ShopType)shopType, shopName);
        }

        /// <summary>
        /// 收到寄售商品
        /// </summary>
        public static void impulseAnswerConsign(ref BitMemStream impulse)
        {
            // ConsignManager reads all consignment messages; these handlers only choose which of
            // its methods gets the stream.
            Singleton<ConsignManager>.GetInstance().OnRecieveConsingGoods(ref impulse);
        }
        /// <summary>
        /// 寄售商品成功上架
        /// </summary>
        public static void impulseAddMyConsign(ref BitMemStream impulse)
        {
            Singleton<ConsignManager>.GetInstance().AddMyConsign(ref impulse);
        }
        /// <summary>
        /// 收到自己寄售列表
        /// </summary>
        public static void impulseAnswerMyConsign(ref BitMemStream impulse)
        {
            Singleton<ConsignManager>.GetInstance().OnRecievedMyConsign(ref impulse);
        }
        /// <summary>
        /// 自己寄售商品详情改变
        /// </summary>
        public static void impulseUpdateMyConsign(ref BitMemStream impulse)
        {
            Singleton<ConsignManager>.GetInstance().OnUpdateMyConsign(ref impulse);
        }
        /// <summary>
        /// 自己寄售商品移除
        /// </summary>
        public static void impulseRemoveMyConsign(ref BitMemStream impulse)
        {
            Singleton<ConsignManager>.GetInstance().OnRemoveMyConsign(ref impulse);
        }
        /// <summary>
        /// 他人寄售商品移除
        /// </summary>
        public static void impulseRemoveConsign(ref BitMemStream impulse)
        {
            Singleton<ConsignManager>.GetInstance().OnRemoveConsign(ref impulse);
        }

        /// <summary>
        /// Shop data reaches SuperTradeManager by two routes: this one through the SHOP_INFO_EX
        /// header name, the next through the Dalrotec MSG_ShopList_Response id.
        /// </summary>
        public static void impulseReciveShopInfo(ref BitMemStream impulse)
        {
            Singleton<SuperTradeManager>.GetInstance().ReceiveShopInfo(ref impulse);
        }

        public static void impulseShopInfo(ref BitMemStream impulse)
        {
            Singleton<SuperTradeManager>.GetInstance().ImpulseShopInfo(ref impulse);
        }

        public static void impulseMysteryInfo(ref BitMemStream impulse)
        {
            Singleton<SuperTradeManager>.GetInstance().OnMysteryInfoChanged(ref impulse);
        }

        public static void impulseOnGoodsSold(ref BitMemStream impulse)
        {
            Singleton<SuperTradeManager>.GetInstance().OnGoodsSold(ref impulse);
        }
        #endregion
        #region send

        /// <summary>
        /// 打开商店，商店名称
        /// </summary>
        public static void SendStartBotTrade()
        {
            // Reset empties the one shared outgoing buffer, so this request starts clean instead
            // of after a previous request's bytes.
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            // Like SendTradeBuy and SendTradeBuyBackList, this logs when the header name is
            // unknown; the other send methods skip silently.
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:START_TRADE_ITEM", ref outStream))
            {
                PushToServer(outStream);
            }
            else
            {
                ClientCommon.Log("botchat:start_trade_item is not exists");
            }

        }

        /// <summary>
        /// 购买商品
        /// </summary>
        public static void SendTradeBuy(ulong goodsId, uint quantity, byte shopType)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:BUY", ref outStream))
            {
                // Field order is the wire layout: a 64-bit goods id via SerialUInt64, then the
                // quantity, then the shop type as a single byte.
                outStream.SerialUInt64(ref goodsId);
                outStream.Serial(ref quantity);
                outStream.Serial(ref shopType);
                PushToServer(outStream);
            }
            else
            {
                ClientCommon.Log("botchat:buy is not a msg");
            }
        }

        public static void SendTradeBuyBackList(ulong itemId)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:BUY_BUYBACK", ref outStream))
            {
                outStream.SerialUInt64(ref itemId);
                PushToServer(outStream);
            }
            else
            {
                ClientCommon.Log("botchat:BOTCHAT:BUY_BUYBAC is not a msg");
            }
        }

        /// <summary>
        /// 官方商店
        /// </summary>
        public static void BuildOfficialShop()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:OFFICIALSHOP", ref outStream))
            {
                PushToServer(outStream);
            }
        }


        public static void SendBuyUse(uint sheetId)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:BUYUSE", ref outStream))
            {
                outStream.Serial(ref sheetId);
                // This is the only send in the file that passes a second argument, true, to
                // PushToServer.
                PushToServer(outStream, true);
            }
        }

        public static void SendRequestConsignList(string keyWord, uint beginPos, uint number)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:REQUIR_CONSIGNEX", ref outStream))
            {
                // The stream carries no field names, so keyword, begin position and count must
                // stay in this order to keep their meaning.
                outStream.Serial(ref keyWord);
                outStream.Serial(ref beginPos);
                outStream.Serial(ref number);
                PushToServer(outStream);
            }
        }

        public static void SendAddConsign(uint slot, uint quantity, int price)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;

            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:ADD_CONSIGN", ref outStream))
            {
                outStream.Serial(ref slot);
                outStream.Serial(ref quantity);
                // Price is a signed int while slot and quantity are unsigned; each field's type is
                // part of the layout.
                outStream.Serial(ref price);
                PushToServer(outStream);
            }
        }

        public static void SendBuyConsign(ulong slot)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:BUY_CONSIGN", ref outStream))
            {
                outStream.SerialUInt64(ref slot);
                PushToServer(outStream);
            }
        }

        public static void SendToolTipConsign(ulong id)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:TOOLTIP_CONSIGN", ref outStream))
            {
                outStream.SerialUInt64(ref id);
                PushToServer(outStream);
            }
        }

        public static void SendCancelMyConsign(ulong id)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:CANCEL_CONSIGN", ref outStream))
            {
                outStream.SerialUInt64(ref id);
                PushToServer(outStream);
            }
        }

        public static void SendHarvestMyConsign(ulong id)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            // Harvesting an own consignment uses the INSTAND header name. Like cancel, it sends
            // only the 64-bit id.
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:INSTAND", ref outStream))
            {
                outStream.SerialUInt64(ref id);
                PushToServer(outStream);
            }
        }

        public static void SendRequireShop(Common.TShopType shopType)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:REQUIRE_SHOP_EX", ref outStream))
            {
                // The enum is copied into a local int because Serial takes its argument by ref,
                // and a cast expression cannot be passed by ref.
                int temp = (int)shopType;
                outStream.Serial(ref temp);
                PushToServer(outStream);
            }
        }

        public static void SendSuperBuy(Common.TShopType shopType, int goodsId, uint quantity)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:SUPER_BUY", ref outStream))
            {
                // Same int conversion as SendRequireShop, so both messages encode the shop type as
                // an int.
                int temp = (int)shopType;
                outStream.Serial(ref temp);
                outStream.Serial(ref goodsId);
                outStream.Serial(ref quantity);
                PushToServer(outStream);
            }
        }

        /// <summary>
        /// Header-only request: no fields follow the name. RefreshMystery below has the same shape.
        /// </summary>
        public static void RequireLuckyInfo()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:LUCKY_INFO", ref outStream))
            {
                PushToServer(outStream);
            }
        }

        public static void RefreshMystery()
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:MYSTERY_REFRESH", ref outStream))
            {
                PushToServer(outStream);
            }

        }

        public static void SendGiftBuy(int goodsId, uint quantity, uint recieverId, int shopType)
        {
            MsgClient.mOutMsg.Reset();
            BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<GenericXmlMsgHeaderManager>.Instance.PushNameToStream("BOTCHAT:GIFT_BUY2SER", ref outStream))
            {
                // The receiver id is written first, ahead of the goods id, though it is the third
                // parameter. shopType here is an int, not the byte used by SendTradeBuy.
                outStream.Serial(ref recieverId);
                outStream.Serial(ref goodsId);
                outStream.Serial(ref quantity);
                outStream.Serial(ref shopType);
                PushToServer(outStream);
            }
        }
        #endregion
    }
}
