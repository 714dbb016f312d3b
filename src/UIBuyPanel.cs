/*
 * Runs the quantity dialog for buying one shop entry. OnShow reads the static shop type and index
 * and finds the entry's branch in DBRoot. From that branch it loads the goods id, item sheet,
 * currency sheet and unit price, and caps the count at what the player can afford and at 99. Every
 * change to the count goes through trySetValue, whether it comes from the input field or the plus,
 * minus and max buttons; trySetValue clamps the count and refreshes the input text and the total
 * price. OK sends a trade-buy message for the typed count, or a cannot-afford message when the
 * count is 0, and then hides the panel.
 */
using System;
using UnityEngine;

using FenteDex;
using Common;
using T3Sheets;
using ZenraLix;
using ZentaRix;

public class UIBuyPanel : GameUIPanelBase
{
    // 购买最大数量是99
    private const int mMaxBuyQuantity = 99;
    // 购买数量最小为0
    private const int mMinQuantity = 0;
    // 购买物品的索引
    public static int index = 0;
    /// <summary>
    /// OnShow reads this together with index: this type picks the shop's branch number from the
    /// trade manager, and index picks the entry under it, so callers set both before showing the
    /// panel.
    /// </summary>
    public static ShopType mShopType = ShopType.ShopCount;

    private UIInput mQuantityInput;                     // 输入购买数量面板
    private ExUIRichLabel mNameLabel;                   // 名称面板
    private ExUIRichLabel mPriceLabel;                  // 物品价格面板
    private ExUIRichLabel mTotalPricelabel;             // 输入购买的总价格面板
    private UIGameItemEx2 mCurrentItem;                 // 物品图标面板
    private int mRootBranch = 0;                        // 所有物品的RootNode
    /// <summary>
    /// OnShow sets this from canAfford and caps it at mMaxBuyQuantity; e.g. an affordable count of
    /// 250 becomes 99, and 0 makes every request clamp to 0.
    /// </summary>
    private int mMaxQuantity = 1;                       // 购买数量的上界
    private int mQuantity = 1;                          // 购买数量
    private int mPrice = 0;                             // 物品价格
    private ulong mGoodsId = 0;                         // 物品ID

    private ItemSheet mItemSheet = null;                // 物品sheet
    private ItemSheet mMoneySheet = null;               // 货币sheet

    private T3MoneyType mMoneyType = T3MoneyType.NB_MoneyType;  // 间接定位配置表中的货币类型

    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);


    public override void OnRemove()
    {
        mQuantityInput = null;
        mCurrentItem = null;
        mNameLabel = null;
        mPriceLabel = null;
        mTotalPricelabel = null;
        mRootBranch = 0;
        mItemSheet = null;
        mMoneySheet = null;
        mStrBuilder.Length = 0;
        mStrBuilder = null;
    }

    void Awake()
    {
        // Every widget is looked up under Anchor/Window; if that child is missing the method
        // returns early and all widget fields stay null.
        GameObject goWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (goWindow == null)
        {
            return;
        }
        // 加入按钮事件
        ExUIButton okBtn = ObjectCommon.GetChildExUIButton(goWindow, "lv1/b1");
        if (okBtn != null)
        {
            okBtn.OnButtonClick = OnButtonOkClicked;
        }

        ExUIButton cancelBtn = ObjectCommon.GetChildExUIButton(goWindow, "lv1/b2");
        if (cancelBtn != null)
        {
            cancelBtn.OnButtonClick = OnButtonCancelClicked;
        }

        ExUIButton yipiBtn = ObjectCommon.GetChildExUIButton(goWindow, "lv1/b3");
        if (yipiBtn != null)
        {
            yipiBtn.OnButtonClick = OnButtonMaxClicked;
        }

        mQuantityInput = ObjectCommon.GetChildComponent<UIInput>(goWindow, "lv2/Input/ss1");
        if (mQuantityInput != null)
        {
            // Typing in the field routes through OnQuantityChanged, so typed values are clamped
            // the same way as button steps.
            EventDelegate.Add(mQuantityInput.onChange, OnQuantityChanged);
        }

        ExUIButton addBtn = ObjectCommon.GetChildExUIButton(goWindow, "lv2/b+");
        if (addBtn != null)
        {
            addBtn.OnButtonClick = OnAddClicked;
        }

        ExUIButton subBtn = ObjectCommon.GetChildExUIButton(goWindow, "lv2/b-");
        if (subBtn != null)
        {
            subBtn.OnButtonClick = OnSubClicked;
        }

        // 加入文本
        mNameLabel = ObjectCommon.GetChildRichLabel(goWindow, "lv2/rl1");
        mPriceLabel = ObjectCommon.GetChildRichLabel(goWindow, "lv2/rl2");
        mTotalPricelabel = ObjectCommon.GetChildRichLabel(goWindow, "lv2/rl3");

        // 加入物品图标
        GameObject goIcon = ObjectCommon.GetChild(goWindow, "lv2/it1", false);
        if (goIcon != null)
        {
            mCurrentItem = goIcon.AddComponent<UIGameItemEx2>();
            if (mCurrentItem != null)
            {
                mCurrentItem.SetOnClicked(OnButtonIconClicked);
            }
        }
    }

    public override void OnClose()
    {
    }

    public override void OnShow(object showParam = null)
    {
        // 商店面板不存在则关闭
        UINPCShop shopPanel = GameUIManager.instance.GetWindow("PNS_NPCShop") as UINPCShop;
        if (shopPanel == null)
        {
            OnButtonCancelClicked();
        }

        // 获得商店分支
        TradeManager tradeManager = Singleton<TradeManager>.GetInstance();
        int dwShopNum = tradeManager.mShopBranch[(int)mShopType];

        // The entry is the child branch whose name is index in decimal, e.g. index 3 looks up "3"
        // under the shop's branch; an invalid node ends OnShow before any goods or sheet fields
        // are touched.
        mRootBranch = RSingleton<DBRoot>.GetInstance().GetBranch(dwShopNum, index.ToString());

        if (!DBRoot.CheckBranchNode(mRootBranch))
        {
            return;
        }

        // 取得物品id
        mGoodsId = (ulong)RSingleton<DBRoot>.GetInstance().GetValue64ByName(mRootBranch, ":ITEMID");
        mMoneySheet = null;
        // The count is reset to 0 before the sheet lookups; trySetValue(1) at the end sets a real
        // default only when all of them succeed.
        mQuantity = 0;
        if (mQuantityInput != null)
        {
            mQuantityInput.text = mQuantity.ToString();
        }
        // 取得物品sheet
        uint itemSheetID = (uint)RSingleton<DBRoot>.GetInstance().GetValue64ByName(mRootBranch, ":SHEET");
        // Each early return leaves mMoneySheet null and the count at 0, so trySetValue ignores
        // input and OK buys nothing.
        if (itemSheetID == 0)
        {
            return;
        }
        mItemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(itemSheetID);
        if (mItemSheet == null)
        {
            return;
        }

        if (mNameLabel != null)
        {
            mNameLabel.text = mItemSheet.m_Name;
        }
        // 设置UIGameItemEx2上sheet即可显示图标了
        if (mCurrentItem != null)
        {
            mCurrentItem.SetSheet(mItemSheet);
        }

        // 取得价格类型
        uint priceType = (uint)RSingleton<DBRoot>.GetInstance().GetValue64ByName(mRootBranch, ":PRICETYPE");
        // 取得货币Sheet
        mMoneySheet = Singleton<SheetManager>.GetInstance().GetItemSheet(priceType);
        if (mMoneySheet == null || mMoneySheet.sheetID == null)
        {
            return;
        }

        // 判断货币的sheet是哪个
        switch (mMoneySheet.sheetID.GetSheetID())
        {
            case "money.sitem":
                mMoneyType = T3MoneyType.UNBOUND_MONEY;
                break;
            // 绑定元宝
            case "bangdingyuanbao.sitem":
                mMoneyType = T3MoneyType.BOUND_YUANBAO;
                break;
            default:
                mMoneyType = T3MoneyType.NB_MoneyType;
                break;
        }

        // 取得物品价格
        mPrice = (int)RSingleton<DBRoot>.GetInstance().GetValue64ByName(mRootBranch, ":PRICE");
        mStrBuilder.Length = 0;
        // The price label shows the unit price followed by an inline image tag naming the
        // currency's atlas and small icon.
        mStrBuilder.AppendFormat("{0}<I=100,25,25,0>#{1}:{2}</I>", mPrice, mMoneySheet.m_Atlas, mMoneySheet.m_SmallIcon);
        if (mPriceLabel != null)
        {
            mPriceLabel.text = mStrBuilder.ToString();
        }

        // canAfford gives how many units at mPrice the player can pay for in this currency; the
        // cap keeps the count within 99.
        mMaxQuantity = Singleton<Riches>.GetInstance().canAfford(mMoneySheet, mPrice);
        if (mMaxQuantity > mMaxBuyQuantity)
        {
            mMaxQuantity = mMaxBuyQuantity;
        }

        // The default count is 1, but trySetValue clamps it, so a player who cannot afford one
        // unit sees 0.
        trySetValue(1);
    }

    void OnButtonOkClicked()
    {
        // The count is parsed from the input text, which trySetValue keeps in step with mQuantity;
        // a count of 0 takes the cannot-afford branch instead of sending a trade.
        UInt32 buyCount = Convert.ToUInt32(mQuantityInput.text);
        if (buyCount != mMinQuantity)
        {
            // 发送购买物品消息
            T3MsgHandle.MsgTrade.SendTradeBuy(mGoodsId, buyCount, (byte)mShopType);
        }
        else
        {
            // buyCount为0, 购买失败
            if (mMoneySheet != null)
            {
                RSingleton<MessageCodeMgr>.GetInstance().ShowMsgText(string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("shop_cannot_afford"), mMoneySheet.m_Name));
            }
        }
        // The panel is hidden in both branches, so every press of OK ends the dialog.
        OnButtonCancelClicked();
    }

    void OnButtonCancelClicked()
    {
        GameUIManager.instance.ShowWindow("PBu_Buy", false, null);
    }

    void OnButtonMaxClicked()
    {
        trySetValue(mMaxQuantity);
    }

    void OnAddClicked()
    {
        trySetValue(mQuantity + 1);
    }

    void OnSubClicked()
    {
        // At 0 this asks for -1, which trySetValue clamps back to 0; in the same way, plus at the
        // maximum stays at the maximum.
        trySetValue(mQuantity - 1);
    }

    // 点击物品图标
    void OnButtonIconClicked(UIGameItemEx2 currentItem)
    {
        if (currentItem != null)
        {
        }
    }

    void OnQuantityChanged()
    {
        int quantity = 0;
        try
        {
            // Empty, non-numeric or out-of-range text makes Convert throw, and the catch turns it
            // into 0 before clamping; e.g. "abc" gives 0, while "120" parses and is then clamped
            // to a cap of 99.
            quantity = Convert.ToInt32(UIInput.current.value);
        }
        catch
        {
            // 错误的输入则使为0
            quantity = 0;
        }
        trySetValue(quantity);
    }

    /// <summary>
    /// Central setter for the count: it clamps to 0..mMaxQuantity, stores the result, writes it
    /// back to the input field and recomputes the total. It does nothing until OnShow has found a
    /// currency sheet.
    /// </summary>
    void trySetValue(int quantity)
    {
        if (mMoneySheet == null)
        {
            return;
        }

        // E.g. with a cap of 40, -3 becomes 0 and 150 becomes 40.
        if (quantity < 0)
        {
            quantity = 0;
        }
        else if (quantity > mMaxQuantity)
        {
            quantity = mMaxQuantity;
        }
        mQuantity = quantity;
        mQuantityInput.text = mQuantity.ToString();

        // E.g. a unit price of 25 and a count of 4 give 100.
        int totalPrice = mPrice * mQuantity;

        // The total label puts the currency icon before the amount, the reverse of the unit price
        // label.
        mTotalPricelabel.text = string.Format("<I=100,25,25,0>#{0}:{1}</I>{2}",
                         mMoneySheet.m_Atlas, mMoneySheet.m_SmallIcon, totalPrice);
    }
}
