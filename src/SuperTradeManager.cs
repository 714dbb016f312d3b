/*
 * Keeps the client-side copy of the in-game shops. ImpulseShopInfo rebuilds mShopList from a
 * protobuf message, ReceiveShopInfo and OnMysteryInfoChanged maintain the separate mystery shop
 * and its lucky list, and OnGoodsSold updates one item's maximum quantity. Readers look shops up
 * by TShopType, whose numeric value is used directly as an index into mShopList, or by a tab text
 * whose position in mShopTextInfoList is taken as the same index, so both lists must stay in the
 * same order. The last entry of each list is treated as the group shop. Each update raises a
 * ClientEvent after changing state, and Init registers the tooltip handler that Free removes.
 */
using System;
using System.Collections.Generic;
using Common;
using ZentaRix;
using FenteDex;
using T3MsgHandle;
using ZenraLix;
using T3Sheets;

internal class SuperTradeManager : Singleton<SuperTradeManager>
{
    public const int InvalidId = -1;
    private TShopType mShopType;

    private string mHairModelName = string.Empty;
    private string[] mHairColorName = new string[1];
    private string mBodyModelName = string.Empty;
    private string[] mBodyColorName = new string[1];

    /// <summary>
    /// Normal shops sit at the position equal to their TShopType value. Clear sets entries to null
    /// without removing them, so Count keeps its old value and every lookup must check for null.
    /// </summary>
    public List<CSuperShop> mShopList = new List<CSuperShop>();
    /// <summary>
    /// Matched to mShopList by position: GetShop(string) and CheckTimeLimitedShop find a tab text
    /// here and use its index there.
    /// </summary>
    private List<ShopTextInfo> mShopTextInfoList = new List<ShopTextInfo>();

    /// <summary>
    /// Created on the first ReceiveShopInfo; every Mystery lookup goes here instead of to
    /// mShopList.
    /// </summary>
    public CMysteryShop mMysteryShop;
    /// <summary>
    /// Goods ids from the latest Lucky message, replaced as a whole each time one arrives.
    /// </summary>
    public List<uint> mLuckyInfos = new List<uint>();
    /// <summary>
    /// Unity Time.time, in seconds since the game started, taken when luck info was last requested.
    /// </summary>
    public float mLuckyDate;

    public void AddShopTextInfo(ShopTextInfo shopTextInfo)
    {
        mShopTextInfoList.Add(shopTextInfo);
    }

    public List<ShopTextInfo> GetShopTextInfo()
    {
        return mShopTextInfoList;
    }

    public ShopTextInfo GetShopTextInfo(int index)
    {
        // An index at or past Count gives null.
        if (index < mShopTextInfoList.Count)
        {
            return mShopTextInfoList[index];
        }
        return null;
    }

    public string GetBulletin(int index)
    {
        // Returns an empty string rather than null for a negative index, an index past the list,
        // or a null entry.
        if (null == mShopTextInfoList || index < 0)
        {
            return string.Empty;
        }

        if (index < mShopTextInfoList.Count && mShopTextInfoList[index] != null)
        {
            return mShopTextInfoList[index].Bulletin;
        }

        return string.Empty;
    }

    public string GetGroupShopBulletin()
    {
        if (null == mShopTextInfoList || mShopTextInfoList.Count == 0)
        {
            return string.Empty;
        }

        // The last entry holds the group shop's text, matching the shop GetGroupShop reads.
        int index = mShopTextInfoList.Count - 1;
        if (mShopTextInfoList[index] != null)
        {
            return mShopTextInfoList[index].Bulletin;
        }

        return string.Empty;
    }

    public void Init()
    {
        // Clear runs before the handler is registered, so Init starts from empty shop state.
        Clear();
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEMysteryToolTip, OnMysteryToolTip);
    }

    public void Free()
    {
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEMysteryToolTip, OnMysteryToolTip);
    }

    public void Clear()
    {
        for (int i = 0; i < mShopList.Count; ++i)
        {
            // Only the entries are nulled; the list length is kept.
            mShopList[i] = null;
        }
        mMysteryShop = null;       
    }

    void OnMysteryToolTip(ClientEvent eve)
    {
        try
        {
            string goodid = string.Empty;
            // The first event parameter carries the item id as text. Convert.ToUInt32 throws on
            // non-numeric or out-of-range text; the catch below logs it and no tooltip opens.
            eve.GetParameterString(ref goodid, 0);
            uint goodid2 = Convert.ToUInt32(goodid);
            ItemSheet itemSheet = SheetManager.GetInstance().GetSheetByID(goodid2) as ItemSheet;
            if (itemSheet == null)
            {
                return;
            }
            UIToolTipManagerEx.GetInstance().OpenToolTip(itemSheet.GetTooltip(UIItemBase.ItemToolTipCSS.GetInstance().GetBagTPCSS(), true), (UIToolTipManagerEx.CTipBtnCSS)null, null, (UIToolTipManagerEx.TTipPlaceType.enNB));
        }
        catch (Exception ex)
        {
            DebugLog.LogException(ex.Message);
        }
    }

    public void SetShopType(TShopType shopType)
    {
        mShopType = shopType;
    }

    public TShopType GetShopType()
    {
        return mShopType;
    }

    public CSuperGoods GetGoods(TShopType type, int id)
    {
        // Types outside ShopBegin..Mystery return null before any lookup.
        if (type < TShopType.ShopBegin || type > TShopType.Mystery)
        {
            return null;
        }

        CSuperShop shop = GetShop(type);
        if (shop == null)
        {
            return null;
        }

        return shop.GetGoods(id);
    }

    public CSuperGoods GetMysteryGoods(int id)
    {
        if (mMysteryShop == null)
        {
            return null;
        }

        return mMysteryShop.GetGoods(id);
    }

    public CSuperGoods GetGoods(TShopType type, GoodsSubTab goodsSubTab, int id)
    {
        if (type < TShopType.ShopBegin || type > TShopType.Mystery)
        {
            return null;
        }

        CSuperShop shop = GetShop(type);
        if (shop == null)
        {
            return null;
        }

        // The sub-tab enum value is the index into the shop's tab list; a tab past its end gives
        // null.
        if ((int)goodsSubTab >= shop._TabSuperGoodList.Count)
        {
            return null;
        }

        List<CSuperGoods> goods = shop._TabSuperGoodList[(int)goodsSubTab];
        if (null == goods)
        {
            return null;
        }

        // Only this one tab is searched, and the first goods with a matching _ID wins.
        for (int i = 0; i < goods.Count; i++)
        {
            if (goods[i]._ID == id)
            {
                return goods[i];
            }
        }

        return null;
    }

    public List<CSuperGoods> GetShop(TShopType shopType, GoodsSubTab goodsSubType)
    {
        // Always returns a list, never null. Each failed check returns it empty, and goods that
        // are null, invisible, expired or lack an item sheet are filtered out.
        List<CSuperGoods> showGoods = new List<CSuperGoods>();

        if (goodsSubType == GoodsSubTab.UnKnown)
        {
            return showGoods;
        }

        CSuperShop shop = new CSuperShop();
        if (shopType < TShopType.ShopBegin || shopType > TShopType.Mystery)
        {
            return showGoods;
        }

        // Mystery is kept apart from mShopList, so only the other types are bounded by its Count.
        if (shopType != TShopType.Mystery && shopType >= (TShopType)mShopList.Count)
        {
            return showGoods;
        }

        if (shopType == TShopType.Mystery)
        {
            shop = mMysteryShop;
        }
        else
        {
            shop = mShopList[(int)shopType];
        }

        if (null == shop || shop._TabSuperGoodList == null)
        {
            return showGoods;
        }

        if ((int)goodsSubType >= shop._TabSuperGoodList.Count)
        {
            return showGoods;
        }

        List<CSuperGoods> goods = shop._TabSuperGoodList[(int)goodsSubType];
        if (null == goods)
        {
            return showGoods;
        }

        for (int i = 0; i < goods.Count; i++)
        {
            if (goods[i] == null) continue;

            CSuperGoods good = goods[i];
            if (good == null || !good.IsVisable()) continue;

            // Goods expire only when their end time is strictly before the current Unix seconds:
            // with _EndTime 1000, a time of 1001 skips them, while 1000 still shows them.
            if (good._TimeLimited && good._EndTime < ClientTime.GetSecondsSince1970()) continue;
            ItemSheet item= SheetManager.GetInstance().GetItemSheet(good._GoodsSheet);
            if (item==null)continue;
            showGoods.Add(good);
        }

        return showGoods;
    }

    public int GetGroupShopCount()
    {
        if (mShopList != null && mShopList.Count > 0)
        {
            // Counts every entry except the last, which is the group shop: 4 shops give 3.
            return mShopList.Count - 1;
        }
        return 0;
    }

    public List<CSuperGoods> GetGroupShop()
    {
        // Returns null when the list is empty or its last entry is null, but an empty list when
        // the shop has no tab list.
        List<CSuperGoods> showGoods = new List<CSuperGoods>();
        CSuperShop shop = new CSuperShop();

        if (null == mShopList || mShopList.Count == 0)
        {
            return null;
        }

        int index = mShopList.Count - 1;
        if (mShopList[index] == null)
        {
            return null;
        }
        shop = mShopList[index];

        if (null == shop || shop._TabSuperGoodList == null)
        {
            return showGoods;
        }

        // Only tab 0 is read. ImpulseShopInfo only stores shops whose tab list has at least one
        // entry.
        List<CSuperGoods> goods = shop._TabSuperGoodList[0];
        if (null == goods)
        {
            return showGoods;
        }

        for (int i = 0; i < goods.Count; i++)
        {
            if (goods[i] == null) continue;

            CSuperGoods good = goods[i];
            if (good == null || !good.IsVisable()) continue;

            if (good._TimeLimited && good._EndTime < ClientTime.GetSecondsSince1970()) continue;
            ItemSheet item = SheetManager.GetInstance().GetItemSheet(good._GoodsSheet);
            if (item == null) continue;
            showGoods.Add(good);
        }

        return showGoods;
    }

    public CSuperShop GetShop(TShopType type)
    {
        // As in the sub-tab overload, Mystery is not bounded by mShopList.Count.
        if (type < TShopType.ShopBegin || (type != TShopType.Mystery && (int)type>=mShopList.Count))
        {
            return null;
        }

        if (type == TShopType.Mystery)
        {
            return mMysteryShop;
        }
        // The enum's numeric value is the list position, so mShopList order must follow TShopType
        // numbering.
        return mShopList[(int)type];
    }

    public CSuperShop GetShop(string key)
    {
        if (null == mShopList)
        {
            return null;
        }

        int index = -1;
        // The first TabText equal to key, by ordinal string equality, gives the index.
        for (int i = 0; i < mShopTextInfoList.Count; i++)
        {
            if (mShopTextInfoList[i].TabText == key)
            {
                index = i;
                break;
            }
        }

        if (index == -1)
        {
            return null;
        }
        // When the text list is longer than mShopList, an index past the shop list gives null.
        if (index < mShopList.Count && mShopList[index] != null)
        {
            return mShopList[index];
        }
        return null;
    }

    public bool CheckTimeLimitedShop(string shopTimeKey)
    {
        if (null == mShopList)
        {
            return false;
        }

        int index = -1;
        for (int i = 0; i < mShopTextInfoList.Count; i++)
        {
            if (mShopTextInfoList[i].TabText == shopTimeKey)
            {
                index = i;
                break;
            }
        }
        
        if (index == -1)
        {
            return false;
        }
        if (index < mShopList.Count && mShopList[index] != null)
        {
            // True only means the shop at that position has at least one tab. The goods inside it
            // are not checked.
            if (null != mShopList[index]._TabSuperGoodList && mShopList[index]._TabSuperGoodList.Count > 0)
            {
                return true;
            }
        }
        return false;
    }

    public void ReceiveShopInfo(ref BitMemStream impulse)
    {
        int shoptype = 0;
        impulse.Serial(ref shoptype);

        // An out-of-range type returns at once, leaving the rest of the stream unread and raising
        // no event.
        if (shoptype < 0 || shoptype > (int)TShopType.Mystery)
        {
            return;
        }

        if (null == mMysteryShop)
        {
            mMysteryShop = new CMysteryShop();
        }

        // Every accepted type is read into the mystery shop, and an existing object is reused.
        mMysteryShop.Serial(ref impulse);

        ClientEvent clientEvent = ClientEventManager.GetInstance().AddEvent(GameEventID.GEMysteryShopInfoChanged);
        if (clientEvent != null)
        {
            clientEvent.SetID(GameEventID.GEMysteryShopInfoChanged);
        }
    }

    public void ImpulseShopInfo(ref BitMemStream impulse)
    {
        if (mShopList != null)
        {
            // Both lists are emptied before rebuilding, so text entries added earlier are dropped
            // and must be added again in shop order.
            mShopList.Clear();
        }

        PBGoodsShopAll goodsShopInfos = impulse.ReadPB<ZentaRix.PBGoodsShopAll>();
        if (null != mShopTextInfoList)
        {
            mShopTextInfoList.Clear();
        }
        
        for (int i = 0; i < goodsShopInfos.shop_list.Count; ++i)
        {
            CSuperShop talkShop = new CSuperShop();

            // Null entries are skipped and take no slot in mShopList.
            if (goodsShopInfos.shop_list[i] == null || goodsShopInfos.shop_list.Count == 0)
            {
                continue;
            }
            talkShop.SetShopTypeInfo(goodsShopInfos.shop_list[i], true);

            // Shops without tabs are not added, so later shops move up one position. If the second
            // incoming shop has no tabs, the third lands at index 1.
            if (talkShop._TabSuperGoodList != null && talkShop._TabSuperGoodList.Count > 0)
            {
                mShopList.Add(talkShop);
            }
        }

        ClientEvent clientEvent = ClientEventManager.GetInstance().AddEvent(GameEventID.GEShopInfoChanged);
        if (clientEvent != null)
        {
            clientEvent.SetID(GameEventID.GEShopInfoChanged);
            // The parameter names the SuperTrade panel.
            clientEvent.AddParameter((int)UIPanelManagerEx.Panel.SuperTrade);
        }
    }

    public int GetShopListCount()
    {
        if (mShopList != null)
        {
            return mShopList.Count;
        }
        return 0;
    }

    public void RequireShopInfo(TShopType shopType)
    {
        MsgTrade.SendRequireShop(TShopType.NewShop);
    }

    public void RequireMysteryShopInfo()
    {
        MsgTrade.SendRequireShop(TShopType.Immortal);
    }

    public void BuyGoods(TShopType shopType, int goodsId, uint quantity)
    {
        MsgTrade.SendSuperBuy(shopType, goodsId, quantity);
    }

    public void RequireLuckInfo()
    {
        MsgTrade.RequireLuckyInfo();
        // The time is recorded when the request is sent, not when the reply arrives.
        mLuckyDate = UnityEngine.Time.time;
    }

    public void RefreshMystery()
    {
        MsgTrade.RefreshMystery();
    }

    public void OnGoodsSold(ref BitMemStream bms)
    {
        int shopType = 0;
        bms.Serial(ref shopType);
        int id = 0;
        bms.Serial(ref id);

        // The stream carries the shop type, the goods id, and then the maximum quantity.
        CSuperGoods goods = GetGoods((TShopType)(shopType), id);
        if (goods != null)
        {
            int maxQuantity = 0;
            // The quantity is read only when the goods are found. Otherwise it stays unread and no
            // event is raised.
            bms.Serial(ref maxQuantity);
            goods._MaxQuantity = maxQuantity;

            var eve = ClientEventManager.GetInstance().AddEvent(GameEventID.GEShopInfoChanged);
            if (null != eve)
            {
                // Here the parameter is the shop type number, whereas the mystery sold branch
                // passes a panel id.
                eve.AddParameter((int)shopType);
            }
        }
    }

    /// <summary>
    /// The values 0, 1 and 2 are compared with the first int of a mystery message.
    /// </summary>
    private enum EMysteryMsgType
    {
        Lucky,
        OnSold,
        Unknow,
    }

    public void OnMysteryInfoChanged(ref BitMemStream bms)
    {
        EMysteryMsgType type = EMysteryMsgType.Unknow;
        int temp = (int)type;
        bms.Serial(ref temp);
        type = (EMysteryMsgType)temp;
        // For any other value, including Unknow, no branch runs and nothing more is read.
        switch (type)
        {
            case EMysteryMsgType.Lucky:
                {
                    int count = 0;
                    // The list is cleared before the count is read, so a count of zero or less
                    // leaves it empty.
                    mLuckyInfos.Clear();
                    bms.Serial(ref count);
                    for (int i = 0; i < count; ++i)
                    {
                        uint goodsId = 0;
                        bms.Serial(ref goodsId);
                        mLuckyInfos.Add(goodsId);
                    }
                    ClientEventManager.GetInstance().AddEvent(GameEventID.GEMysteryLuckyChanged);
                }
                break;
            case EMysteryMsgType.OnSold:
                {
                    // Without a mystery shop, the rest of the message is not read and no event is
                    // raised.
                    if (mMysteryShop == null)
                    {
                        return;
                    }

                    mMysteryShop.OnGoodsSold(ref bms);
                    var eve = ClientEventManager.GetInstance().AddEvent(GameEventID.GEShopInfoChanged);
                    if (null != eve)
                    {
                        // The parameter is the Mystery panel id cast to int, not a TShopType
                        // value.
                        int shopType = (int)UIPanelManagerEx.Panel.Mystery;
                        eve.SetID(GameEventID.GEShopInfoChanged);
                        eve.AddParameter((int)shopType);
                    }
                }
                break;
        }
    }

    public void ChangeEquipmentInfo(string partName, string modelName, string[] colorName)
    {
        // The change goes to AvatarManager's player entity. When there is none, an error is logged
        // and nothing changes.
        CharacterEntity entity = AvatarManager.GetInstance().GetmPlayerEntity();
        if (entity == null)
        {
            UnityEngine.Debug.LogError("entity is null");
            return;
        }
        entity.ChangeEquipmentInfo(partName, modelName, colorName);
    }

    public void RefreshHairInfo()
    {
        UserEntity entity = EntityManager.GetInstance().GetUserEntity();
        if (entity == null)
        {
            return;
        }
        // Reapplies the user entity's current head model and head colors as the "hair" part
        // through ChangeEquipmentInfo.
        VisualPropertyInfo vpInfo = entity.GetVpInfo();
        if (vpInfo != null)
        {
            ChangeEquipmentInfo("hair", vpInfo.Head, vpInfo.HeadColor);
        }
    }

    public void RefreshBodyInfo()
    {
        UserEntity entity = EntityManager.GetInstance().GetUserEntity();
        if (entity == null)
        {
            return;
        }
        // Reapplies the current clothes model and colors as the "body" part, in the same way as
        // RefreshHairInfo.
        VisualPropertyInfo vpInfo = entity.GetVpInfo();
        if (vpInfo != null)
        {
            ChangeEquipmentInfo("body", vpInfo.Clothe, vpInfo.ClotheColor);
        }
    }
}
