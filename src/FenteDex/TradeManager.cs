/*
 * Keeps client state for the NPC trade shops. Load attaches one TradeObserver to each shop's
 * database branch under "TRADING", for types 0 through ShopType2, and each branch update is
 * rebroadcast as GEUINpcShopFill with that shop type. Shop names arrive through OnRecieveShopName,
 * are stored, and are re-sent as GEUIRECEIVESHOPNAME. The buy-back list is replaced wholesale from
 * a bit stream: a count, then that many BuyBackInfo records.
 */
using System;
using System.Collections.Generic;
using FenteDex;
using ZenraLix;
using UnityEngine;
using Common;

namespace FenteDex
{
    /// <summary>
    /// One buy-back record, read straight from the network stream in the field order of serial.
    /// </summary>
    class BuyBackInfo
    {
        public ulong mItemId;
        public uint mItemSheetId;
        public int mPrice;
        public uint mPriceSheetId;
        public int mItemCount;
        /// <summary>
        /// The starting value 1 is overwritten as soon as serial reads the record.
        /// </summary>
        public ulong mGoodId = 1;

        public void serial(ref BitMemStream impluse)
        {
            // Read order is good id, item id, item sheet id, price, price sheet id, count. It must
            // match the stream exactly, or every later field and record is misread.
            impluse.SerialUInt64(ref mGoodId);
            impluse.SerialUInt64(ref mItemId);
            impluse.Serial(ref mItemSheetId);
            impluse.Serial(ref mPrice);
            impluse.Serial(ref mPriceSheetId);
            impluse.Serial(ref mItemCount);
        }
    }

    class TradeManager : Singleton<TradeManager>
    {
        /// <summary>
        /// One slot per shop type, indexed by the same loop counter Load uses for mShopBranch.
        /// </summary>
        private TradeObserver[] mObservers = new TradeObserver[3];
        public string[] mShopName = new string[(int)Common.ShopType.ShopCount];
        public int[] mShopBranch = new int[(int)Common.ShopType.ShopCount];
        private List<BuyBackInfo> BuyBackItemInfoList = new List<BuyBackInfo>();

        public void Init()
        {
            Load();
        }

        private void Load()
        {
            int branch = DBRoot.GetInstance().GetServerDBBranch("TRADING");
            // The byte counter is used directly as an array index, so ShopType values 0 through
            // ShopType2 double as positions in mShopBranch and mObservers.
            for (byte i = 0; i <= (byte)Common.ShopType.ShopType2; i++)
            {
                mShopBranch[i] = DBRoot.GetInstance().GetBranch(branch, string.Format("SHOP{0}", i));
                mObservers[i] = new TradeObserver((ShopType)i);
                DBRoot.GetInstance().AddBranchObserver(mShopBranch[i], mObservers[i]);
                mObservers[i].OnUpdateChanges = OnUpdate;
            }
        }

        private void OnUpdate(ShopType type)
        {
            ClientEvent eve = ClientEventManager.GetInstance().AddEvent(GameEventID.GEUINpcShopFill);
            if (null != eve)
            {
                eve.SetID(GameEventID.GEUINpcShopFill);
                eve.AddParameter(type);
            }
        }

        public void OnRecieveShopName(Common.ShopType type, string shopName)
        {
            // Only types 0 through ShopType2 are stored; anything else is dropped with no event.
            if (type < ShopType.ShopType0 || type > ShopType.ShopType2)
                return;
            
            mShopName[(int)type] = shopName;

            ClientEvent eve = ClientEventManager.GetInstance().AddEvent(GameEventID.GEUIRECEIVESHOPNAME);
            if (null != eve)
            {
                eve.SetID(GameEventID.GEUIRECEIVESHOPNAME);
                eve.AddParameter(type);
                eve.AddParameter(shopName);
            }
        }
        

        /// <summary>
        /// Reads a uint count and then that many records. A count of 2 gives two BuyBackInfo
        /// entries of six fields each.
        /// </summary>
        public void setBuyBackItemInfo(ref BitMemStream impluse)
        {
            if (BuyBackItemInfoList == null)
            {
                BuyBackItemInfoList = new List<BuyBackInfo>();
            }
            // Old entries are discarded even when the stream holds zero records.
            BuyBackItemInfoList.Clear();

            UInt32 num = 0;
            impluse.Serial(ref num);
            for (int i = 0; i < num; ++i)
            {
                BuyBackInfo info = new BuyBackInfo();
                info.serial(ref impluse);
                BuyBackItemInfoList.Add(info);
            }
        }

        /// <summary>
        /// Returns the live list. The next setBuyBackItemInfo clears and refills it in place, so
        /// callers keeping this reference see the new contents.
        /// </summary>
        public List<BuyBackInfo> getBuyBackInfoList()
        {
            return BuyBackItemInfoList;
        }
    }

    public class TradeObserver : IPropertyObserver
    {
        public delegate void UpdateChanges(ShopType type);

        ShopType mShopType;
        public UpdateChanges OnUpdateChanges = null;

        public TradeObserver(ShopType type)
        {
            mShopType = type;
        }

        public override void Clear()
        {
            // After Clear, Update does nothing until a new callback is assigned.
            OnUpdateChanges = null;
        }

        /// <summary>
        /// The node argument is not used; every update reports the shop type fixed at construction.
        /// </summary>
        public override void Update(int node)
        {
            if (OnUpdateChanges != null)
            {
                OnUpdateChanges(mShopType);
            }
        }
    }
}
