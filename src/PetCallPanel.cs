/*
 * Drives the pet summoning panel. Awake binds eight preview slots, four groups of per-type labels
 * and six buttons by child path. OnEnable fills them from CallPetManager's sheet and subscribes to
 * two client events, which OnDisable removes. Each summon button asks CallPetManager for a free
 * call; when the manager raises GEExpensiveTip instead, OnExpensiveTip stores the call type and
 * asks the player to confirm or pay, and the callback OnExpensiveCall retries as a paid call with
 * that stored type. Update redraws the free-call countdowns every frame, and PetItem wraps one
 * preview slot's icon and tooltip button.
 */
using UnityEngine;
using FenteDex;
using Common;
using T3Sheets;
using T3StringManager;

class PetCallPanel : MonoBehaviour
{
    /// <summary>
    /// Number of preview slots, bound to children lv1/it1 through lv1/it8.
    /// </summary>
    const int MAX_SHOW_COUNT = 8;

    /// <summary>
    /// Label arrays are indexed by the integer value of TCallType, so slot i shows data for
    /// (TCallType)i.
    /// </summary>
    ExUIRichLabel[] mLablePrice;
    ExUIRichLabel[] mLableFreeInfo;
    ExUIRichLabel[] mLableDesc;
    ExUIRichLabel mLableTenPerfectPrice;
    UILabel mLableTenPerfectDesc;
    ExUIRichLabel mLableTimes;
    float mDeltaTime = 0F;
    /// <summary>
    /// Call type waiting for a paid confirmation; CallTypeCount is the "nothing pending" value
    /// checked by OnExpensiveCall.
    /// </summary>
    TCallType mExpensiveType = TCallType.CallTypeCount;

    /// <summary>
    /// Shared scratch builder for child paths and price strings; each use resets Length to 0 before
    /// appending.
    /// </summary>
    StringBuilderEx mStrBuilder = new StringBuilderEx(32);
    PetItem[] mPetItem = new PetItem[MAX_SHOW_COUNT];
    private void Awake()
    {
        mLablePrice = new ExUIRichLabel[4];
        mLableFreeInfo = new ExUIRichLabel[4];
        mLableDesc = new ExUIRichLabel[4];

        // Slot i binds to child "lv1/it{i+1}", so i = 0 gives "lv1/it1".
        for (int i = 0; i < MAX_SHOW_COUNT; ++i)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("lv1/it{0}", (i + 1).ToString());
            mPetItem[i] = new PetItem();
            mPetItem[i].Init(ObjectCommon.GetChild(gameObject, mStrBuilder.ToString()));
        }

        // For i = 0 the paths are "lv1/rl2" (description), "lv1/rl2_1" (free info) and "lv1/rl2_2"
        // (price), so child numbering starts at 2.
        for (int i = 0; i < 4; ++i)
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("lv1/rl{0}", (i + 2));
            mLableDesc[i] = ObjectCommon.GetChildRichLabel(gameObject, mStrBuilder.ToString());

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("lv1/rl{0}_1", (i + 2));
            mLableFreeInfo[i] = ObjectCommon.GetChildRichLabel(gameObject, mStrBuilder.ToString());
            // Free-info text starts empty; FlushFreeInfo fills it only for indices 1 to 3, so
            // index 0 keeps this empty text.
            if (mLableFreeInfo[i] != null)
            {
                mLableFreeInfo[i].text = string.Empty;
            }

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("lv1/rl{0}_2", (i + 2));
            mLablePrice[i] = ObjectCommon.GetChildRichLabel(gameObject, mStrBuilder.ToString());
        }

        // This counter label sits in the rl3 group, which is index 1, and FlushFreeInfo writes it
        // only for that index.
        mLableTimes = ObjectCommon.GetChildRichLabel(gameObject, "lv1/rl3_3");
        mLableTenPerfectPrice = ObjectCommon.GetChildRichLabel(gameObject, "lv1/rl1");
        mLableTenPerfectDesc = ObjectCommon.GetChildUILabel(gameObject, "lv1/l1");

        // Every summon button, ten-perfect included, first goes through TryFreeCallPet; paid calls
        // arrive later through GEExpensiveTip.
        ExUIButton button = ObjectCommon.GetChildExUIButton(gameObject, "lv1/b1");
        if (button != null)
        {
            button.OnButtonClick = OnTenPerfectClicked;
        }

        button = ObjectCommon.GetChildExUIButton(gameObject, "b_suipian");
        if (button != null)
        {
            button.OnButtonClick = OnSuiPian;
        }

        button = ObjectCommon.GetChildExUIButton(gameObject, "lv1/b2");
        if (button != null)
        {
            button.OnButtonClick = OnNormalClicked;
        }

        button = ObjectCommon.GetChildExUIButton(gameObject, "lv1/b3");
        if (button != null)
        {
            button.OnButtonClick = OnRemarkableClicked;
        }

        button = ObjectCommon.GetChildExUIButton(gameObject, "lv1/b4");
        if (button != null)
        {
            button.OnButtonClick = OnPerfectClicked;
        }

        button = ObjectCommon.GetChildExUIButton(gameObject, "lv1/b5");
        if (button != null)
        {
            button.OnButtonClick = OnBestClicked;
        }
    }

    private void OnCallPetSuccess(ClientEvent eve)
    {
        GameUIManager.instance.ShowWindow("PPS_PetShow", true);
    }

    /// <summary>
    /// Drops references to the builder, labels and preview slots when the component is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        mStrBuilder = null;
        for (int i = 0; i < 4; ++i)
        {
            mLablePrice[i] = null;
            mLableFreeInfo[i] = null;
            mLableDesc[i] = null;
        }
        for (int i = 0; i < MAX_SHOW_COUNT; ++i)
        {
            mPetItem[i] = null;
        }
        mLableTenPerfectPrice = null;
        mLableTenPerfectDesc = null;
    }

    /// <summary>
    /// Refreshes before subscribing so the labels match the current sheet each time the panel
    /// reappears; OnDisable removes the same two handlers, keeping subscriptions paired with
    /// visibility.
    /// </summary>
    private void OnEnable()
    {
        FlushPanel();

        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GEExpensiveTip, OnExpensiveTip);
        ClientEventManager.GetInstance().AddProcessFunction(GameEventID.GECallPetSuccess, OnCallPetSuccess);
    }

    private void OnDisable()
    {
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GEExpensiveTip, OnExpensiveTip);
        ClientEventManager.GetInstance().RemoveProcessFunction(GameEventID.GECallPetSuccess, OnCallPetSuccess);
    }

    /// <summary>
    /// Redraws every frame because the remaining cooldown keeps changing while the panel is open.
    /// </summary>
    private void Update()
    {

        FlushFreeInfo();
    }

    /// <summary>
    /// Returns without touching any label when CallPetManager has no sheet. Otherwise it writes
    /// price and description for types 0 to 3, then the ten-perfect pair, then the preview icons
    /// and free info.
    /// </summary>
    private void FlushPanel()
    {
        var sheet = CallPetManager.GetInstance().GetSheet();
        if (sheet == null)
        {
            return;
        }

        for (int i = 0; i < 4; ++i)
        {

            if (mLablePrice[i] != null)
            {
                mLablePrice[i].text = GetCallPetPrice((TCallType)i);

            }

            if (mLableDesc[i] != null)
            {
                mLableDesc[i].text = sheet.GetDescription((TCallType)i);
            }

        }

        if (mLableTenPerfectDesc != null)
        {
            mLableTenPerfectDesc.text = sheet.GetDescription(TCallType.CallTenPerfect);
        }

        if (mLableTenPerfectPrice != null)
        {
            mLableTenPerfectPrice.text = GetCallPetPrice(TCallType.CallTenPerfect);
        }

        FlushShowPet();
        FlushFreeInfo();
    }

    /// <summary>
    /// Fills slots in order from the ten-perfect show table, skipping ids with no item sheet so
    /// found items stay packed. Example: ids [a, x, b] with x unknown puts a in slot 0 and b in
    /// slot 1; at slot 2 the ids are used up, itemSheet stays null and the loop breaks.
    /// </summary>
    void FlushShowPet()
    {
        string[] ids = CallPetManager.GetInstance().GetShowTable(TCallType.CallTenPerfect);

        if (ids == null)
            return;
        int nIndex = 0;

        // Stops at whichever is smaller, the eight slots or the id count.
        for (int i = 0; i < MAX_SHOW_COUNT && i < ids.Length; ++i)
        {
            // A slot whose icon was not found is skipped without consuming an id.
            if (mPetItem[i].mPetIcon == null)
                continue;

            ItemSheet itemSheet = null;
            while (nIndex < ids.Length)
            {
                itemSheet = SheetManager.GetInstance().GetItemSheet(ids[nIndex++]);
                if (itemSheet != null)
                    break;
            }

            if (itemSheet == null)
                break;

            mPetItem[i].SetAtlas(itemSheet);
        }
    }

    /// <summary>
    /// Reads the three format strings once per call and applies them to call types 1 to 3.
    /// </summary>
    void FlushFreeInfo()
    {
        string strCDDesc = StringManagerParser.instance().GetStaticStringVal("CallPetCountDown");
        string times = StringManagerParser.instance().GetStaticStringVal("CallPetFreeTimes");
        string sFreeThisTime = StringManagerParser.instance().GetStaticStringVal("FreeThisTime");

        for (int i = 1; i < 4; i++)
        {
            if (mLableFreeInfo[i] == null)
                continue;
            // A cooldown of 0 means a free call is available now; any other value is shown as a
            // countdown followed by the countdown text.
            int time = CallPetManager.GetInstance().GetFreeCallCDTime((TCallType)i);
            if (i == 1 && mLableTimes != null)
            {
                int itimes = CallPetManager.GetInstance().GetFreeCallTimes((TCallType)i);
                int nMaxTimes = CallPetManager.GetInstance().GetFreeCallMaxTime((TCallType)i);
                // Shows remaining and maximum free calls; for example, max 5 with 2 used formats 3
                // and 5. When nothing remains (0 or below), the same text is wrapped in the
                // TextRed style.
                if (nMaxTimes - itimes > 0)
                {
                    mLableTimes.text = string.Format(times, nMaxTimes - itimes, nMaxTimes);
                }
                else
                {
                    string tip = string.Format(times, nMaxTimes - itimes, nMaxTimes);
                    mLableTimes.text = "<S=TextRed>" + tip + "</S>";
                }
            }
            if (time == 0)
            {
                mLableFreeInfo[i].text = sFreeThisTime;
            }
            else
            {
                string strCountDown = CountDownManager.GetInstance().GetSecondMinuteHourStr(time);
                mLableFreeInfo[i].text = string.Format("<S=TextGreen>{0}</S>{1}", strCountDown, strCDDesc);
            }
        }
    }


    void OnSuiPian()
    {
        GameUIManager.instance.ShowWindow("PPB_PetBag",true);
    }


    void OnTenPerfectClicked()
    {
        CallPetManager.GetInstance().TryFreeCallPet(TCallType.CallTenPerfect);
    }

    void OnNormalClicked()
    {
        CallPetManager.GetInstance().TryFreeCallPet(TCallType.CallNormal);
    }

    void OnRemarkableClicked()
    {
        CallPetManager.GetInstance().TryFreeCallPet(TCallType.CallRemarkable);
    }

    void OnPerfectClicked()
    {
        CallPetManager.GetInstance().TryFreeCallPet(TCallType.CallPerfect);
    }

    void OnBestClicked()
    {
        CallPetManager.GetInstance().TryFreeCallPet(TCallType.CallBest);
    }

    /// <summary>
    /// Reads the call type from parameter 0 of the event, starting from the CallTypeCount sentinel.
    /// Ten-perfect gets a confirm dialog; other types go through VItemManager.WantConsume with a
    /// consume function picked by money type. Both paths call back into OnExpensiveCall, which uses
    /// the stored mExpensiveType.
    /// </summary>
    void OnExpensiveTip(ClientEvent evt)
    {
        int type = (int)TCallType.CallTypeCount;
        evt.GetParameter(ref type, 0);
        mExpensiveType = (TCallType)type;
        if (mExpensiveType == TCallType.CallTenPerfect)
        {
            string callTip = StringManagerParser.instance().GetStaticStringVal("ConsumeCallTip");
            string tip = string.Format(callTip, GetCallPetPrice(mExpensiveType));
            // The formatted tip already holds the price and is shown as is.
            AffrimManager.GetInstance().ShowAffrimWindow(tip,OnExpensiveCall);
        }
        else
        {
            var sheet = CallPetManager.GetInstance().GetSheet();
            if (sheet == null)
            {
                return;
            }

            // Stays None when the money type matches neither of the two setting items.
            TConsumeFunction consumeFunc = TConsumeFunction.None;
            string moneyType = sheet.GetConsumeCallMoneyType(mExpensiveType);
            if (Setting.CURBoundYuanBaoItem == moneyType)
            {
                consumeFunc = TConsumeFunction.CallPet1;
            }
            else if (Setting.CURUBoundYuanBaoItem == moneyType)
            {
                consumeFunc = TConsumeFunction.CallPet2;
            }
            int price = sheet.GetConsumeCallPrice(mExpensiveType);
            VItemManager.GetInstance().WantConsume(consumeFunc, price, OnExpensiveCall);
        }
    }

    /// <summary>
    /// Does nothing while no paid call is pending.
    /// </summary>
    void OnExpensiveCall()
    {
        if (mExpensiveType == TCallType.CallTypeCount)
        {
            return;
        }
        CallPetManager.GetInstance().TryExpensiveCallPet(mExpensiveType);
    }

    /// <summary>
    /// Builds a price string from the amount followed by an inline icon tag for the money item. For
    /// example, price 300 gives "300&lt;I=100,25,25,0&gt;#" plus the item's atlas, ":" and small
    /// icon name. Returns an empty string when the sheet or the money item's sheet is missing.
    /// </summary>
    string GetCallPetPrice(TCallType type)
    {
        var sheet = CallPetManager.GetInstance().GetSheet();
        if (sheet == null)
        {
            return string.Empty;
        }

        string moneyType = sheet.GetConsumeCallMoneyType(type);
        ItemSheet itemSheet = SheetManager.GetInstance().GetItemSheet(moneyType);
        if (itemSheet == null)
        {
            return string.Empty;
        }

        int price = sheet.GetConsumeCallPrice(type);
        mStrBuilder.Length = 0;
        mStrBuilder.AppendFormat("{0}<I=100,25,25,0>#{1}:{2}</I>", price, itemSheet.m_Atlas, itemSheet.m_SmallIcon);
        return mStrBuilder.ToString();
    }
}

/// <summary>
/// One preview slot: Init binds the icon at "ss2" and the button at "b1", SetAtlas remembers the
/// item and shows its small icon, and clicking shows the item's description tooltip.
/// </summary>
public class PetItem
{
    public SimpleIcon mPetIcon;
    private ItemSheet mPetItemSheet;
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);

    public PetItem()
    {
    }

    public void Init(GameObject obj)
    {
        ExUIButton btn = ObjectCommon.GetChildExUIButton(obj, "b1");
        mPetIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss2");

        if (btn != null)
        {
            btn.OnButtonClick = OnButtonClicked;
        }
    }

    public void SetAtlas(ItemSheet PetItemSheet)
    {
        // A null sheet leaves the previous icon and tooltip item in place.
        if (PetItemSheet == null)
        {
            return;
        }

        mPetItemSheet = PetItemSheet;
        mPetIcon.SetIcon(PetItemSheet.m_Atlas, PetItemSheet.m_SmallIcon);
    }

    public void OnButtonClicked()
    {
        // Clicks before any successful SetAtlas do nothing.
        if (mPetItemSheet == null)
        {
            return;
        }
        GameUITooltip.ShowELabelTooltip(mPetItemSheet.itemDescription);
    }
}
