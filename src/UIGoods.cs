/*
 * Fills one row of a goods list from a CSuperGoods: the name coloured by item type, the old and
 * current prices each followed by an inline icon of the price item, the goods and quality icons,
 * and a buy button enabled only for mystery goods that are not sold out. Buying fetches the goods
 * again by ID from SuperTradeManager, asks for confirmation and buys one unit. Clicking the row's
 * tab shows the item tooltip and unpresses the tabs of every other row in the same list view, so
 * only one stays pressed.
 */
using UnityEngine;
using FenteDex;
using T3StringManager;
using Object = UnityEngine.Object;

class UIGoods : EXUIListItemTest
{
    ExUITab mTab;
    UILabel mLabelOldPrice;         // 价格(1)
    ExUIRichLabel mRLabelOldPrice;  // 价格(2)
    ExUIRichLabel mRLabelCurPrice;  // 当前价
    ExUIRichLabel mRLabelName;      // 名称
    SimpleIcon mIconGoods;          // 商品图标
    SimpleIcon mIconQuality;        // 物品品质
    int mGoodsId;		            // 商品ID(神秘)

    T3Sheets.ItemSheet mGoodsSheet; // 商品对应物品

    ExUIButton mButtonBuy;

    /// <summary>
    /// Cleared by the buy button so the next tab click skips its tooltip once; every tab click sets
    /// it back to true.
    /// </summary>
    bool mTabToolTip = true;		// 是否造成Tip

    public UIGoods()
    {

    }

    public override void Release()
    {
        mTab = null;
        mLabelOldPrice = null;
        mRLabelOldPrice = null;
        mRLabelCurPrice = null;
        mRLabelName = null;
        mIconGoods = null;
        mIconQuality = null;
        mGoodsSheet = null;
        mButtonBuy = null;

        base.Release();
    }

    public override void Init(GameObject obj)
    {
        base.Init(obj);

        mTab = ObjectCommon.GetChildExUITab(mObj, "b1");
        if (mTab != null)
        {
            mTab.OnClickHandler = OnTabClicked;
        }

        mButtonBuy = ObjectCommon.GetChildExUIButton(mObj, "b5");
        if (mButtonBuy != null)
        {
            mButtonBuy.OnButtonClick = OnButtonBuyClicked;
        }

        mLabelOldPrice = ObjectCommon.GetChildUILabel(mObj, "group1/l1");
        mRLabelOldPrice = ObjectCommon.GetChildRichLabel(mObj, "group1/rl1");
        mRLabelCurPrice = ObjectCommon.GetChildRichLabel(mObj, "group1/rl2");
        mRLabelName = ObjectCommon.GetChildRichLabel(mObj, "rl1");
        mIconGoods = ObjectCommon.AddChildSimpleIcon(obj, "ss3");
        mIconQuality = ObjectCommon.AddChildSimpleIcon(obj, "ss1");
    }

    public void Fill(CSuperGoods goods)
    {
        if (goods == null)
        {
            return;
        }

        // The ID is stored before any sheet check, so buying uses it even if the rest of Fill
        // returns early.
        mGoodsId = goods._ID;

        if (mTab != null)
        {
            mTab.pressed = false;
        }

        T3Sheets.ItemSheet goodsSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(goods._GoodsSheet);
        // A missing goods or price sheet stops the fill here and leaves the labels and icons from
        // the previous fill.
        if (goodsSheet == null)
        {
            return;
        }
        mGoodsSheet = goodsSheet;

        //  价格sheet
        T3Sheets.ItemSheet priceSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(goods._PriceSheet);
        if (priceSheet == null)
        {
            return;
        }

        if (mRLabelName != null)
        {
            // Item type 0, UnboundMoney, ZhenQi or LingQi show the name in red; every other type
            // shows it in white.
            if ((int)goodsSheet.m_ItemType == 0 || goodsSheet.m_ItemType == Common.TItemType.UnboundMoney || goodsSheet.m_ItemType == Common.TItemType.ZhenQi || goodsSheet.m_ItemType == Common.TItemType.LingQi)
            {
                mRLabelName.color = Color.red;
            }
            else
            {
                mRLabelName.color = Color.white;
            }
            mRLabelName.text = goodsSheet.GetNameWithColor();
        }

        if (mLabelOldPrice != null)
		{
            // The old price widgets show only when _OldPrice is non-zero.
            mLabelOldPrice.gameObject.SetActive(goods._OldPrice != 0);
		}

        if (mRLabelOldPrice != null)
        {
            mStrBuilder.Length = 0;
            // For example, an old price of 120 gives "120" followed by an icon tag naming the
            // price item's atlas and small icon.
            mStrBuilder.AppendFormat("{0}<I=100,25,25,0>#{1}:{2}</I>", goods._OldPrice.ToString(), priceSheet.m_Atlas, priceSheet.m_SmallIcon);
            mRLabelOldPrice.text = mStrBuilder.ToString();
            mRLabelOldPrice.gameObject.SetActive(goods._OldPrice != 0);
        }

        if (mRLabelCurPrice != null)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("{0}<I=100,25,25,0>#{1}:{2}</I>", goods._Price.ToString(), priceSheet.m_Atlas, priceSheet.m_SmallIcon);
            mRLabelCurPrice.text = mStrBuilder.ToString();
        }

        if (mIconGoods != null)
        {
            mIconGoods.SetIcon(goodsSheet.m_Atlas, goodsSheet.m_Icon);
        }

        if (mIconQuality != null)
        {
            mIconQuality.SetIcon("icon_ui", goodsSheet.GetItemQualitySprite());
        }

        if(mButtonBuy != null)
		{
            bool btnDisable = true;
            // Goods that are not CMysteryGoods always get a disabled button.
            if (goods is CMysteryGoods)
            {
                CMysteryGoods mGoods = goods as CMysteryGoods;
                if (mGoods != null && !mGoods._SoldOut)
                {
                    btnDisable = false;
                }
            }
			
			mButtonBuy.disable = btnDisable;
		}
    }

    void OnButtonBuyClicked()
    {
        if (mTab != null)
        {
            // The row is shown pressed while the purchase is confirmed.
            mTabToolTip = false;
            mTab.pressed = true;
        }

        // Fetched again by ID instead of kept from Fill, so the confirm text uses the current
        // price; a null result means no confirm window.
        CSuperGoods goods = Singleton<SuperTradeManager>.GetInstance().GetMysteryGoods(mGoodsId);
        if (goods == null)
        {
            return;
        }

        mStrBuilder.Length = 0;
        mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("warning_mystery_buy"), goods._Price);
        Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(mStrBuilder.ToString(), OnRealBuy, null);
    }

    void OnRealBuy()
    {
        // Buys one unit of this ID from the Immortal shop type.
        Singleton<SuperTradeManager>.GetInstance().BuyGoods(Common.TShopType.Immortal, mGoodsId, 1u);
    }

    void OnTabClicked()
    {
        if (mGoodsSheet == null)
        {
            return;
        }

        if (mTabToolTip)
        {
            // The tooltip uses the bag tooltip style.
            Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(mGoodsSheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true), null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }

		mTabToolTip = true;

        if (mObj == null || mObj.transform.parent == null)
        {
            return;
        }

        // Other rows are found through the ExUIListViewTest on this row's parent; without a parent
        // or list view no other tabs change.
        ExUIListViewTest listView = mObj.transform.parent.gameObject.GetComponent<ExUIListViewTest>();
        if (listView == null)
        {
            return;
        }

        UIGoods item = null;
        for (int i = 0; i < listView.GetCount(); i++)
        {
            item = listView.GetElmBySlot(i) as UIGoods;
            if (item != null && item != this)
            {
                // This gives the tabs radio-button behaviour across rows.
                item.mTab.pressed = false;
            }
        }
    }
}
