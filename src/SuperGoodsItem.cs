/*
 * Drives one goods row of the super trade shop list. Init finds the row's labels, icons and
 * buttons under the given object and wires the click handlers. Fill must run after Init; it
 * redraws every widget from a CSuperGoods plus its item and price sheets and keeps the goods and
 * sheet for later clicks. The buy click re-checks purchase condition, time window and stock, then
 * hands the goods id and shop type to the buy window through static fields. The fitting click
 * toggles a try-on preview that is kept to one row per item type across the shared list view.
 */
using UnityEngine;
using Common;
using FenteDex;
using T3StringManager;
using Object = UnityEngine.Object;

internal class SuperGoodsItem : EXUIListItemTest
{
    private ExUITab mTab;

    private ExUIButton buttonBuy;

    private ExUIButton mFitting;

	private UILabel mRPriceText;
	private UILabel mROldPriceText;
	private UILabel mSurplusTime;
	private UILabel mBuyConditionText;

	private ExUIRichLabel mRLabelName;
	private ExUIRichLabel mRLabelPrice;
	private ExUIRichLabel mRLabelOldPrice;
	private ExUIRichLabel mRLabelTimeOrCondition;
    private UILabel mLabelRemainingNB;

    private SimpleIcon mIcon;

    private SimpleIcon mQuality;

    private SimpleIcon mType;

    private TShopType mShopType = TShopType.ShopCount;

    private T3Sheets.ItemSheet mItemSheet;

    private CSuperGoods mGoods;

    private ExUIListViewTest mListViewGoods;

    /// <summary>
    /// Set at the end of Init and cleared by Release. Fill returns at once while it is false.
    /// </summary>
    private bool mInitLized;

    /// <summary>
    /// True while this row's item is being tried on. OnButtonFittingClicked flips it on this row
    /// and clears it on other rows of the same item type.
    /// </summary>
    private bool mFittingFlag;

	/// <summary>
	/// Set to hair or body from the item type on each fitting click, and used to choose which part
	/// to refresh or change.
	/// </summary>
	private string partName = string.Empty;

	private string modelName = string.Empty;

	/// <summary>
	/// One-element color array passed to ChangeEquipmentInfo. Its slot is overwritten on each
	/// try-on rather than building a new array.
	/// </summary>
	private string[] colorName = new string[1];

	private static bool mGiftFlag = false;

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mObj = obj;

        // The tab child serves as the row's selection highlight. Its click is taken through a
        // UIEventListener, not through the tab's own handler.
        mTab = ObjectCommon.GetChildExUITab(obj, "b1");
		if (mTab != null)
		{
			UIEventListener tmpListener = UIEventListener.Get(mTab.gameObject);
			tmpListener.onClick = OnTabClick;
		}

		mRLabelName = ObjectCommon.GetChildRichLabel(obj, "name");
        mRLabelPrice = ObjectCommon.GetChildRichLabel(obj, "price1");
        mRLabelOldPrice = ObjectCommon.GetChildRichLabel(mObj, "price2");
		mRLabelTimeOrCondition = ObjectCommon.GetChildRichLabel(mObj, "rl1");
        mROldPriceText = ObjectCommon.GetChildUILabel(mObj, "l2");
		mSurplusTime = ObjectCommon.GetChildUILabel(obj, "l3");
		mBuyConditionText = ObjectCommon.GetChildUILabel(obj, "l4");
        mLabelRemainingNB = ObjectCommon.GetChildUILabel(obj, "number");

        mIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss3");
        mQuality = ObjectCommon.AddChildSimpleIcon(obj, "ss2");
        mType = ObjectCommon.AddChildSimpleIcon(obj, "type");

		if (mQuality != null)
		{
			mQuality.mSprite = ObjectCommon.GetChildUISlicedSprite(obj, "ss2");
			mQuality.gameObject.transform.position = new Vector3(mIcon.transform.position.x, mIcon.transform.position.y, -7);
		}
		
		// Clicks on the ss1 child, not on the icon object, open the item tooltip.
		GameObject iconPic = ObjectCommon.GetChild(obj, "ss1", false);
		UIEventListener tmpEventListener = UIEventListener.Get(iconPic);
		tmpEventListener.onClick = OnShowIconTip;

		buttonBuy = ObjectCommon.GetChildExUIButton(obj, "b_buy");
		if (buttonBuy != null)
		{
			buttonBuy.OnButtonClick = OnButtonBuyClicked;
		}

		mFitting = ObjectCommon.GetChildExUIButton(obj, "b_try");

        // Captured once from the panel's static list. OnTabClick and OnButtonFittingClicked walk
        // its slots to reach sibling rows.
        mListViewGoods = SuperTradePanel.mListViewGoods;
        mInitLized = true;
    }

    /// <summary>
    /// Returns early if goods is null, if Init has not run, or if either sheet lookup fails,
    /// leaving the earlier content in place. In the sheet-lookup case the tab has already been
    /// unpressed.
    /// </summary>
    public void Fill(CSuperGoods goods)
    {
        if (goods == null)
            return;

        if (!mInitLized)
            return;

		if (mTab != null)
		{
			// A recycled row starts unselected; OnTabClick sets the one pressed tab.
			mTab.pressed = false;
		}

        // The price sheet supplies the currency icon drawn after each price.
        T3Sheets.ItemSheet tmpItemSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(goods._GoodsSheet);
		if (tmpItemSheet == null)
			return;

        T3Sheets.ItemSheet tmpItemMoneyIconSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(goods._PriceSheet);

        if (tmpItemMoneyIconSheet == null)
            return;

        this.mShopType = FenteDex.Singleton<SuperTradeManager>.GetInstance().GetShopType();

        // Goods and sheet are stored together, only after both lookups have succeeded.
        mGoods = goods;
        mItemSheet = tmpItemSheet;

        mIcon.SetIcon(tmpItemSheet.m_Atlas, tmpItemSheet.m_Icon);

		if (mType != null)
		{
			// Each known sale tag maps to a sprite in the same atlas. Any other tag clears the
			// badge, so a recycled row drops its old one.
			switch( goods._SaleTag)
			{
			case GoodsSaleTag.New:
				mType.SetIcon( "2.0_icon_ui_5", "xinpin");
				break;
			case GoodsSaleTag.HotSale:
				mType.SetIcon( "2.0_icon_ui_5", "remai");
				break;
			case GoodsSaleTag.Promotion:
				mType.SetIcon( "2.0_icon_ui_5", "tejia");
				break;
				
			case GoodsSaleTag.Recommend:
				mType.SetIcon( "2.0_icon_ui_5", "tuijian");
				break;
			default:
				mType.ClearIcon();
				break;
			}
		}

		if (mFitting != null)
		{
			mFitting.text = StringManagerParser.instance().GetStaticStringVal("Fitting");
			mFittingFlag = false;
			// Only headgear and raiment can be tried on. For other items the button is hidden and
			// its handler removed. mFittingFlag is reset above, so a recycled row starts untried.
			if (mItemSheet.m_ItemType == TItemType.Fashion_Headgear || mItemSheet.m_ItemType == TItemType.Fashion_Raiment)
			{
                mFitting.gameObject.SetActive(true);
				mFitting.OnButtonClick = OnButtonFittingClicked;
			}
			else
			{
				mFitting.OnButtonClick = null;
                mFitting.gameObject.SetActive(false);
			}
		}

		if (mQuality != null)
		{
			mQuality.SetIcon( "icon_ui", tmpItemSheet.GetItemQualitySprite());	
		}

		if (mRLabelName != null)
		{
            // Usable items, unbound money, ZhenQi and LingQi get a red name color and all other
            // types get white, before the sheet's name text is applied.
            if (tmpItemSheet.m_ItemType == TItemType.USEABLE || tmpItemSheet.m_ItemType == TItemType.UnboundMoney
                || tmpItemSheet.m_ItemType == TItemType.ZhenQi || tmpItemSheet.m_ItemType == TItemType.LingQi)
                mRLabelName.color = Color.red;
            else
                mRLabelName.color = Color.white;
			
			mRLabelName.text = tmpItemSheet.GetNameWithColor();
		}

        // An old price of 0 means there is no previous price, so only the current price is shown.
        // Otherwise both prices are shown, each followed by the price sheet's small icon as an
        // inline image tag.
        if (goods._OldPrice == 0)
        {
			if (mROldPriceText != null)
				mROldPriceText.gameObject.SetActive(false);

			if (mRLabelOldPrice != null)
				mRLabelOldPrice.gameObject.SetActive(false);

			if (mRLabelPrice != null)
			{
				mRLabelPrice.gameObject.SetActive(true);

				// mStrBuilder is a shared buffer, so its length is reset before every build.
				mStrBuilder.Length = 0;
				mStrBuilder.AppendFormat("{0}{1}", goods._Price.ToString(), "<I=100,25,25,0>#" + tmpItemMoneyIconSheet.m_Atlas + ":" + tmpItemMoneyIconSheet.m_SmallIcon + "</I>");
				
				mRLabelPrice.text = mStrBuilder.ToString();
			}

			if (mRPriceText != null)
	            mRPriceText.gameObject.SetActive(true);
        }
        else
        {
			if (mRPriceText != null)
				mRPriceText.gameObject.SetActive(true);

			if (mRLabelPrice != null)
			{
				mRLabelPrice.gameObject.SetActive(true);

				mStrBuilder.Length = 0;
				mStrBuilder.AppendFormat("{0}{1}", goods._Price.ToString(), "<I=100,25,25,0>#" + tmpItemMoneyIconSheet.m_Atlas + ":" + tmpItemMoneyIconSheet.m_SmallIcon + "</I>");
				
				mRLabelPrice.text = mStrBuilder.ToString();
			}
			
			if (mRLabelOldPrice != null)
			{
				mRLabelOldPrice.gameObject.SetActive(true);
				
				mStrBuilder.Length = 0;
				mStrBuilder.AppendFormat("{0}{1}", goods._OldPrice.ToString(), "<I=100,25,25,0>#" + tmpItemMoneyIconSheet.m_Atlas + ":" + tmpItemMoneyIconSheet.m_SmallIcon + "</I>");
				
				mRLabelOldPrice.text = mStrBuilder.ToString();
			}

			if (mROldPriceText != null)
				mROldPriceText.gameObject.SetActive(true);
        }

        // Time-limited goods show the remaining time in rl1 and hide the condition text. Other
        // goods show the purchase condition only when they are not buyable.
        if (goods._TimeLimited)
        {
			if (mBuyConditionText != null)
				mBuyConditionText.gameObject.SetActive(false);

			if (mRLabelTimeOrCondition != null && mSurplusTime != null)
			{
				mSurplusTime.gameObject.SetActive(true);
				mRLabelTimeOrCondition.gameObject.SetActive(true);
				
				System.DateTime tmpBeginDateTime = Common.ClientTime.GetDataTime(goods._BeginTime);
				System.DateTime tmpNowDateTime = System.DateTime.Now;
				System.DateTime tmpEndDateTime = Common.ClientTime.GetDataTime(goods._EndTime);

				// Red while the sale has not started, that is while now in seconds since 1970 is
				// before _BeginTime; white once it has.
				if (ClientTime.GetSecondsSince1970() < goods._BeginTime)
					mRLabelTimeOrCondition.color = UnityEngine.Color.red;
				else
					mRLabelTimeOrCondition.color = UnityEngine.Color.white;

				// The remaining time is split into whole days and hours, or into hours and minutes
				// when under a day. Example: 50 hours gives 2 days and 2 hours; 5.5 hours gives 0
				// days, 5 hours and 30 minutes.
				double tmpDiffHours = (tmpEndDateTime - tmpNowDateTime).TotalHours;
				
				int tmpDiffDay = (int)(tmpDiffHours / 24);
				int tmpDiffHour = (int)(tmpDiffHours - tmpDiffDay * 24);
				int tmpDiffMinutes = (int)((tmpDiffHours - tmpDiffHour) * 60);
				
				if (tmpDiffDay >= 1)
					mRLabelTimeOrCondition.text = string.Format("{0}{1}{2}{3}", tmpDiffDay, StringManagerParser.instance().GetStaticStringVal("day"), tmpDiffHour, StringManagerParser.instance().GetStaticStringVal("time_hour"));
				else
					mRLabelTimeOrCondition.text = string.Format("{0}{1}{2}{3}", tmpDiffHour, StringManagerParser.instance().GetStaticStringVal("hour"), tmpDiffMinutes, StringManagerParser.instance().GetStaticStringVal("minutes"));
			}
        }
        else
        {
			if (mSurplusTime != null)
				mSurplusTime.gameObject.SetActive(false);

			if (mRLabelTimeOrCondition != null && mBuyConditionText != null)
			{
				// A buyable item needs no condition hint, so the text is cleared and both labels
				// are hidden.
				if (goods.isBuyable())
				{
					mRLabelTimeOrCondition.text = string.Empty;
					mRLabelTimeOrCondition.gameObject.SetActive(false);
					mBuyConditionText.gameObject.SetActive(false);
				}
				else
				{
					mRLabelTimeOrCondition.gameObject.SetActive(true);
					mBuyConditionText.gameObject.SetActive(true);
					if (goods.getGoodsCondition() == EGoodsConditon.VipLevel)
					{
						mStrBuilder.Length = 0;
						// A VIP condition is shown as an inline image whose sprite name is VIP
						// followed by the limit, for example VIP3 for a limit of 3. A condition
						// outside these four keeps the label's earlier text.
						mStrBuilder.AppendFormat("<I=1,62,60>{0}</I>", "#icon_ui_2:VIP" + goods.getGoodsLimit().ToString());
						mRLabelTimeOrCondition.text = mStrBuilder.ToString();
					}
					else if (goods.getGoodsCondition() == EGoodsConditon.CharLevel)
					{
						mRLabelTimeOrCondition.text = goods.getGoodsLimit().ToString() + StringManagerParser.instance().GetStaticStringVal("Lvl");
					}
					else if (goods.getGoodsCondition() == EGoodsConditon.ImmortalLevel)
					{
						mRLabelTimeOrCondition.text = StringManagerParser.instance().GetStaticStringVal("ImmortalLevel") + goods.getGoodsLimit().ToString() + StringManagerParser.instance().GetStaticStringVal("Lvl");
					}
					else if (goods.getGoodsCondition() == EGoodsConditon.ImmortalShopLevel)
					{
						mRLabelTimeOrCondition.text = StringManagerParser.instance().GetStaticStringVal("ImmortalShopLevel") + goods.getGoodsLimit().ToString() + StringManagerParser.instance().GetStaticStringVal("Lvl");
					}
				}
			}
        }

        if (this.mLabelRemainingNB != null)
		{
			// Stock is shown only for quantity-limited goods. With 0 remaining the sold-out text
			// shows in red; otherwise the label shows remaining over original, for example 3/10.
			mLabelRemainingNB.gameObject.SetActive( goods._QuantityLimited);
			if (goods._QuantityLimited)
			{
				if (goods._MaxQuantity == 0) {		
					mLabelRemainingNB.text = StringManagerParser.instance().GetStaticStringVal("shop_sold_out");
					mLabelRemainingNB.color = Color.red;
					

				} else {
					mLabelRemainingNB.text = string.Format("{0}/{1}",goods._MaxQuantity,goods._OrginMaxQuantiy) ;
					mLabelRemainingNB.color = Color.white;
				}
			}
		}
    }

    /// <summary>
    /// Clears the three icons before the base reset so a reused row shows no earlier images.
    /// </summary>
    public override void Reset(GameObject parent)
    {
		if (this.mIcon != null)
		{
			mIcon.ClearIcon();
		}
		
		if (this.mQuality != null)
		{
			mQuality.ClearIcon();
		}
		
		if (this.mType != null)
		{
			mType.ClearIcon();
		}

        base.Reset(parent);
    }

    /// <summary>
    /// Clears the icons, detaches the tab handler and drops the widget and data references. After
    /// this, Fill has no effect until Init runs again.
    /// </summary>
    public override void Release()
    {
        if (mIcon != null)
        {
            mIcon.ClearIcon();
        }

        if (mQuality != null)
        {
            mQuality.ClearIcon();
        }

        if (mType != null)
        {
            mType.ClearIcon();
        }

        mType = null;
        mIcon = null;
        mQuality = null;

		if (mTab != null)
		{
			mTab.OnClickHandler = null;
		}
		mTab = null;
		mRLabelName = null;
		mRLabelPrice = null;
		mInitLized = false;
		mGoods = null;
		mBuyConditionText = null;
        mROldPriceText = null;
		mRLabelOldPrice = null;
		mRLabelTimeOrCondition = null;
        mItemSheet = null;
		buttonBuy = null;
		mStrBuilder.Length = 0;
		mObj = null;
		mListViewGoods = null;
		mFitting = null;
		mRPriceText = null;
		mSurplusTime = null;
		mLabelRemainingNB = null;

        base.Release();
    }

    /// <summary>
    /// Works as single selection across the list: every row's tab is unpressed first, then this
    /// row's tab is pressed.
    /// </summary>
    private void OnTabClick(GameObject go)
    {
		if (mListViewGoods == null)
		{
			return;
		}
        for (int i = 0; i < mListViewGoods.GetCount(); i++)
        {
            SuperGoodsItem gift = mListViewGoods.GetElmBySlot(i) as SuperGoodsItem;
            gift.mTab.pressed = false;
        }
        this.mTab.pressed = true;
    }

	private void OnShowIconTip(GameObject go)
	{
        if (this.mItemSheet != null)
        {
			// Gifts open a preview through ItemShowManager. Any other item opens a text tooltip
			// built with the bag tooltip style.
			if (mItemSheet.m_ItemType == TItemType.Gift)
			{
				Singleton<ItemShowManager>.GetInstance().SetItemInfo( mItemSheet, null, ItemShowManager.Confirm, ItemShowManager.Goods_Preview);
			}
			else
			{
				string tmpIconTooltip = this.mItemSheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
				Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(tmpIconTooltip, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
			}
        }
	}
    /// <summary>
    /// Checks run in this order: purchase condition, time window, stock. The first failure shows a
    /// message and stops; the buy window opens only when all three pass.
    /// </summary>
    private void OnButtonBuyClicked()
    {
        if (mGoods == null)
            return;
        
        uint nowTime = Common.ClientTime.GetSecondsSince1970();

        if (mGoods.isBuyable() == false)
        {
            // Each condition type shows its localized name with the required value. Any other
            // condition returns without a message.
            switch (mGoods.getGoodsCondition())
            {
                case Common.EGoodsConditon.CharLevel:
                    {
                        showBuyConditionNotice(StringManagerParser.instance().GetStaticStringVal("CharLevel"), mGoods.getGoodsLimit());
                    }
                    break;
                case Common.EGoodsConditon.VipLevel:
                    {
                        showBuyConditionNotice(StringManagerParser.instance().GetStaticStringVal("VipLevel"), mGoods.getGoodsLimit());
                    }
                    break;

                case Common.EGoodsConditon.ImmortalLevel:
                    {
                        showBuyConditionNotice(StringManagerParser.instance().GetStaticStringVal("ImmortalLevel"), mGoods.getGoodsLimit());
                    }
                    break;

                case Common.EGoodsConditon.ImmortalShopLevel:
                    {
                        showBuyConditionNotice(StringManagerParser.instance().GetStaticStringVal("ImmortalShopLevel"), mGoods.getGoodsLimit());
                    }
                    break;

                default:
                    break;
            }

            return;
        }

        if (mGoods._TimeLimited)
        {
            // Both ends of the window count as open: now equal to _BeginTime or _EndTime still
            // passes.
            if (nowTime > mGoods._EndTime || nowTime < mGoods._BeginTime)
            {
                FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowClauseText(StringManagerParser.instance().GetStaticStringVal("shop_time_error"));
                return;
            }
        }

        if (mGoods._QuantityLimited)
        {
            if (mGoods._MaxQuantity == 0)
            {
                 FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowClauseText(StringManagerParser.instance().GetStaticStringVal("shop_quantity_zero"));
                 return;
            }
        }

        
        // The buy window reads its shop type and goods id from static fields, so both are set
        // before ShowWindow. For the Vip shop the type comes from the trade panel, not from the
        // manager.
        if (FenteDex.Singleton<SuperTradeManager>.GetInstance().GetShopType() == TShopType.Vip)
            SuperBuyPanel.mShopType = SuperTradePanel.mShopType;
        else
            SuperBuyPanel.mShopType = FenteDex.Singleton<SuperTradeManager>.GetInstance().GetShopType();
        SuperBuyPanel.mGoodsId = mGoods._ID;
        GameUIManager.instance.ShowWindow("PMB_MallBuy", true, null, null);
    }

    private void showBuyConditionNotice(string typeString, int value)
    {
        mStrBuilder.Length = 0;
        // The BuyConditionNotice text is used as a format string, with the condition name as {0}
        // and the required value as {1}.
        mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("BuyConditionNotice"), typeString, value);

        FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowClauseText(mStrBuilder.ToString());
    }

    private void OnButtonFittingClicked()
    {
        if (mItemSheet == null)
        {
            return;
        }
        // When this row is not fitted, every row of the same item type, this one included, is
        // reset to the untried label and flag. This keeps one previewed item per type.
        for (int i = 0; i < mListViewGoods.GetCount(); i++)
        {
            SuperGoodsItem itemGoods = mListViewGoods.GetElmBySlot(i) as SuperGoodsItem;
            if (!mFittingFlag && itemGoods != null && mItemSheet.m_ItemType == itemGoods.mItemSheet.m_ItemType)
            {
				if (itemGoods.mFitting != null)
				{
					itemGoods.mFitting.text = StringManagerParser.instance().GetStaticStringVal("Fitting");
				}
                itemGoods.mFittingFlag = false;
            }
        }
        // Toggles between trying on and taking off, and the button text follows the new state.
        if (!mFittingFlag)
        {
            mFittingFlag = true;
            mFitting.text = StringManagerParser.instance().GetStaticStringVal("TakeOffThe");
        }
        else
        {
            mFittingFlag = false;
            mFitting.text = StringManagerParser.instance().GetStaticStringVal("Fitting");
        }
        if (mItemSheet.m_ItemType == Common.TItemType.Fashion_Headgear)
            partName = "hair";
        else if (mItemSheet.m_ItemType == Common.TItemType.Fashion_Raiment)
            partName = "body";
        // Taking off calls the manager's refresh for that part instead of changing equipment.
        // Trying on passes the item's mesh and color for the chosen part.
        if (!mFittingFlag)
        {
            if (partName == "body")
                Singleton<SuperTradeManager>.GetInstance().RefreshBodyInfo();
            else if (partName == "hair")
                Singleton<SuperTradeManager>.GetInstance().RefreshHairInfo();
            return;
        }
        modelName = mItemSheet.mItemMesh;
        colorName[0] = mItemSheet.mItemColor;
        Singleton<SuperTradeManager>.GetInstance().ChangeEquipmentInfo(partName, modelName, colorName);
    }
}
