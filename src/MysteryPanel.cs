/*
 * Runs the mystery shop window: a row of up to six showcase items from configuration, the shop's
 * visible goods, a countdown to the next shop refresh, the purchase count against its cap, and a
 * block of lucky records. SuperTradeManager holds the data. The panel requests shop info when it
 * is missing or due to refresh, and requests luck info from Update once mLuckInfoFades seconds
 * have passed since mLuckyDate. The handlers registered in Awake restart the BetterShow and
 * ShowLuckyInfo coroutines, which fill the UI over several frames. mStrBuilder is a shared scratch
 * buffer that each user empties before writing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using FenteDex;

/// <summary>
/// 神秘宝物珍藏，神秘商店
/// </summary>
class MysteryPanel : GameUIPanelBase
{
    const float mUpdateSecDelta = 1f;
    /// <summary>
    /// Caps how many showcase ids from ConfigInfo.MysteryLuckGoods are used; extra ids are ignored.
    /// </summary>
    const int mMaxValuableCount = 6;
    const float mLuckInfoFades = 15;
    System.Text.StringBuilderEx mStrBuilder = new System.Text.StringBuilderEx(32);
    ExUIRichLabel mRLabelLuckys = null;
    UILabel mLabelTime = null;  
    ExUIListViewTest mListView;
    UILabel mLabelBuyCount;

    float mLastUpdateSec = 0;
    void Awake()
    {
        GameObject winObj = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        if (null == winObj)
        {
            Debug.LogError("win obj null");
            return;
        }

        //采购
        ExUIButton chargeButton = ObjectCommon.GetChildExUIButton(winObj, "b4");
        if (chargeButton != null)
        {
            chargeButton.OnButtonClick = new TmUiEvent(OnButtonChargeClicked);
        }

        //关闭
        ExUIButton exitButton = ObjectCommon.GetChildExUIButton(winObj, "b6");
        if (exitButton != null)
        {
            exitButton.OnButtonClick = new TmUiEvent(OnButtonQuitClicked);
        }

        //刷新
        ExUIButton flushButton = ObjectCommon.GetChildExUIButton(winObj, "lv0/b1");
        if (flushButton != null)
        {
            flushButton.OnButtonClick = new TmUiEvent(OnButtonFlushClicked);
        }

        //宝物
        string goods = ConfigInfo.MysteryLuckGoods;
        if (goods != null)
        {
            string[] buf = goods.Split(',');
            for (int i = 0; i < buf.Length; i++)
            {
                if (i >= mMaxValuableCount)
                {
                    break;
                }

                string item = buf[i];
                T3Sheets.ItemSheet sheet = FenteDex.Singleton<SheetManager>.Instance.GetItemSheet(item);

                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat("lv0/it{0}", (i + 1).ToString());
                GameObject itemObj = ObjectCommon.GetChild(winObj, mStrBuilder.ToString(), false);
                if (itemObj != null)
                {
                    var gameItem = itemObj.AddComponent<UIGameItemEx2>();
                    if (null != gameItem)
                    {
                        gameItem.SetSheet(sheet);
                    }
                }
            }
        }

        //rlabels
        mRLabelLuckys = ObjectCommon.GetChildRichLabel(winObj, "lv0/rl1");

        //刷新记时
        mLabelTime = ObjectCommon.GetChildUILabel(winObj, "lv0/l6");

        mListView = ObjectCommon.GetChildExUIListViewTest(winObj, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");

        mLabelBuyCount = ObjectCommon.GetChildUILabel(winObj, "lv0/l4");

        // Removed again in OnRemove with delegates to the same methods.
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEMysteryShopInfoChanged, new ClientEventManager.VoidDelegate(OnEveShopInfoChanged));
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEMysteryLuckyChanged, new ClientEventManager.VoidDelegate(OnLuckyInfoChanged));
    }

    /// <summary>
    /// Rebuilds the countdown text whenever Time.time is more than mUpdateSecDelta past
    /// mLastUpdateSec. While the mystery shop data is missing, the early return also skips the
    /// luck-info request at the end.
    /// </summary>
    void Update()
    {
        //刷新当前刷新时间
        if (Time.time - mLastUpdateSec > mUpdateSecDelta)
        {
            CMysteryShop mystery = FenteDex.Singleton<SuperTradeManager>.Instance.mMysteryShop;
            if (mystery == null)
            {
                return;
            }

            if (mLabelTime != null)
            {
                // Unsigned values: once the refresh time has passed, the remaining count stays at zero.
                uint timeNow = FenteDex.Singleton<CountDownManager>.Instance.GetTimeNow();
                uint remainingTime = mystery._FlushTime > timeNow ? mystery._FlushTime - timeNow : 0;
                mLabelTime.text = ClientRTextSupport.GetCountDownRTextEx(remainingTime);
            }
        }

        if (Time.time - FenteDex.Singleton<SuperTradeManager>.Instance.mLuckyDate >= mLuckInfoFades)
        {
            FenteDex.Singleton<SuperTradeManager>.Instance.RequireLuckInfo();
        }
    }

    public override void OnShow(object showParam = null)
    {
        // Started by name so StopCoroutine can end a fill in progress first, which keeps two fills
        // from adding to the same list at once.
        StopCoroutine("BetterShow");
        StartCoroutine("BetterShow");
    }

    IEnumerator BetterShow()
    {
        if (mListView == null)
        {
            yield break;
        }

        mListView.Clear();

        CMysteryShop mystery = FenteDex.Singleton<SuperTradeManager>.Instance.mMysteryShop;
        // Missing or expired shop data triggers a request and leaves the list empty; the
        // GEMysteryShopInfoChanged handler restarts this fill.
        if (mystery == null || mystery.TimeToFlush())
        {
            FenteDex.Singleton<SuperTradeManager>.Instance.RequireMysteryShopInfo();
            yield break;
        }

        List<CSuperGoods> goodsList = mystery._SuperGoodList;
        if (goodsList == null)
        {
            yield break;
        }

        for (int i = 0; i < goodsList.Count; i++)
        {
            CSuperGoods superGoods = goodsList[i];
            if (superGoods == null || !superGoods.IsVisable())
            {
                continue;
            }

            var goodsItem = mListView.AddElmToList<UIGoods>();
            goodsItem.Fill(superGoods);

            // Yields a frame after each entry placed at an odd index, spreading widget creation
            // over several frames.
            if (i % 2 == 1)
                yield return 0;
        }

        if (mLabelTime != null)
        {
            uint timeNow = FenteDex.Singleton<CountDownManager>.Instance.GetTimeNow();
            uint remainingTime = mystery._FlushTime > timeNow ? mystery._FlushTime - timeNow : 0;
            mLabelTime.text = ClientRTextSupport.GetCountDownRTextEx(remainingTime);
        }

        if (mLabelBuyCount != null)
        {
            mStrBuilder.Length = 0;
            // Shows purchases made against the configured cap, e.g. 2 bought of 5 reads "2/5".
            mStrBuilder.AppendFormat("{0}/{1}", mystery._CurBuyTime, ConfigInfo.MysteryMaxBuy);
            mLabelBuyCount.text = mStrBuilder.ToString();
        }
    }

    public override void OnClose()
    {
        // Stops a fill in progress so it does not keep adding entries after close; ShowLuckyInfo
        // is not stopped here.
        StopCoroutine("BetterShow");
    }

    public override void OnRemove()
    {
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEMysteryShopInfoChanged, new ClientEventManager.VoidDelegate(OnEveShopInfoChanged));
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEMysteryLuckyChanged, new ClientEventManager.VoidDelegate(OnLuckyInfoChanged));
    }

    // 1, 采购
    void OnButtonChargeClicked()
    {
        FenteDex.Singleton<ChargeManager>.Instance.Go2Charge();
        GameUIManager.instance.ShowWindow("PMM_MysteriousMall", false);
    }

    // 2, 退出
    void OnButtonQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PMM_MysteriousMall", false);
    }

    void OnButtonFlushClicked()
    {
        mStrBuilder.Length = 0;
        mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("warning_mystery_flushpay"),
            ConfigInfo.MysteryFlushPay.ToString());

        // OnRealFlush is passed as the confirmation window's callback, so the button itself does
        // not send the refresh request.
        FenteDex.Singleton<AffrimManager>.Instance.ShowAffrimWindow(mStrBuilder.ToString(), OnRealFlush, null);
    }

    void OnRealFlush()
    {
        FenteDex.Singleton<SuperTradeManager>.Instance.RefreshMystery();
    }

    void OnEveShopInfoChanged(ClientEvent eve)
    {
        StopCoroutine("BetterShow");
        StartCoroutine("BetterShow");
    }

    void OnLuckyInfoChanged(ClientEvent eve)
    {
        StopCoroutine("ShowLuckyInfo");
        StartCoroutine("ShowLuckyInfo");
    }

    IEnumerator ShowLuckyInfo()
    {
        if (mRLabelLuckys == null)
        {
            yield break;
        }

        List<uint> luckyInfos = FenteDex.Singleton<SuperTradeManager>.Instance.mLuckyInfos;
        if (luckyInfos == null)
        {
            yield break;
        }

        //读取对应StringId
        string tempStr = string.Empty;
        int index = 0;
        // The index advances only when getDynString resolves the current id; otherwise the
        // coroutine waits a frame and retries the same id, so text is built only after every id
        // has resolved.
        while (index < luckyInfos.Count)
        {
            if (T3StringManager.StringManagerClient.instance().getDynString(luckyInfos[index], ref tempStr))
            {
                index++;
                continue;
            }

            yield return 0;
        }


        // The second pass fetches each string again and writes one line per lucky record, in list
        // order.
        mRLabelLuckys.Clear();
        mStrBuilder.Length = 0;
        for (int i = 0; i < luckyInfos.Count; i++)
        {
            T3StringManager.StringManagerClient.instance().getDynString(luckyInfos[i], ref tempStr);
            mStrBuilder.AppendFormat("{0}\n", tempStr);
        }

        mRLabelLuckys.text = mStrBuilder.ToString();
    }
}
