/*
 * Drives the mall window "PMl_Mall", which shows one shop's goods six per page along with currency
 * and honour balances. Awake finds the controls, creates six reusable SuperGoodsItem rows and
 * subscribes to money and shop events, and OnRemove undoes those subscriptions. OnShow asks
 * SuperTradeManager for the shop info of the static mShopType. GEShopInfoChanged rebuilds the list
 * of shop tabs, and GEShopTypeChanged switches shop and relabels the shelf tabs from the shop's
 * Shelf_NameList. Shelf clicks, page buttons and shop changes all spring the list back to its
 * start position and call BetterFillShopInfo. That method copies the current page of
 * SuperTradeManager's goods for mShopType and mGoodsSubType into the rows.
 */
using System.Collections.Generic;
using System;
using Common;
using FenteDex;
using T3StringManager;
using UnityEngine;

internal class SuperTradePanel : GameUIPanelBase
{
    /// <summary>
    /// The page size: Awake creates exactly this many rows, and BetterFillShopInfo shows at most
    /// this many goods per page.
    /// </summary>
    const int SHOW_ITEM_NUMBER = 6;
    /// <summary>
    /// Music id played by OnShow; OnClose switches back to the current map's music.
    /// </summary>
    const ushort mShopMapId = 8889;


    #region 控件成员
    ExUIButton mBtnCharge;
    UISlicedSprite mAvatarSprite;
    UILabel mItemUILabel;
    ExUIRichLabel mRLabelToolTip;
    /// <summary>
    /// Static, so it is shared by every instance of the panel; OnRemove sets it to null.
    /// </summary>
    public static ExUIListViewTest mListViewGoods;
    ExUIRichLabel mBlueDiamondLabel;
    ExUIRichLabel mRedDiamondLabel;
    ExUIRichLabel mHonourLabel;
    ExUIRichLabel mCapitalLabel;
    ExUIRichLabel mBulletin;

    ExUITab mTabUtility;
    ExUITab mTabGem;
    ExUITab mTabPet;
    ExUITab mTabFashiClothes;
    ExUITab mTabGift;

    ExUIListViewTest mTabList;
    #endregion
    #region 成员变量
    bool mInitLized = false;
    GameObject mListObj;
    Vector3 mOPos;
    /// <summary>
    /// A fixed pool of rows created once in Awake and refilled for each page rather than rebuilt.
    /// </summary>
    List<SuperGoodsItem> mSuperGoodsItemList = new List<SuperGoodsItem>();

    PageInfo mPageInfo = new PageInfo();
    /// <summary>
    /// Static and starts at ShopCount. GEShopTypeChanged overwrites it, and OnShow requests shop
    /// info for whatever value it holds at that moment.
    /// </summary>
    public static TShopType mShopType = TShopType.ShopCount;
    /// <summary>
    /// Static; OnShopChanged resets it to -1.
    /// </summary>
    public static int mGoodsId = -1;
    /// <summary>
    /// Set by the shelf tab handlers; together with mShopType it chooses which goods list
    /// BetterFillShopInfo pages through.
    /// </summary>
    GoodsSubTab mGoodsSubType;

    /// <summary>
    /// Shelf tabs in t1 to t5 order, but only those actually found. RefreshTab matches each
    /// position here to the same index in Shelf_NameList.
    /// </summary>
    List<ExUITab> mTabs;
    List<ExUITab> mRightTabs;
    #endregion

    #region 初始化

    /// <summary>
    /// 创建游戏界面
    /// </summary>
    void Awake()
    {
        // All control paths below are relative to this anchor.
        GameObject anchor = ObjectCommon.GetChild(gameObject, "Anchor/Window");

        mTabs = new List<ExUITab>();
        mRightTabs = new List<ExUITab>();

        //充值
        mBtnCharge = ObjectCommon.GetChildExUIButton(anchor, "lv1/b_chongzhi");
        if (null != mBtnCharge)
        {
            mBtnCharge.OnButtonClick = OnBtnChargeClicked;
            mBtnCharge.EnableEmphasize();
        }

        //离开
        ExUIButton ui = ObjectCommon.GetChildExUIButton(anchor, "lv0/b_back");
        if (null != ui)
        {
            ui.OnButtonClick = OnButttonQuitClicked;
        }

        mListViewGoods = ObjectCommon.GetChildExUIListViewTest(anchor, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        mListObj = ObjectCommon.GetChild(anchor, "sv");
        if (mListObj != null)
        {
            // The list's starting position; SpringExPanel.Begin springs the list back to it
            // whenever the shown goods change.
            mOPos = mListObj.transform.localPosition;
        }

        mTabList = ObjectCommon.GetChildExUIListViewTest(anchor, "lv0/sv/ExUIGrid/ExUIDragPanelContents/list_acc");

        ui = ObjectCommon.GetChildExUIButton(anchor, "lv1/b1");
        if (null != ui)
        {
            ui.OnButtonClick = OnButtonPrePageClicked;
        }

        ui = ObjectCommon.GetChildExUIButton(anchor, "lv1/b2");
        if (null != ui)
        {
            ui.OnButtonClick = OnButtonNextPageClicked;
        }

        mItemUILabel = ObjectCommon.GetChildUILabel(anchor, "lv1/l1");
        if (null != mItemUILabel)
        {
            mItemUILabel.text = string.Empty;
        }

        // The rows start hidden; BetterFillShopInfo shows only as many as the current page fills.
        for (int index = 0; index < SHOW_ITEM_NUMBER; index++)
        {
            SuperGoodsItem item = mListViewGoods.AddElmToList<SuperGoodsItem>();
            item.SetActive(false);
            mSuperGoodsItemList.Add(item);
        }

        //绑定实例
        mAvatarSprite = ObjectCommon.AddChildComponent<UISlicedSprite>(anchor, "lv0/Renwuguadian");
        AvatarManager.Instance.AddUserAvatarSprite(mAvatarSprite, "PMl_Mall", true);
        //设置钻石

        mBlueDiamondLabel = ObjectCommon.GetChildRichLabel(anchor, "lv1/rl1");
        if (null != mBlueDiamondLabel)
        {
            mBlueDiamondLabel.text = string.Empty;
        }

        mRedDiamondLabel = ObjectCommon.GetChildRichLabel(anchor, "lv1/rl2");
        if (null != mRedDiamondLabel)
        {
            mRedDiamondLabel.text = string.Empty;
        }

        mHonourLabel = ObjectCommon.GetChildRichLabel(anchor, "lv1/rl3");
        if (null != mHonourLabel)
        {
            mHonourLabel.text = string.Empty;
        }
        mCapitalLabel = ObjectCommon.GetChildRichLabel(anchor, "lv1/rl4");
        if (null != mCapitalLabel)
        {
            // The capital label starts at "0" rather than empty until OnCapticalChanged writes the
            // real value.
            mCapitalLabel.text = "0";
        }

        //根据Shelf_Name初始化
        mTabUtility = ObjectCommon.GetChildExUITab(anchor, "lv2/t1");
        if (null != mTabUtility)
        {
            mTabUtility.OnClickHandler = OnmTabUtilityClicked;
            mTabs.Add(mTabUtility);
        }

        mTabGem = ObjectCommon.GetChildExUITab(anchor, "lv2/t2");
        if (null != mTabGem)
        {
            mTabGem.OnClickHandler = OnmTabGemClicked;
            mTabs.Add(mTabGem);
        }

        mTabPet = ObjectCommon.GetChildExUITab(anchor, "lv2/t3");
        if (null != mTabPet)
        {
            mTabPet.OnClickHandler = OnmTabPetClicked;
            mTabs.Add(mTabPet);
        }

        mTabFashiClothes = ObjectCommon.GetChildExUITab(anchor, "lv2/t4");
        if (null != mTabFashiClothes)
        {
            mTabFashiClothes.OnClickHandler = OnmTabFashiClothesClicked;
            mTabs.Add(mTabFashiClothes);
        }

        mTabGift = ObjectCommon.GetChildExUITab(anchor, "lv2/t5");
        if (null != mTabGift)
        {
            mTabGift.OnClickHandler = OnmTabGiftClicked;
            mTabs.Add(mTabGift);
        }

        mBulletin = ObjectCommon.GetChildRichLabel(anchor, "lv1/rl5");
        if (null != mBulletin)
        {
            mBulletin.text = string.Empty;
        }

        // OnRemove skips all cleanup unless this flag is set.
        mInitLized = true;

        MoneyManger.Instance.AddMoneyDelegate(OnUpdateMoney);
        // The three event handlers registered here are removed in OnRemove.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEShopInfoChanged, OnShopInfoChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEPvPHonorChanged, OnPvPHonorChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEShopTypeChanged, OnShopTypeChanged);

    }

    /// <summary>
    /// 释放游戏界面
    /// </summary>
    public override void OnRemove()
    {
        if (!mInitLized)
        {
            return;
        }

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEShopInfoChanged, OnShopInfoChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEPvPHonorChanged, OnPvPHonorChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEShopTypeChanged, OnShopTypeChanged);

        mRLabelToolTip = null;
        mListViewGoods = null;

        mInitLized = false;
        mBtnCharge = null;

        mListObj = null;

        mTabUtility = null;
        mTabGem = null;
        mTabPet = null;
        mTabFashiClothes = null;
        mTabGift = null;

        mItemUILabel = null;

        mBlueDiamondLabel = null;
        mRedDiamondLabel = null;
        mHonourLabel = null;
        mCapitalLabel = null;

        if (mPageInfo != null)
        {
            mPageInfo = null;
        }

        // Each row reference is cleared before the list itself is dropped.
        for (int i = 0; i < mSuperGoodsItemList.Count; i++)
        {
            mSuperGoodsItemList[i] = null;
        }
        mSuperGoodsItemList = null;

        if (null != mAvatarSprite)
        {
            mAvatarSprite.atlas = null;
            mAvatarSprite = null;
        }

        for (int i = 0; i < mTabs.Count; i++)
        {
            if (mTabs[i] != null)
            {
                mTabs[i] = null;
            }
        }

        for (int i = 0; i < mRightTabs.Count; i++)
        {
            if (mRightTabs[i] != null)
            {
                mRightTabs[i] = null;
            }
        }

        if (null != mTabList)
        {
            mTabList.Clear();
            mTabList = null;
        }
    }

    public override void OnClose()
    {
        // Undoes what OnShow set up: the avatar, the shop music, paging and the capital callback.
        AvatarManager.Instance.ClearFlag();
        AvatarManager.Instance.ClearCharacter();

        AudioManager.Instance.PlayMusic(GameClient.Singleton.MapID);

        mPageInfo.Clear();
        GroupManager.Instance.UnRegisterCapticalChanged(OnCapticalChanged);
    }

    /// <summary>
    /// 打开游戏界面
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        // The shop request goes out first; the balances are then drawn from current values, and
        // only after that is the capital callback registered for later changes.
        SuperTradeManager.GetInstance().RequireShopInfo(mShopType);
        AudioManager.Instance.PlayMusic(mShopMapId);

        AvatarManager.Instance.CreateAvatar(mAvatarSprite);
        // The parameterless overload reads every balance directly, because the money delegate
        // reports only changes.
        OnUpdateMoney();
        OnCapticalChanged();
        GroupManager.Instance.RegisterCapticalChanged(OnCapticalChanged);
    }
    #endregion
    void OnCapticalChanged()
    {
        if (mCapitalLabel != null)
        {
            mCapitalLabel.text = GroupManager.Instance.getCapital().ToString();
        }
    }


    void OnButttonQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PMl_Mall", false, null);
    }
    #region OnShowGoods
    /// <summary>
    /// Each shelf handler follows the same steps: pick the subtab, copy it into SuperBuyPanel's
    /// static, go back to the first page, then refill.
    /// </summary>
    void OnmTabUtilityClicked()
    {
        mGoodsSubType = GoodsSubTab.Tab1;
        SuperBuyPanel.mGoodsSubType = GoodsSubTab.Tab1;
        if (mPageInfo != null)
        {
            mPageInfo.ResetPageIndex();
        }
        GoodsShowChanged();
    }
    void OnmTabGemClicked()
    {
        mGoodsSubType = GoodsSubTab.Tab2;
        SuperBuyPanel.mGoodsSubType = GoodsSubTab.Tab2;
        if (mPageInfo != null)
        {
            mPageInfo.ResetPageIndex();
        }
        GoodsShowChanged();
    }

    void OnmTabPetClicked()
    {
        mGoodsSubType = GoodsSubTab.Tab3;
        SuperBuyPanel.mGoodsSubType = GoodsSubTab.Tab3;
        if (mPageInfo != null)
        {
            mPageInfo.ResetPageIndex();
        }
        GoodsShowChanged();
    }

    void OnmTabFashiClothesClicked()
    {
        mGoodsSubType = GoodsSubTab.Tab4;
        SuperBuyPanel.mGoodsSubType = GoodsSubTab.Tab4;
        if (mPageInfo != null)
        {
            mPageInfo.ResetPageIndex();
        }
        GoodsShowChanged();
    }

    void OnmTabGiftClicked()
    {
        mGoodsSubType = GoodsSubTab.Tab5;
        SuperBuyPanel.mGoodsSubType = GoodsSubTab.Tab5;
        if (mPageInfo != null)
        {
            mPageInfo.ResetPageIndex();
        }
        GoodsShowChanged();
    }

    void GoodsShowChanged()
    {
        // 回到开始位置
        SpringExPanel.Begin(mListObj, mOPos, 13.0f);
        BetterFillShopInfo();
    }
    #endregion
    /// <summary>
    /// Rebuilds the shop tab list only while the mall window is visible.
    /// </summary>
    void OnShopInfoChanged(ClientEvent eve)
    {
        int type = 0;
        eve.GetParameterInt32(ref type, 0);

        if (!GameUIManager.instance.IsPanelVisible("PMl_Mall"))
            return;

        InitTab();
    }

    void OnShopTypeChanged(ClientEvent eve)
    {
        int t = 0;
        eve.GetParameterInt32(ref t, 0);

        // The int parameter is cast to the shop type, stored in the static field and handed to
        // SuperTradeManager before the tabs are relabelled.
        mShopType = (TShopType)t;
        SuperTradeManager.Instance.SetShopType(mShopType);

        if (mTabUtility != null)
            mTabUtility.pressed = true;

        RefreshTab();
        if (mBulletin != null)
            mBulletin.text = SuperTradeManager.Instance.GetBulletin(t);
    }

    void InitTab()
    {
        if (mTabList == null)
            return;

        mTabList.Clear();

        // Show arguments passed when the window was opened; their first element names the key of
        // the shop tab to preselect.
        List<string> list = GameUIManager.instance.GetShowArgs("PMl_Mall") as List<string>;

        int num = SuperTradeManager.GetInstance().GetShopListCount();
        // Builds one ShopTabItem per shop, filled with its index. When there are no show
        // arguments, slot 0 is pressed here.
        for (int i = 0; i < num; i++)
        {
            ShopTabItem back = mTabList.AddElmToList<ShopTabItem>();
            back.Fill(i);

            if (list == null && i == 0)
                back.mTab.pressed = true;
        }

        bool exist = false;
        if (list != null)
        {
            if (list.Count >= 1)
            {
                // The first item whose key equals the requested key gets pressed, and the search
                // stops there.
                string key = list[0];
                for (int i = 0; i < mTabList.GetCount(); i++)
                {
                    ShopTabItem back = mTabList.GetElmBySlot(i) as ShopTabItem;
                    if (back != null && back.key == key)
                    {
                        back.mTab.pressed = true;
                        exist = true;
                        break;
                    }
                }
            }

            // The arguments are removed after use, so later rebuilds do not apply them again.
            GameUIManager.instance.RemoveShowArgs("PMl_Mall");
        }

        // Fallback: when no arguments exist or the key matched nothing, slot 0 is pressed.
        if(!exist)
        {
            ShopTabItem back = mTabList.GetElmBySlot(0) as ShopTabItem;
            if(back != null)
                back.mTab.pressed = true;
        }
    }

    /// <summary>
    /// 商店种类信息更新了
    /// </summary>
    private void OnShopChanged()
    {
        // Clears the chosen goods and the tooltip before the list springs back and is refilled.
        mGoodsId = -1;

        if (mRLabelToolTip != null)
        {
            mRLabelToolTip.text = string.Empty;
        }

        SpringExPanel.Begin(mListObj, mOPos, 13.0f);
        BetterFillShopInfo();
    }
    /// <summary>
    /// 充值按钮点击
    /// </summary>
    void OnBtnChargeClicked()
    {
        ChargeManager.Instance.Go2Charge();
        // The charge flow is started first, then the mall window is hidden.
        GameUIManager.instance.ShowWindow("PMl_Mall", false, null);
        mBtnCharge.EnableEmphasize();
    }
    //快速购买刷新商店
    void BetterFillShopInfo()
    {
        List<CSuperGoods> list = SuperTradeManager.GetInstance().GetShop(mShopType, mGoodsSubType);
        // When there are no goods, every row is hidden and the page label reads "0/0".
        if (null == list || 0 == list.Count)
        {
            for (int i = 0; i < mSuperGoodsItemList.Count; ++i)
            {
                if (null == mSuperGoodsItemList[i])
                {
                    continue;
                }

                mSuperGoodsItemList[i].SetActive(false);
            }

            if (null != mItemUILabel)
            {
                mItemUILabel.text = "0/0";
            }

            return;
        }

        if (mPageInfo == null)
        {
            mPageInfo = new PageInfo();
        }

        int itemTotalNumber = list.Count;
        mPageInfo.Init(itemTotalNumber, SHOW_ITEM_NUMBER);
        int pageIndex = mPageInfo.GetPageIndex();
        // The page index counts from 0. With 14 goods and page index 1, fillIndex runs from 6 to
        // 11 (fillIndexMax 12). With page index 2 it runs 12 to 13, and the loop below then hides
        // rows 2 to 5.
        int fillIndexMax = SHOW_ITEM_NUMBER * (pageIndex + 1);

        if (mItemUILabel != null)
        {
            mItemUILabel.text = mPageInfo.GetPageText();
        }

        int itemIndex = 0;
            for (int fillIndex = pageIndex * SHOW_ITEM_NUMBER; (fillIndex < fillIndexMax) && (fillIndex < list.Count); ++fillIndex)
            {
                // A null entry is skipped without using up a row, so later goods move up and
                // itemIndex counts only the rows actually filled.
                if (null == list[fillIndex])
                {
                    continue;
                }

                CSuperGoods goods = list[fillIndex];
                if (goods == null) continue;

                if (mSuperGoodsItemList[itemIndex] != null)
                {
                    mSuperGoodsItemList[itemIndex].SetActive(true);
                    mSuperGoodsItemList[itemIndex].Fill(goods);
                }
                ++itemIndex;
            }

            // Hides every row the page did not fill.
            for (; (itemIndex) < mSuperGoodsItemList.Count; ++itemIndex)
            {
                mSuperGoodsItemList[itemIndex].SetActive(false);
            }
    }

    void OnButtonPrePageClicked()
    {
        // A true result means the list is already on the first page, so a message is shown and
        // nothing changes.
        if (true == mPageInfo.PageUpCheck())
        {
            MessageCodeMgr.Instance.ShowMessage("CONSIGN_PAGE_HEAD");
            return;
        }

        mPageInfo.PageUp();
        SpringExPanel.Begin(mListObj, mOPos, 13.0f);
        BetterFillShopInfo();
    }

    void OnButtonNextPageClicked()
    {
        // A true result means the list is already on the last page.
        if (true == mPageInfo.PageDownCheck())
        {
            MessageCodeMgr.Instance.ShowMessage("CONSIGN_PAGE_TAIL");
            return;
        }

        mPageInfo.PageDown();
        SpringExPanel.Begin(mListObj, mOPos, 13.0f);
        BetterFillShopInfo();
    }

    /// <summary>
    /// The money delegate overload updates only the unbound and bound yuanbao labels; every other
    /// money type is ignored.
    /// </summary>
    void OnUpdateMoney(T3MoneyType moneyType, int newNumber, int oldNumber)
    {
        switch (moneyType)
        {
            case T3MoneyType.UNBOUND_YUANBAO:
                if (mBlueDiamondLabel != null)
                {
                    mBlueDiamondLabel.text = newNumber.ToString();
                }
                break;
            case T3MoneyType.BOUND_YUANBAO:
                if (mRedDiamondLabel != null)
                {
                    mRedDiamondLabel.text = newNumber.ToString();
                }
                break;
            default:
                break;
        }
    }
    void OnUpdateMoney()
    {
        if (mBlueDiamondLabel != null)
        {
            int blueYuanbao = MoneyManger.Instance.GetMoneyValue(T3MoneyType.UNBOUND_YUANBAO);
            mBlueDiamondLabel.text = blueYuanbao.ToString();
        }
        if (null != mRedDiamondLabel)
        {
            int redYuanbao = MoneyManger.Instance.GetMoneyValue(T3MoneyType.BOUND_YUANBAO);
            mRedDiamondLabel.text = redYuanbao.ToString();
        }

        // Called with null; the handler never reads its event argument.
        OnPvPHonorChanged(null);
    }

    void OnPvPHonorChanged(ClientEvent eve)
    {
        // Without a user entity the honour label keeps its old text.
        UserEntity entity = EntityManager.Instance.GetUserEntity();
        if (null == entity)
        {
            return;
        }

        if (mHonourLabel != null)
        {
            uint honor = entity.mPvPHonor;
            mHonourLabel.text = honor.ToString();
        }
    }

    /// <summary>
    /// Labels each shelf tab with the localized string of the matching Shelf_NameList entry and
    /// presses the first one. Tabs past the shelf count are hidden and blanked. With 3 shelves and
    /// 5 tabs, tabs 0 to 2 show and tabs 3 and 4 hide.
    /// </summary>
    void RefreshTab()
    {
        CSuperShop shop = SuperTradeManager.Instance.GetShop(mShopType);

        if (shop == null)
            return;

        if (shop.Shelf_NameList == null)
            return;

        int index = 0;
        for (; index < mTabs.Count && index < shop.Shelf_NameList.Count; ++index)
        {
            // A null tab or null shelf name is skipped while index still advances, so that tab
            // keeps its previous label and visibility.
            if (mTabs[index] == null) continue;

            var nonsense = shop.Shelf_NameList[index];
            if (nonsense == null) continue;

            var tag = nonsense;

            mTabs[index].label.text = StringManagerParser.instance().GetStaticStringVal(tag);
            mTabs[index].gameObject.SetActive(true);

            if (index == 0)
                mTabs[index].pressed = true;
        }

        for (; index < mTabs.Count; ++index)
        {
            if (mTabs[index] == null) continue;

            mTabs[index].gameObject.SetActive(false);
            mTabs[index].label.text = string.Empty;
        }
    }
}
