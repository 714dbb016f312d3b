/*
 * Lets the player pick a quantity of one shop item and either buy it or send it as a gift, and
 * defines the goods and shop data the shop uses. Before the panel is shown, the caller sets the
 * static mShopType, mGoodsSubType and mGoodsId. OnShow then looks up the goods through
 * SuperTradeManager, loads its item and price sheets, and caps the quantity by what the player can
 * afford. The buttons and the text input all pass through trySetCommonValue or trySetValue, which
 * keep the input box and total label in step. CGoodsCondition, CSuperGoods and the shop classes
 * decode or copy goods from the network, filter them by level conditions and expiry, and track
 * mystery-shop sales.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FenteDex;
using T3Sheets;
using Common;

/// <summary>
/// 商城购买界面
/// </summary>
public class SuperBuyPanel : GameUIPanelBase
{

    /// <summary>
    /// Lowest value typed input is clamped to, so the input box can show 0.
    /// </summary>
    private const int mMinQuantity = 0;
    /// <summary>
    /// Range used by the buttons: trySetCommonValue ignores any value outside 1 to 99.
    /// </summary>
    private const int mMinBuyQuantity = 1;
    /// <summary>
    /// Hard cap on one purchase, also applied to mMaxQuantity in OnShow.
    /// </summary>
    private const int mMaxBuyQuantity = 99;

    /// <summary>
    /// Set only once Awake has found every required widget; until then OnShow returns at once.
    /// </summary>
    private bool mInitLized = false;

    private UIInput mInput = null;

    private UIGameItemEx2 mCurrentItem = null;

    private ExUIRichLabel mRLabelName = null;

    private ExUIRichLabel mRLabelPrice = null;

    private ExUIRichLabel mRLabelTotalPrice = null;

    /// <summary>
    /// Current chosen quantity, written only by trySetValue and trySetCommonValue.
    /// </summary>
    private int mCurQuantity = 0;

    /// <summary>
    /// Affordable quantity capped at 99, set in OnShow; OnRemove resets it to 1.
    /// </summary>
    private int mMaxQuantity = 1;

    private int mPrice = 0;        //单价

    private ItemSheet mGoodsSheet = null; //商品物品表

    private ItemSheet mPriceSheet = null; //价格类型表

    /// <summary>
    /// One builder reused for the unit price and total labels; its Length is set to 0 before each
    /// use.
    /// </summary>
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);

    /// <summary>
    /// Static selection the caller fills before opening the panel; OnButtonOkClicked may overwrite
    /// it, and it outlives OnRemove.
    /// </summary>
    public static TShopType mShopType = TShopType.ShopCount;

    public static int mGoodsId = -1;

    public static GoodsSubTab mGoodsSubType;
    private ExUIButton mButtonPresent = null;



    /// <summary>
    /// Finds the window widgets; if any required button or the input is missing, it returns before
    /// binding handlers or setting mInitLized, which leaves the panel inert.
    /// </summary>
    void Awake()
    {
        GameObject win = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);

        ExUIButton BtnOk = ObjectCommon.GetChildExUIButton(win, "lv1/b1");
        if (BtnOk == null)
        {
            return;
        }

        #region 00765
        // The gift button is required just like the other buttons.
        mButtonPresent = ObjectCommon.GetChildExUIButton(win, "lv1/b4");
        if (mButtonPresent == null) return;
        #endregion

        ExUIButton BtnQuit = ObjectCommon.GetChildExUIButton(win, "lv1/b2");
        if (BtnQuit == null)
        {
            return;
        }

        ExUIButton BtnMax = ObjectCommon.GetChildExUIButton(win, "lv1/b3");
        if (BtnMax == null)
        {
            return;
        }

        ExUIButton BtnAdd = ObjectCommon.GetChildExUIButton(win, "lv2/b+");
        if (BtnAdd == null)
        {
            return;
        }

        ExUIButton BtnReduce = ObjectCommon.GetChildExUIButton(win, "lv2/b-");
        if (BtnReduce == null)
        {
            return;
        }

        mInput = ObjectCommon.GetChildComponent<UIInput>(win, "lv2/Input/ss1");
        if (mInput == null)
        {
            return;
        }

        // The item icon is optional; if it is missing, mCurrentItem stays null.
        GameObject icon = ObjectCommon.GetChild(win, "lv2/it1", false);
        if (icon != null)
        {
            mCurrentItem = icon.AddComponent<UIGameItemEx2>();
            if (mCurrentItem != null)
            {
                mCurrentItem.SetOnClicked(OnButtonIconClicked);
            }
        }

        mRLabelName = ObjectCommon.GetChildRichLabel(win, "lv2/rl1");

        mRLabelPrice = ObjectCommon.GetChildRichLabel(win, "lv2/rl2");

        mRLabelTotalPrice = ObjectCommon.GetChildRichLabel(win, "lv2/rl3");

        // Handlers are bound only after every required lookup has succeeded.
        BtnOk.OnButtonClick = OnButtonOkClicked;
        mButtonPresent.OnButtonClick = OnButtonPresentedClicked;
        BtnQuit.OnButtonClick = OnButtonQuitClicked;
        BtnAdd.OnButtonClick = OnButtonAddClicked;
        BtnReduce.OnButtonClick = OnButtonReduceClicked;
        BtnMax.OnButtonClick = OnButtonMaxClicked;

        // Typed edits go through OnInputChanged, which clamps instead of rejecting.
        EventDelegate.Add(mInput.onChange, OnInputChanged);

        mInitLized = true;
    }

    /// <summary>
    /// Shows the default tooltip of the inventory slot matching the icon's info; if no slot or
    /// sheet comes back, nothing is shown.
    /// </summary>
    private void OnButtonIconClicked(UIGameItemEx2 currentItem)
    {
        if (currentItem != null)
        {
            GameItemSlot item = PlayerInvManager.GetInstance().GetItem(currentItem.GetInfo());
            if (item != null)
            {
                ItemSheet sheet = item.GetSheet();
                if (sheet != null)
                {
                    string text = sheet.GetDefaultToolTip();

                    GameUITooltip.ShowTextEx(text, string.Empty, TItemClass.White);
                }
            }
        }
    }

    /// <summary>
    /// Sends the selection to the gift window instead of buying. It uses the same CheckOk gate as
    /// OK; when that fails, it returns and the buy window stays open.
    /// </summary>
    private void OnButtonPresentedClicked()
    {
        //转到赠送鲜花界面
        if (!CheckOk()) return;

        if (mCurQuantity >= mMinBuyQuantity && mCurQuantity <= mMaxQuantity)
        {
            List<object> paraList = new List<object>();

            int shoptype = (int)mShopType;

            string imagelabel = string.Empty;
            // Only price types whose m_ItemType is below 4 are cast to T3MoneyType for an image
            // label; any other price type sends an empty string.
            if (mPriceSheet != null && (int)mPriceSheet.m_ItemType < 4)
            {
                imagelabel = MoneyManger.GetInstance().GetMoneyLabelImagePkg((T3MoneyType)mPriceSheet.m_ItemType);
            }

            // The receiver reads these seven entries by position: buy type, goods id, quantity,
            // unit price, shop type as int, image label, then the goods sheet object, so their
            // order matters.
            paraList.Add(BuyType.Gift.ToString());
            paraList.Add(mGoodsId.ToString());
            paraList.Add(mCurQuantity.ToString());
            paraList.Add(mPrice.ToString());
            paraList.Add(shoptype.ToString());
            paraList.Add(imagelabel);
            paraList.Add(mGoodsSheet);

            //打开赠送界面
            GameUIManager.instance.ShowWindow("PSF_SendFlowers", true, paraList);
            GameUIManager.instance.ShowWindow("PMl_Mall", false);
        }
        GameUIManager.instance.ShowWindow("PMB_MallBuy", false);
    }
    /// <summary>
    /// Drops any show arguments stored under this window's name.
    /// </summary>
    override public void OnClose()
    {
        GameUIManager.instance.RemoveShowArgs("PMB_MallBuy");
    }

    /// <summary>
    /// Releases widget references and input listeners; the static selection and mCurQuantity are
    /// left as they are, and OnShow stays inert until mInitLized is set again.
    /// </summary>
    override public void OnRemove()
    {
        mInitLized = false;
        if (mInput != null) mInput.onChange.Clear();
        mInput = null;
        mCurrentItem = null;
        mRLabelName = null;
        mRLabelPrice = null;
        mRLabelTotalPrice = null;
        mMaxQuantity = 1;
        mPrice = 0;
        mGoodsSheet = null;
        mPriceSheet = null;
        mButtonPresent = null;
    }

    /// <summary>
    /// 显示界面 
    /// </summary>
    /// <param name="showParam"></param>
    override public void OnShow(object showParam = null)
    {
        if (!mInitLized)
        {
            return;
        }

        // If the goods no longer exist for the selected shop, tab and id, the panel closes itself.
        CSuperGoods goods = SuperTradeManager.GetInstance().GetGoods(mShopType,mGoodsSubType, mGoodsId);
        if (goods == null)
        {
            OnButtonQuitClicked();
            return;
        }

        // If either sheet is missing, it returns before any field or label changes, so whatever
        // was shown before stays.
        ItemSheet gs = SheetManager.GetInstance().GetItemSheet(goods._GoodsSheet);
        if (gs == null)
        {
            return;
        }

        ItemSheet ps = SheetManager.GetInstance().GetItemSheet(goods._PriceSheet);
        if (ps == null)
        {
            return;
        }

        mGoodsSheet = gs;  
        mPriceSheet = ps;  
        mPrice = goods._Price;

        mRLabelName.text = gs.m_Name;

        mStrBuilder.Length = 0;
        // The label is the price number followed by an inline icon tag built from the price
        // sheet's atlas and small icon; the total label uses the same markup.
        mStrBuilder.AppendFormat("{0}<I=100,25,25,0>#{1}:{2}</I>", mPrice.ToString(), mPriceSheet.m_Atlas, mPriceSheet.m_SmallIcon);

        mRLabelPrice.text = mStrBuilder.ToString();

        mCurrentItem.SetSheet(gs);

        // The value returned by canAfford for this price sheet and unit price is capped at 99, so
        // a result of 250 becomes 99.
        mMaxQuantity = Riches.GetInstance().canAfford(ps, goods._Price);

        if (mMaxQuantity > mMaxBuyQuantity)
        {
            mMaxQuantity = mMaxBuyQuantity;
        }

        if (mButtonPresent != null)
        {
            // The gift button is visible only for presentable goods.
            mButtonPresent.gameObject.SetActive(goods._Presentable);
        }
        // The quantity always starts at 1, even when mMaxQuantity is 0; CheckOk then blocks
        // confirming and shows the shortage message.
        trySetCommonValue(mMinBuyQuantity);
    }

    /// <summary>
    /// 确认按钮点击响应
    /// </summary>
    private void OnButtonOkClicked()
    {
        // Validates, then buys the current quantity and closes the window; if validation fails,
        // the window stays open.
        if (!CheckOk()) return;

        if (mCurQuantity >= mMinBuyQuantity && mCurQuantity <= mMaxQuantity)
        {
            // Any shop type other than Mystery is sent as NewShop, and the static field keeps
            // NewShop afterwards.
            if (mShopType != TShopType.Mystery)
                mShopType = TShopType.NewShop;
            SuperTradeManager.GetInstance().BuyGoods(mShopType, mGoodsId, (uint)mCurQuantity);
        }
        GameUIManager.instance.ShowWindow("PMB_MallBuy", false);
    }

    /// <summary>
    /// 退出按钮点击响应
    /// </summary>
    private void OnButtonQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PMB_MallBuy", false);
    }

    /// <summary>
    /// 增加按钮响应
    /// </summary>
    private void OnButtonAddClicked()
    {
        // The step is dropped if it would leave 1 to 99. It can go above mMaxQuantity, which
        // CheckOk catches on confirm.
        trySetCommonValue(mCurQuantity + 1);
    }

    /// <summary>
    /// 减少按钮响应
    /// </summary>
    private void OnButtonReduceClicked()
    {
        // At a quantity of 1, this does nothing, because 0 is outside the button range.
        trySetCommonValue(mCurQuantity - 1);
    }

    /// <summary>
    /// 最大按钮响应
    /// </summary>
    private void OnButtonMaxClicked()
    {
        trySetCommonValue(mMaxQuantity);
    }

    /// <summary>
    /// 输入改变响应
    /// </summary>
    private void OnInputChanged()
    {
        int value = 0;

        try
        {
            value = Convert.ToInt32(UIInput.current.value);
        }
        catch
        {
            value = 0;
        }

        trySetValue(value);
    }

    /// <summary>
    /// 设置值
    /// </summary>
    /// <param name="quantity"></param>
    private void trySetValue(int quantity)
    {
        // Clamps instead of rejecting: -3 becomes 0, and 150 with mMaxQuantity 20 becomes 20.
        if (quantity < mMinQuantity)
        {
            quantity = mMinQuantity;
        }
        else if (quantity > mMaxQuantity)
        {
            quantity = mMaxQuantity;
        }

        mCurQuantity = quantity;
        mInput.text = mCurQuantity.ToString();

        // The total is the unit price times the quantity, for example 30 × 4 = 120.
        int value = mPrice * mCurQuantity;
        mStrBuilder.Length = 0;
        mStrBuilder.AppendFormat("{0}<I=100,25,25,0>#{1}:{2}</I>", value.ToString(), mPriceSheet.m_Atlas, mPriceSheet.m_SmallIcon);

        mRLabelTotalPrice.text = mStrBuilder.ToString();
    }
    /// <summary>
    /// Acts only for a quantity of 0, offering the No_Blue_Stone confirmation with a jump to
    /// charging.
    /// </summary>
    private void CanNotAffordNotice(int quantity)
    {
        if (quantity == 0)
        {
            T3StringManager.StringManagerParser managerInstance = T3StringManager.StringManagerParser.instance();
            AffrimManager.GetInstance().ShowAffrimWindow(managerInstance.GetStaticStringVal("No_Blue_Stone"), OnShowChargePanel);
        }
    }


    /// <summary>
    /// Confirm callback of the shortage dialogs; it opens the charge flow.
    /// </summary>
    private void OnShowChargePanel()
    {
        ChargeManager.Instance.Go2Charge();
    }

    /// <summary>
    /// Returns false when no price sheet is loaded or the quantity is outside 1 to mMaxQuantity. In
    /// the second case, the message depends on the price sheet's name; for unlisted names, it fails
    /// silently.
    /// </summary>
    private bool CheckOk()
    {
        if (mPriceSheet == null) return false;

        if (mCurQuantity < 1 || mCurQuantity > mMaxQuantity)
        {
            if (mPriceSheet.sheetID.Name == "glory.sitem")
            {
                MessageCodeMgr.GetInstance().ShowMessage("NO_PVP_HONOR");
            }
            else if (mPriceSheet.sheetID.Name == "yuanbao.sitem")
            {
                T3StringManager.StringManagerParser managerInstance = T3StringManager.StringManagerParser.instance();
                AffrimManager.GetInstance().ShowAffrimWindow(managerInstance.GetStaticStringVal("No_Blue_Stone"), OnShowChargePanel);
            }
            else if (mPriceSheet.sheetID.Name == "bangdingyuanbao.sitem")
            {
                T3StringManager.StringManagerParser managerInstance = T3StringManager.StringManagerParser.instance();
                AffrimManager.GetInstance().ShowAffrimWindow(managerInstance.GetStaticStringVal("No_Red_Stone"), OnShowChargePanel);
            }
            else if (mPriceSheet.sheetID.Name == "geren.sitem")
            {
                MessageCodeMgr.GetInstance().ShowMessage("MALL_NO_CONTRIBUTE");
            }
            return false;
        }

        return true;
    }

    /// <summary>
    /// Ignores values outside 1 to 99 and leaves the state unchanged. It reads mPriceSheet, so it
    /// needs OnShow to have loaded it first.
    /// </summary>
    private void trySetCommonValue(int quantity)
    {
        if ((quantity > mMaxBuyQuantity) || (quantity < mMinBuyQuantity)) return;

        mCurQuantity = quantity;

        mInput.text = mCurQuantity.ToString();

        int value = mPrice * mCurQuantity;
        mStrBuilder.Length = 0;
        mStrBuilder.AppendFormat("{0}<I=100,25,25,0>#{1}:{2}</I>", value.ToString(), mPriceSheet.m_Atlas, mPriceSheet.m_SmallIcon);

        mRLabelTotalPrice.text = mStrBuilder.ToString();
    }
}

/// <summary>
/// One condition kind with a threshold, used to gate whether goods are visible or can be bought.
/// </summary>
class CGoodsCondition
{

    public int _Condition;
    public int _Limit;

    /// <summary>
    /// Reads the kind first and the limit second; this order must match the stream.
    /// </summary>
    public void Serial(ref ZenraLix.BitMemStream stream)
    {
        stream.Serial(ref _Condition);
        stream.Serial(ref _Limit);
    }
    /// <summary>
    /// A limit of zero or less makes the condition count as absent, so 0 is returned.
    /// </summary>
    public int getCondition()
    {
        if (_Limit> 0)
            return _Condition;
        return 0;
    }
    public int getLimit()
    {
        if (_Limit > 0)
            return _Limit;
        return 0;
    }
    //条件是否匹配
	public bool MatchesCondtion()
    {
        UserEntity meSelf = EntityManager.GetInstance().GetUserEntity();
        if (meSelf == null)
        {
            return false;
        }

        switch ((EGoodsConditon)_Condition)
        {
            case EGoodsConditon.CharLevel:
                return meSelf.GetLevelValue() >= _Limit;
            case EGoodsConditon.VipLevel:
                return meSelf.GetVipLevelValue() >= _Limit;
            case EGoodsConditon.ImmortalLevel:
                return GroupManager.GetInstance().getGroupLevel() >= _Limit;
            case EGoodsConditon.ImmortalShopLevel:
                return GroupBuildingManager.GetInstance().GetLevelByBuildingType(EGroupBuildingType.Mall) >= _Limit;
        }
        return false;
    }
}

/// <summary>
/// Data for one item for sale, filled either from a bit stream by Serial or from a template by
/// SetGoodsInfo.
/// </summary>
class CSuperGoods
{
    public int _ID;                  // 物品ID
    public uint _GoodsSheet;         // 物品表Sheet
    public int _Price;               // 价格
    public int _OldPrice;            // 之前价格
    public uint _PriceSheet;         // 价格类型表
    public bool _Presentable;        // 是否可赠送
    public bool _TimeLimited;        // 是否限时
    public uint _BeginTime;          // 开始时间
    public uint _EndTime;            // 结束时间
    public bool _QuantityLimited;    // 是否限制总量
    public int _MaxQuantity;         // 总量
    public bool _PerQuantityLimited; // 是否限制每用户数量
    public int _PerQuantity;         // 每用户限量
    public int _StackSize;           // 物品堆叠数
    public int _OrginMaxQuantiy;

    public GoodsSaleTag _SaleTag;

    public bool _Active;        // 有效性
    public bool _Lucky;         // 是否稀有
    public uint _Duration_hour;      // 过期时长
    public string _Description;

    public List<CGoodsCondition> _VisualCondition = new List<CGoodsCondition>();     // 可见条件
    public List<CGoodsCondition> _BuyCondition = new List<CGoodsCondition>();     // 购买条件

    /// <summary>
    /// Reads the fields in a fixed order. Fields behind a flag are read only when that flag is
    /// true, otherwise they keep their defaults. Both condition lists are appended to, not cleared.
    /// </summary>
    public virtual void Serial(ref ZenraLix.BitMemStream stream)
    {
        stream.Serial(ref _ID);
        stream.Serial(ref _GoodsSheet);
        stream.Serial(ref _Price);
        stream.Serial(ref _OldPrice);
        stream.Serial(ref _PriceSheet);

        // The first count read fills _VisualCondition and the second fills _BuyCondition.
        UInt32 condCount = 0;
        stream.Serial(ref condCount);
        for (UInt32 i = 0; i < condCount; ++i)
        {
            CGoodsCondition cond = new CGoodsCondition();
            cond.Serial(ref stream);
            _VisualCondition.Add(cond);
        }

        UInt32 visualCount = 0;
        stream.Serial(ref visualCount);
        for (UInt32 i = 0; i < visualCount; ++i)
        {
            CGoodsCondition cond = new CGoodsCondition();
            cond.Serial(ref stream);
            _BuyCondition.Add(cond);
        }

        stream.Serial(ref _Presentable);

        stream.Serial(ref _TimeLimited);
        if (_TimeLimited)
        {
            stream.Serial(ref _BeginTime);
            stream.Serial(ref _EndTime);
        }

        stream.Serial(ref _StackSize);

        stream.Serial(ref _QuantityLimited);
        if (_QuantityLimited)
        {
            stream.Serial(ref _MaxQuantity);
        }

        stream.Serial(ref _PerQuantityLimited);
        if (_PerQuantityLimited)
        {
            stream.Serial(ref _PerQuantity);
        }
    }

    /// <summary>
    /// Copies a template into the fields. Each condition block that is present adds three entries
    /// (character level, VIP level, immortal union level), even when a limit is 0.
    /// </summary>
    public void SetGoodsInfo(ZentaRix.PBGoodsTmpl goodsTmpl)
    {
        _ID = (int)goodsTmpl.goods_id;
        _GoodsSheet = goodsTmpl.item_sheet_id;
        _StackSize = goodsTmpl.pack_unit_num;
        _MaxQuantity = goodsTmpl.max_quantity;

        _PerQuantity = goodsTmpl.buy_limit_per_char;
        _PriceSheet = goodsTmpl.price_type;
        _OldPrice = goodsTmpl.original_price;
        _Price = goodsTmpl.price;
        _Active = goodsTmpl.active;
        _Presentable = goodsTmpl.persentable;
        _Lucky = goodsTmpl.lucky;
        _TimeLimited = goodsTmpl.time_limited;
        _BeginTime = goodsTmpl.start_time;
        _Duration_hour = goodsTmpl.duration_hour;
        _EndTime = goodsTmpl.end_time;

        // This first instance is added only if visible_condition exists; each later entry gets a
        // new instance so the entries don't share one object.
        CGoodsCondition cond = new CGoodsCondition();
        //可见条件
        if (goodsTmpl.visible_condition != null)
        {
            cond._Condition = (int)EGoodsConditon.CharLevel;
            cond._Limit = goodsTmpl.visible_condition.char_level;
            _VisualCondition.Add(cond);

            cond = new CGoodsCondition();
            cond._Condition = (int)EGoodsConditon.VipLevel;
            cond._Limit = goodsTmpl.visible_condition.vip_level;
            _VisualCondition.Add(cond);

            cond = new CGoodsCondition();
            cond._Condition = (int)EGoodsConditon.ImmortalLevel;
            cond._Limit = goodsTmpl.visible_condition.immortal_union_level;
            _VisualCondition.Add(cond);
        }

        //购买条件
        if (goodsTmpl.sale_condition != null)
        {
            cond = new CGoodsCondition();
            cond._Condition = (int)EGoodsConditon.CharLevel;
            cond._Limit = goodsTmpl.sale_condition.char_level;
            _BuyCondition.Add(cond);

            cond = new CGoodsCondition();
            cond._Condition = (int)EGoodsConditon.VipLevel;
            cond._Limit = goodsTmpl.sale_condition.vip_level;
            _BuyCondition.Add(cond);

            cond = new CGoodsCondition();
            cond._Condition = (int)EGoodsConditon.ImmortalLevel;
            cond._Limit = goodsTmpl.sale_condition.immortal_union_level;
            _BuyCondition.Add(cond);
        }

        _Description = goodsTmpl.description;
        _SaleTag = (GoodsSaleTag)goodsTmpl.sale_tag;

    }
    //该物品是否需要显示
    public bool IsVisable()
    {
        if (_VisualCondition == null)
        {
            return false;
        }
        for (int i = 0; i < _VisualCondition.Count; i++)
        {
            if (!_VisualCondition[i].MatchesCondtion())
            {
                return false;
            }
        }
        return true;
    }
    //是否可购买
    public bool isBuyable()
    {
        if (_BuyCondition == null)
            return false;
        for (int i = 0; i < _BuyCondition.Count; i++)
        {
            if (!_BuyCondition[i].MatchesCondtion())
            {
                return false;
            }
        }
        return true;
    }


    //获得购买条件类别
    public EGoodsConditon getGoodsCondition()
    {
        EGoodsConditon goodsCondition = EGoodsConditon.CharLevel;
        if (_BuyCondition == null)
            return EGoodsConditon.CharLevel;
        for (int i=0;i<_BuyCondition.Count ;i++)
        {
            if (_BuyCondition[i].getCondition() != 0)
                goodsCondition = (EGoodsConditon)(_BuyCondition[i].getCondition());
        }
        return goodsCondition;
    }
    //获得购买条件限制类别
    public int getGoodsLimit()
    {
        if (_BuyCondition == null)
            return 0;

        int goodsLimit = 0;
        for (int i = 0; i < _BuyCondition.Count; i++)
        {
            if (_BuyCondition[i].getLimit() != 0)
                goodsLimit = _BuyCondition[i].getLimit();
        }
        return goodsLimit;
    }
}


/// <summary>
/// Mystery goods carry a sold-out flag that is read before the base fields.
/// </summary>
class CMysteryGoods : CSuperGoods
{
    public bool _SoldOut;

    public override void Serial(ref ZenraLix.BitMemStream stream)
    {
        stream.Serial(ref _SoldOut);
        base.Serial(ref stream);
    }
}




/// <summary>
/// Holds the goods both as one flat list for id lookup and as per-shelf lists, with Shelf_NameList
/// aligned index for index with _TabSuperGoodList.
/// </summary>
class CSuperShop
{
    string _ShopName;
    public List<CSuperGoods> _SuperGoodList = new List<CSuperGoods>();
    public List<List<CSuperGoods>> _TabSuperGoodList = new List<List<CSuperGoods>>();
    public List<string> Shelf_NameList = new List<string>();
    /// <summary>
    /// Reads only the count and builds no goods.
    /// </summary>
    public virtual void Serial(ref ZenraLix.BitMemStream stream)
    {
        UInt32 count = 0;
        stream.Serial(ref count);
    }
    /// <summary>
    /// Rebuilds all lists from a shop template; a null type or shelf list returns early and keeps
    /// the old data. Goods that are invisible or whose time limit has passed are skipped. A shelf
    /// left empty is dropped together with its name, so names and tabs stay aligned.
    /// </summary>
    public void SetShopTypeInfo(ZentaRix.PBGoodsShopType mGoodsShopType,bool flag = true)
    {
        if (mGoodsShopType == null)
        {
            return;
        }
        if (mGoodsShopType.shelf_list == null)
        {
            return;
        }
        if (Shelf_NameList != null)
        {
            Shelf_NameList.Clear();
        }

        if (_TabSuperGoodList != null)
        {
            _TabSuperGoodList.Clear();
        }
        _SuperGoodList.Clear();

        for (int m = 0; m < mGoodsShopType.shelf_list.Count; m++)
        {
            ZentaRix.PBGoodsShelfTmpl mGoodsShelfTmpl = mGoodsShopType.shelf_list[m];
            List<CSuperGoods> tmpSuperGoodsList = new List<CSuperGoods>();
            for (int i = 0; i < mGoodsShelfTmpl.goods_list.Count; i++)
            {

                CSuperGoods superGood = new CSuperGoods();
                superGood.SetGoodsInfo(mGoodsShelfTmpl.goods_list[i]);
                if (superGood == null)
                    continue;
                if (!superGood.IsVisable())
                    continue;
                //根据条件剔除时间限制过期的商品
                if (superGood._TimeLimited && (superGood._EndTime < ClientTime.GetSecondsSince1970()))
                    continue;
                tmpSuperGoodsList.Add(superGood);
                _SuperGoodList.Add(superGood);
            }
            if (tmpSuperGoodsList != null)
            {
                if (tmpSuperGoodsList.Count > 0)
                {
                    Shelf_NameList.Add(mGoodsShelfTmpl.shelf_name);
                    _TabSuperGoodList.Add(tmpSuperGoodsList);
                }
            }
        }
        // When at least one shelf survives, registers the shop's bulletin and tab text; each call
        // adds another entry.
        if (_TabSuperGoodList != null)
        {
            if (_TabSuperGoodList.Count > 0)
            {
                ShopTextInfo info = new ShopTextInfo();
                info.Bulletin = mGoodsShopType.bulletin;
                info.TabText = mGoodsShopType.type_name;
                SuperTradeManager.Instance.AddShopTextInfo(info);
            }
        }

    }
    /// <summary>
    /// Linear scan that returns the first goods with a matching id, or null.
    /// </summary>
    public CSuperGoods GetGoods(int  key)
    {
        for (int i = 0; i < _SuperGoodList.Count; i++)
        {
            if (_SuperGoodList[i]._ID == key)
            {
                return _SuperGoodList[i];
            }
        }
        return null;
    }
}
class CMysteryShop : CSuperShop
{
    public UInt32 _FlushTime;
    public UInt32 _CurBuyTime;

    /// <summary>
    /// _FlushTime is absolute, so this is a plain comparison with the current time.
    /// </summary>
    public bool TimeToFlush()
    {
        return CountDownManager.GetInstance().GetTimeNow() >= _FlushTime;
    }

    /// <summary>
    /// Replaces the goods list. The stream sends the seconds until the next refresh, which are
    /// added to the current time: now 1000 plus 300 gives 1300. After that come the goods, each
    /// read as CMysteryGoods, then the buy count.
    /// </summary>
    public override void Serial(ref ZenraLix.BitMemStream stream)
    {
        _SuperGoodList.Clear();
        UInt32 flushTime = 0;
        stream.Serial(ref flushTime);
        _FlushTime = CountDownManager.GetInstance().GetTimeNow() + flushTime;

        UInt32 count = 0;
        stream.Serial(ref count);
        for (UInt32 i = 0; i < count; ++i)
        {
            CMysteryGoods goods = new CMysteryGoods();
            goods.Serial(ref stream);
            _SuperGoodList.Add(goods);
        }

        stream.Serial(ref _CurBuyTime);
    }
    /// <summary>
    /// Reads the goods id and then the new buy count. The count is updated even when no goods
    /// match. Only the first unsold entry with that id is marked; entries that are not
    /// CMysteryGoods are skipped.
    /// </summary>
    public void OnGoodsSold(ref ZenraLix.BitMemStream bms)
    {
        int goodsID = 0;
        bms.Serial(ref goodsID);

        bms.Serial(ref _CurBuyTime);

        CMysteryGoods goods = null;
        for (int i = 0; i < _SuperGoodList.Count; ++i)
        {
            goods = (_SuperGoodList[i] as CMysteryGoods);
            if (goods == null)
                continue;

            if (goods._ID == goodsID && goods._SoldOut == false)
            {
                goods._SoldOut = true;
                break;
            }
        }
    }
}

/// <summary>
/// Pairs a sub-tab with a goods id.
/// </summary>
class Goods
{
    public GoodsSubTab tab;
    public int id;
}

/// <summary>
/// Text passed to SuperTradeManager.AddShopTextInfo for a shop that has at least one non-empty
/// shelf.
/// </summary>
class ShopTextInfo
{
    public string Bulletin;
    public string TabText;
}
