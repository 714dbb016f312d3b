/*
 * Shows the honor shop's visible goods ten per page with the player's PvP honor, and opens the
 * mall buy window for the id held in the static mGoodsId. OnShow resets the list and either fills
 * it from the cached shop or asks SuperTradeManager for the shop. The GEShopInfoChanged handler
 * registered in Awake refills the page when an honor-shop update arrives. Paging goes through
 * mPageInfo, which BetterFillShopInfo re-initialises from the visible-goods count on every fill
 * and recreates if OnRemove dropped it. mInitLized records that Awake finished wiring, so OnRemove
 * unhooks only in that case.
 */
using UnityEngine;
using Common;
using FenteDex;

class HornorShopPanel : GameUIPanelBase
{
    /// <summary>
    /// Static, and reset to -1 by OnShopChanged; OnButtonBuyClicked passes its current value to
    /// SuperBuyPanel.
    /// </summary>
    public static int mGoodsId = -1;
    public const TShopType mShopType = TShopType.Hornor;
    //每页显示
    private const int SHOW_ITEM_NUMBER = 10;
    private ExUIRichLabel mRLabelToolTip;
    private ExUIListViewTest mListViewGoods;
    private bool mInitLized = false;

    private ExUIRichLabel hornorText;

    private UILabel mItemUILabel;
    private GameObject mListObj;
    /// <summary>
    /// Local position of the scroll view captured in Awake and handed to SpringExPanel on each move
    /// to the next page.
    /// </summary>
    private Vector3 mOPos;
    //当前页信息
    private FenteDex.PageInfo mPageInfo = new FenteDex.PageInfo();
    /// <summary>
    /// A missing required control returns early, leaving mInitLized false so OnRemove skips its
    /// cleanup; the two event handlers are registered only after every required control was found.
    /// </summary>
    void Awake()
    {
        GameObject anchor = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        ExUIButton buyButton = ObjectCommon.GetChildExUIButton(anchor, "b5");
        if (buyButton == null)
        {
            return;
        }

        ExUIButton quitButton = ObjectCommon.GetChildExUIButton(anchor, "b6");
        if (quitButton == null)
        {
            return;
        }

        mRLabelToolTip = ObjectCommon.GetChildRichLabel(anchor, "rl30");
        if (mRLabelToolTip == null)
        {
            return;
        }

        mListViewGoods = ObjectCommon.GetChildExUIListViewTest(anchor, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        if (mListViewGoods == null)
        {
            return;
        }
        mListObj = ObjectCommon.GetChild(anchor, "sv", false);
        if (mListObj != null)
        {
            mOPos = mListObj.transform.localPosition;
        }

        hornorText = ObjectCommon.GetChildRichLabel(anchor, "rl1");
        if (hornorText == null)
        {
            return;
        }

        var button = ObjectCommon.GetChildExUIButton(anchor, "b1");
        if (button != null)
        {
            button.OnButtonClick = OnButtonPrePageClicked;
        }

        button = ObjectCommon.GetChildExUIButton(anchor, "b2");
        if (button != null)
        {
            button.OnButtonClick = OnButtonNextPageClicked;
        }

        mItemUILabel = ObjectCommon.GetChildUILabel(anchor, "l1");
        if (null != mItemUILabel)
        {
            mItemUILabel.text = string.Empty;
        }

        buyButton.OnButtonClick = new TmUiEvent(OnButtonBuyClicked);
        quitButton.OnButtonClick = new TmUiEvent(OnButttonQuitClicked);

        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEShopInfoChanged, new ClientEventManager.VoidDelegate( OnShopInfoChanged ));
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction( GameEventID.GEPvPHonorChanged, new ClientEventManager.VoidDelegate( OnShowHornor ) );

        mInitLized = true;
    }
	

    public override void OnClose()
    {
        mPageInfo.Clear();
    }

    public override void OnShow(object showParam = null)
    {
        OnShopChanged();
        // The event argument is unused, so null is passed to show the current honor value right
        // away.
        OnShowHornor( null );
    }

    public override void OnRemove()
    {
        if (!mInitLized)
        {
            return;
        }

        // The buy and quit buttons are not kept in fields, so they are looked up again by the same
        // paths to clear their handlers.
        GameObject anchor = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        ExUIButton buyButton = ObjectCommon.GetChildExUIButton(anchor, "b5");
        ExUIButton quitButton = ObjectCommon.GetChildExUIButton(anchor, "b6");

        mInitLized = false;


        buyButton.OnButtonClick = null;
        quitButton.OnButtonClick = null;

        // A new delegate on the same method and instance is equal, under C# delegate equality, to
        // the one registered in Awake.
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEShopInfoChanged, new ClientEventManager.VoidDelegate(OnShopInfoChanged));
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEPvPHonorChanged, new ClientEventManager.VoidDelegate(OnShowHornor));

        if (mPageInfo != null)
            mPageInfo = null;
        mItemUILabel = null;
        mListObj = null;
    }

    void OnButtonBuyClicked()
    {
        SuperBuyPanel.mShopType = TShopType.Hornor;
        SuperBuyPanel.mGoodsId = mGoodsId;
        GameUIManager.instance.ShowWindow("PMB_MallBuy", true);
    }

    void OnButttonQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PHS_HorShop", false);
    }

    // 1, 切换显示内容为前一页
    void OnButtonPrePageClicked()
    {
        // At the first page only the head-of-list message is shown; the next-page handler does the
        // same at the last page.
        if (mPageInfo.PageUpCheck())
        {
            FenteDex.RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_HEAD");
            return;
        }

        mPageInfo.PageUp();
        BetterFillShopInfo();
    }

    // 2, 切换显示内容为后一页
    void OnButtonNextPageClicked()
    {
        if (mPageInfo.PageDownCheck())
        {
            FenteDex.RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_TAIL");
            return;
        }

        mPageInfo.PageDown();
        // Only the next-page path does this; going back a page refills the list without it.
        SpringExPanel.Begin(mListObj, mOPos, 13f, false);
        BetterFillShopInfo();
    }

    void OnShowHornor( ClientEvent eve )
    {
        UserEntity userEntity = FenteDex.Singleton<EntityManager>.GetInstance().GetUserEntity();
        hornorText.text = userEntity.mPvPHonor.ToString();
    }

    void OnShopInfoChanged(ClientEvent eve)
    {
        int shopTyle = 0;
        // Parameter 0 holds the shop type; updates for other shops are ignored.
        eve.GetParameterInt32(ref shopTyle, 0);
        if (shopTyle == (int)TShopType.Hornor)
        {
            BetterFillShopInfo();
        }
    }

    void OnShopChanged()
    {
        mGoodsId = -1;
        mRLabelToolTip.text = string.Empty;
        mListViewGoods.Clear();

        // With no cached shop a request is sent, and the list stays empty until the shop-changed
        // handler refills it.
        var shop = FenteDex.Singleton<SuperTradeManager>.GetInstance().GetShop(TShopType.Hornor);
        if (shop == null)
        {
            FenteDex.Singleton<SuperTradeManager>.GetInstance().RequireShopInfo(TShopType.Hornor);
            return;
        }

        BetterFillShopInfo();
    }

    void BetterFillShopInfo()
    {
        mListViewGoods.Clear();

        CSuperShop shop = FenteDex.Singleton<SuperTradeManager>.GetInstance().GetShop(TShopType.Hornor);
        if (shop == null)
        {
            return;
        }

        if (mPageInfo == null)
        {
            mPageInfo = new PageInfo();
        }

        //有效物品的件数
        int iVaildItemEntiryCount = 0;
        // The first pass counts only non-null visible goods, so the page count ignores hidden
        // entries.
        for (int i = 0; i < shop._SuperGoodList.Count; i++)
        {
            if (shop._SuperGoodList[i] == null)
            {
                continue;
            }
            if (shop._SuperGoodList[i].IsVisable())
            {
                iVaildItemEntiryCount++;
            }
        }
        //初始化当前页信息
        mPageInfo.Init(iVaildItemEntiryCount, SHOW_ITEM_NUMBER);

        //本页要开始的物品种类索引
        int iNowPageIndex = mPageInfo.GetPageIndex();
        // Exclusive end index of this page; e.g. page index 2 covers visible entries 20 to 29.
        int iPageIndex = (iNowPageIndex + 1) * SHOW_ITEM_NUMBER;

        //设置分页页码
        if (mItemUILabel != null)
        {
            mItemUILabel.text = mPageInfo.GetPageText(string.Empty);
        }

        int iVisibleIndex = 0;
        // The second pass numbers visible goods only, so hidden entries take no slot; e.g. page
        // index 1 keeps visible entries 10 through 19.
        for (int i = 0; i < shop._SuperGoodList.Count; i++)
        {
            if (shop._SuperGoodList[i] == null)
            {
                continue;
            }

            var goods = shop._SuperGoodList[i];
            if (goods == null || !goods.IsVisable())
            {
                continue;
            }

            int iCurVisible = iVisibleIndex++;
            if (iCurVisible < iNowPageIndex * SHOW_ITEM_NUMBER || iCurVisible >= iPageIndex)
            {
                continue;
            }

            SuperGoodsItem item = mListViewGoods.AddElmToList<SuperGoodsItem>();
            item.Fill(goods);
        }

    }

}
