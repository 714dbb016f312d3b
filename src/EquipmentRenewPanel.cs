/*
 * Runs the equipment renewal window, where the player picks a time-limited equipment item and a
 * number of days, sees the honor and money cost and the new expiry date, and confirms. The
 * selected inventory location and the day count live in the EquipmentRenewManager singleton, and
 * every display method re-reads them from there. Clicking the item icon opens the manager's item
 * selector. The selector's choice comes back as a GEClickHonorEquipment event, which
 * OnClickHonorEquipment stores before it redraws the window. Awake binds controls and subscribes
 * to events, OnRemove undoes both, and OnClose and OnRemove reset the manager to one day with
 * nothing selected.
 */
using UnityEngine;
using FenteDex;

class EquipmentRenewPanel: GameUIPanelBase
{
    ExUIRichLabel mConsumeHonor = null;
    ExUIRichLabel mConsumeMoney = null;
    ExUIButton mConfirmButton = null;
    ExUIButton mQuitButton = null;

    ExUIButton mAddButton = null;
    ExUIButton mMinusButton = null;
    UIInput mDaysInput = null;
    UIGameItemEx2 mRenewItem = null;
    ExUIRichLabel mExpireTime = null;

    /// <summary>
    /// Each child lookup is null-checked, so a missing path leaves that control unbound instead of
    /// throwing. The labels start empty so no stale text shows before OnShow fills them.
    /// </summary>
    private void Awake()
    {
        GameObject panelRoot = ObjectCommon.GetChild(this.gameObject, "Anchor/Window");

        this.mQuitButton = ObjectCommon.GetChildExUIButton(panelRoot, "lv1/b_quit");
        if (null != this.mQuitButton)
        {
            this.mQuitButton.OnButtonClick = this.OnQuitClicked;
        }
        
        this.mConsumeHonor = ObjectCommon.GetChildRichLabel(panelRoot, "lv2/rl1");
        if (null != this.mConsumeHonor)
        {
            this.mConsumeHonor.text = string.Empty;
        }

        this.mConsumeMoney = ObjectCommon.GetChildRichLabel(panelRoot, "lv2/rl2");
        if(null != this.mConsumeMoney)
        {
            this.mConsumeMoney.text = string.Empty;
        }

        this.mConfirmButton = ObjectCommon.GetChildExUIButton(panelRoot, "lv2/b1");
        if(null != this.mConfirmButton)
        {
            this.mConfirmButton.OnButtonClick = this.OnConfirmRenewClicked;
        }

        this.mAddButton = ObjectCommon.GetChildExUIButton(panelRoot, "lv2/b+");
        if(null != this.mAddButton)
        {
            this.mAddButton.OnButtonClick = this.OnAddDaysClicked;
        }

        this.mMinusButton = ObjectCommon.GetChildExUIButton(panelRoot, "lv2/b-");
        if(null != this.mMinusButton)
        {
            this.mMinusButton.OnButtonClick = this.OnMinusDaysClicked;
        }

        this.mDaysInput = ObjectCommon.GetChildComponent<UIInput>(panelRoot, "lv2/Input/ss1");
        if(null != this.mDaysInput)
        {
            // Typed text is parsed and capped in OnDaysInputChanged, while the +/- buttons go
            // through the manager's own bounds checks.
            EventDelegate.Add(this.mDaysInput.onChange, new EventDelegate.Callback(this.OnDaysInputChanged));
        }

        GameObject itemAnchor = ObjectCommon.GetChild(panelRoot, "lv2/it0");
        if (null != itemAnchor)
        {
            // A fresh UIGameItemEx2 is added on this anchor, and clicking it opens the equipment
            // selector.
            this.mRenewItem = itemAnchor.AddComponent<UIGameItemEx2>();
            if(null != this.mRenewItem)
            {
                this.mRenewItem.SetOnClicked(this.OnButtonIconClicked);
            }
        }

        this.mExpireTime = ObjectCommon.GetChildRichLabel(panelRoot, "lv2/rl3");
        if (null != this.mExpireTime)
        {
            this.mExpireTime.text = string.Empty;
        }

        // The first event delivers the chosen item's location. The second recomputes the expiry
        // label whenever the slot update event fires.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(global::Common.GameEventID.GEClickHonorEquipment, this.OnClickHonorEquipment);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(global::Common.GameEventID.enGEItemSlotUpdate, this.OnItemRefurbish);
    }

    /// <summary>
    /// Mirrors Awake: it unbinds the callbacks and unsubscribes with the same method groups,
    /// because removal matches a delegate by target and method. It then resets the shared manager
    /// state so a later window starts from one day with no item.
    /// </summary>
    public override void OnRemove()
    {
        if (null != this.mConfirmButton)
        {
            this.mConfirmButton.OnButtonClick = null;
        }

        if (null != this.mQuitButton)
        {
            this.mQuitButton.OnButtonClick = null;
        }

        if(null != this.mAddButton)
        {
            this.mAddButton.OnButtonClick = null;
        }

        if(null != this.mMinusButton)
        {
            this.mMinusButton.OnButtonClick = null;
        }

        if (null != this.mDaysInput)
        {
            // Nulling onChange drops the whole delegate list, not just the one added in Awake.
            this.mDaysInput.onChange = null;
        }

        this.mConsumeHonor = null;
        this.mConsumeMoney = null;
        this.mConfirmButton = null;
        this.mQuitButton = null;
        this.mAddButton = null;
        this.mMinusButton = null;
        this.mDaysInput = null;
        this.mExpireTime = null;
        this.mExpireTime = null;
        if (null != this.mRenewItem)
        {
            mRenewItem.Clear();
        }
        this.mRenewItem = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(global::Common.GameEventID.GEClickHonorEquipment, this.OnClickHonorEquipment);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(global::Common.GameEventID.enGEItemSlotUpdate, this.OnItemRefurbish);

        Singleton<EquipmentRenewManager>.GetInstance().SetRenewDays(1);
        Singleton<EquipmentRenewManager>.GetInstance().CurInvLocation = null;
        
    }

    /// <summary>
    /// Clears the visible item, cost and expiry and resets the manager, but keeps the handlers and
    /// event subscriptions so the window can be shown again.
    /// </summary>
    public override void OnClose()
    {
        if (null != this.mRenewItem)
        {
            this.mRenewItem.Clear();
        }

        if (null != this.mConsumeHonor)
        {
            this.mConsumeHonor.text = string.Empty;
        }

        if (null != this.mConsumeMoney)
        {
            this.mConsumeMoney.text = string.Empty;
        }

        if (null != this.mExpireTime)
        {
            this.mExpireTime.text = string.Empty;
        }

        Singleton<EquipmentRenewManager>.GetInstance().SetRenewDays(1);
        Singleton<EquipmentRenewManager>.GetInstance().CurInvLocation = null;
    }

    private void OnQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PER_EquipmentRenew", false, null);
    }

    private void OnButtonIconClicked(UIGameItemEx2 currentItem)
    {
        Singleton<EquipmentRenewManager>.Instance.EquipSelect();
    }

    /// <summary>
    /// Order matters only for display: the day count comes first, then the icon, cost and expiry,
    /// each of which returns early or shows empty text when no item is selected.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        this.SetDaysText();
        this.OnShowRenewItem();
        this.OnShowEquipmentRenewConsume();
        this.Refurbish();
    }

    /// <summary>
    /// Needs a selected item. MinusDays returns false at the one-day floor after showing its own
    /// tip, so the cost and expiry are redrawn only when the count changed. The text is rewritten
    /// either way, e.g. at 1 day it stays "1".
    /// </summary>
    private void OnMinusDaysClicked()
    {
        if(!ItemIndexCheck())
        {
            return;
        }
        bool isReflash = Singleton<EquipmentRenewManager>.GetInstance().MinusDays();
        if(isReflash)
        {
            this.OnShowEquipmentRenewConsume();
            this.Refurbish();
        }
        this.SetDaysText();
    }

    /// <summary>
    /// Same flow as the minus button against the 30-day ceiling. At 30, AddDays refuses and the
    /// field keeps showing 30.
    /// </summary>
    private void OnAddDaysClicked()
    {
        if (!ItemIndexCheck())
        {
            return;
        }
        bool isReflash = Singleton<EquipmentRenewManager>.GetInstance().AddDays();
        if(isReflash)
        {
            this.OnShowEquipmentRenewConsume();
            this.Refurbish();
        }
        this.SetDaysText();
    }

    /// <summary>
    /// Shows the current expiry plus the chosen days as a yyyy-MM-dd date, or empty text when no
    /// item is selected or the item has no expiry.
    /// </summary>
    private void Refurbish()
    {
        if(null != this.mExpireTime)
        {
            this.mExpireTime.text = Singleton<EquipmentRenewManager>.GetInstance().GetEquipmentTime();
        }
    }

    private void SetDaysText()
    {
        if(null != this.mDaysInput)
        {
            this.mDaysInput.text = Singleton<EquipmentRenewManager>.GetInstance().GetRenewDays().ToString();
        }
    }

    /// <summary>
    /// Reads the value from UIInput.current, the input raising the change. Text that does not parse
    /// as an int (empty included) clears the field and shows the input_1to30_Number message, and
    /// the manager's day count is left unchanged.
    /// </summary>
    private void OnDaysInputChanged()
    {
        if(null == this.mDaysInput)
        {
            return;
        }
        int value = 0;
        bool isParse = int.TryParse(UIInput.current.value, out value);
        if(!isParse)
        {
            this.mDaysInput.text = string.Empty;
            string inputDaysError = T3StringManager.StringManagerParser.instance().GetStaticStringVal("input_1to30_Number");
            RSingleton<global::Common.MessageCodeMgr>.GetInstance().ShowClauseText(inputDaysError);
            return;
        }
        // A value above the manager's ceiling is replaced by the ceiling after the message. For
        // example, typing 45 stores 30 and writes "30" back into the field.
        if (value > Singleton<EquipmentRenewManager>.GetInstance().GetRenewHighestDays())
        {
            string inputDaysError = T3StringManager.StringManagerParser.instance().GetStaticStringVal("input_1to30_Number");
            RSingleton<global::Common.MessageCodeMgr>.GetInstance().ShowClauseText(inputDaysError);
            value = Singleton<EquipmentRenewManager>.GetInstance().GetRenewHighestDays();
        }
        Singleton<EquipmentRenewManager>.GetInstance().SetRenewDays(value);
        this.mDaysInput.text = value.ToString();
        this.OnShowEquipmentRenewConsume();
        this.Refurbish();
    }

    /// <summary>
    /// The panel checks only that an item is selected. The manager checks the day range before it
    /// sends the request.
    /// </summary>
    private void OnConfirmRenewClicked()
    {
        if (!ItemIndexCheck())
        {
            return;
        }
        Singleton<EquipmentRenewManager>.GetInstance().EquipmentRenew(); ;
    }

    /// <summary>
    /// Returns true whenever a location is set. Otherwise it shows the localized
    /// Put_In_HonorEquipment string and returns false, which stops the calling handler.
    /// </summary>
    private bool ItemIndexCheck()
    {
        global::INVENTORY.TInvLocation slot = Singleton<EquipmentRenewManager>.GetInstance().CurInvLocation;
        if (slot != null)
        {
            return true;
        }
        string showInfo = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Put_In_HonorEquipment");
        RSingleton<global::Common.MessageCodeMgr>.GetInstance().ShowClauseText(showInfo);
        return false;
    }

    //处理点击装备续费框
    private void OnClickHonorEquipment(ClientEvent eve)
    {
        // Parameter 0 is the inventory type and parameter 1 is the slot, matching the order in
        // which the manager's SetRenewEquip adds them. enBag is the starting value passed by ref.
        int itemSelect = 0;
        INVENTORY.TInventory invType =INVENTORY.TInventory.enBag;
        eve.GetParameter(ref invType, 0);
        eve.GetParameterInt32(ref itemSelect, 1);
        global::INVENTORY.TInvLocation slot = new global::INVENTORY.TInvLocation();
        slot.Slot = itemSelect;
        slot.InvType = (global::INVENTORY.TInventory)invType;
        Debug.LogError(string.Format("slot:{0},invType:{1}", itemSelect, invType));
        // Storing a new location object is what switches the selection. The three redraws below
        // then read the new item through the manager.
        Singleton<EquipmentRenewManager>.GetInstance().CurInvLocation = slot;
        this.OnShowRenewItem();
        this.OnShowEquipmentRenewConsume();
        this.Refurbish();
    }

    private void OnItemRefurbish(ClientEvent eve)
    {
        this.Refurbish();
    }

    private void OnShowRenewItem()
    {
        // When no sheet resolves, the icon is left as it was rather than cleared.
        T3Sheets.ItemSheet itemSheet = Singleton<EquipmentRenewManager>.GetInstance().GetEquipmentRenewSheet();
        if(null == itemSheet)
        {
            return;
        }
        if(null != this.mRenewItem)
        {
            this.mRenewItem.SetSheet(itemSheet);
        }
    }

    /// <summary>
    /// Each cost is the per-day value from the RenewInfo keyed by the item's sheet ID, multiplied
    /// by the chosen days. If no sheet or RenewInfo exists, both labels keep their previous text.
    /// </summary>
    private void OnShowEquipmentRenewConsume()
    {
        T3Sheets.ItemSheet itemSheet = Singleton<EquipmentRenewManager>.GetInstance().GetEquipmentRenewSheet();
        if(null == itemSheet)
        {
            return;
        }

        RenewInfo renewInfo = ConfigInfo.GetRenewInfo(itemSheet.sheetID.ID);
        if(null == renewInfo)
        {
            return;
        }

        if(null != this.mConsumeHonor)
        {
            UserEntity mainPlayer = Singleton<EntityManager>.GetInstance().GetUserEntity();
            // Example: 20 honor per day over 3 days costs 60, so the label turns red when the
            // player's mPvPHonor is below 60. With no user entity the owned honor counts as 0, so
            // any positive cost shows red.
            uint warriorExploit = renewInfo.GetHonor() * (uint)Singleton<EquipmentRenewManager>.GetInstance().GetRenewDays();
            uint mainWarriorExploit = 0;
            if(null != mainPlayer)
            {
                mainWarriorExploit = mainPlayer.mPvPHonor;
            }
            if(mainWarriorExploit < warriorExploit)
            {
                this.mConsumeHonor.color = Color.red;
            }
            else
            {
                this.mConsumeHonor.color = Color.white;
            }
            // The amount is followed by a fixed rich-label suffix.
            this.mConsumeHonor.text = string.Format("{0}{1}", warriorExploit.ToString(), "<I=1,30,30>#item_1:rongyu</I>");
        }

        if(null != this.mConsumeMoney)
        {
            // The money cost works the same way against the player's unbound money, turning red
            // when the player holds less than per-day money times days.
            int money = renewInfo.GetMoney() * Singleton<EquipmentRenewManager>.GetInstance().GetRenewDays();
            int mainMoney = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY);
            if(mainMoney < money)
            {
                this.mConsumeMoney.color = Color.red;
            }
            else
            {
                this.mConsumeMoney.color = Color.white;
            }
            this.mConsumeMoney.text = string.Format("{0}{1}", money.ToString(), "<I=1,30,30>#item_1:tongqian</I>");
        }
    }
}
