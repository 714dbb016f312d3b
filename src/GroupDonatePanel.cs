/*
 * Runs a donation dialog: the player picks one of two currencies with a pair of checkboxes, types
 * an amount, and confirms. Awake finds the child widgets and attaches the handlers. OnShow selects
 * the money checkbox, pushes the contribution and treasure totals into GroupManager and shows
 * them, then clears the amount and the preview labels. While the amount is typed, OnInputChanged
 * caps it at the player's balance and previews the gain. The donate button then follows one of two
 * paths, each ending in GroupManager.Donate with the amount read again from the input.
 */
using UnityEngine;
using FenteDex;

class GroupDonatePanel : GameUIPanelBase
{
    private ExUIButton mQuitButton;
    private ExUIButton mDonateButton;

    private UIInput mInputValue;

    private ExUIRichLabel mMyContribution;
    private ExUIRichLabel mContributionAddValue;

    private ExUIRichLabel mGroupTreasure;
    private ExUIRichLabel mTreasureAddValue;

    /// <summary>
    /// The two checkboxes act as one radio group: OnShow and both click handlers always leave
    /// exactly one of them checked.
    /// </summary>
    private ExUICheckbox mMoneyCheck;
    private ExUICheckbox mUbybCheck;

    public GroupDonatePanel()
    { }

    void Awake()
    {
        // Every lookup below is relative to this child. If it is missing, no handler is attached,
        // so none of the callbacks in this class fire from these widgets.
        GameObject window = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);

        if (null == window)
        {
            return;
        }
        mQuitButton = ObjectCommon.GetChildExUIButton(window, "lv0/bquit");

        if (null != mQuitButton)
        {
            mQuitButton.OnButtonClick = OnQuitButtonClicked;
        }
        mMyContribution = ObjectCommon.GetChildRichLabel(window, "lv0/rl1");
        mContributionAddValue = ObjectCommon.GetChildRichLabel(window, "lv0/rl2");

        mGroupTreasure = ObjectCommon.GetChildRichLabel(window, "lv0/rl3");
        mTreasureAddValue = ObjectCommon.GetChildRichLabel(window, "lv0/rl4");

        mInputValue = ObjectCommon.GetChildComponent<UIInput>(window, "lv0/Input/ss1");

        if (null != mInputValue)
        {
            // Every edit of the amount goes through OnInputChanged, which caps the amount and
            // updates the preview.
            EventDelegate.Add(mInputValue.onChange, OnInputChanged);
        }
        mMoneyCheck = ObjectCommon.GetChildComponent<ExUICheckbox>(window, "lv0/z1/ro1");

        if (null != mMoneyCheck)
        {
            mMoneyCheck.onClickEvent = this.OnMoneyCheckClicked;
        }

        mUbybCheck = ObjectCommon.GetChildComponent<ExUICheckbox>(window, "lv0/z2/ro1");

        if (null != mUbybCheck)
        {
            mUbybCheck.onClickEvent = this.OnUbybCheckClicked;
        }

        mDonateButton = ObjectCommon.GetChildExUIButton(window, "lv0/b3");

        if (null != mDonateButton)
        {
            mDonateButton.OnButtonClick = OnDonateButtonClicked;
        }
    }

    /// <summary>
    /// Each showing starts fresh with money selected. The contribution (only when member details
    /// are loaded) and the group treasure are written into GroupManager, then read back from it for
    /// display.
    /// </summary>
    public override void OnShow(System.Object showParam = null)
    {
        if (null != mMoneyCheck)
        {
            mMoneyCheck.isChecked = true;
        }

        if (null != mUbybCheck)
        {
            mUbybCheck.isChecked = false;
        }
        GroupInfo groupInfo = Singleton<GroupManager>.GetInstance().getMyGroupInfo();

        if (groupInfo != null)
        {
            if (groupInfo.hadMemberInfo)
            {
                Singleton<GroupManager>.GetInstance().SetMyContribution(groupInfo.capital);

                if (null != mMyContribution)
                {
                    mMyContribution.text = Singleton<GroupManager>.GetInstance().GetMyContribution().ToString();
                }
            }

            Singleton<GroupManager>.GetInstance().SetMyGroupTreasure(groupInfo.capitalSumPerson);
            if (null != mGroupTreasure)
            {
                mGroupTreasure.text = Singleton<GroupManager>.GetInstance().GetMyGroupTreasure().ToString();
            }
        }

        if (null != mInputValue)
        {
            // The preview labels are cleared together with the amount, so no preview from an
            // earlier showing remains.
            mInputValue.text = string.Empty;

            if (null != mContributionAddValue)
            {
                mContributionAddValue.text = string.Empty;
            }

            if (null != mTreasureAddValue)
            {
                mTreasureAddValue.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Both branches end in the same state: money checked, the other box cleared, and the amount
    /// emptied. Clicking the box that is already selected therefore cannot deselect it. Emptying
    /// the amount stops a value capped against one balance from carrying over to the other
    /// currency.
    /// </summary>
    void OnMoneyCheckClicked()
    {
        if (mMoneyCheck.isChecked)
        {
            mMoneyCheck.isChecked = true;
            mUbybCheck.isChecked = false;

            mInputValue.text = string.Empty;
        }
        else
        {
            mInputValue.text = string.Empty;
            mMoneyCheck.isChecked = true;
            mUbybCheck.isChecked = false;
        }
    }

    /// <summary>
    /// Mirror of OnMoneyCheckClicked: either branch leaves mUbybCheck as the only checked box, with
    /// an empty amount.
    /// </summary>
    void OnUbybCheckClicked()
    {
        if (mUbybCheck.isChecked)
        {
            mInputValue.text = string.Empty;
            mUbybCheck.isChecked = true;
            mMoneyCheck.isChecked = false;
        }
        else
        {
            mInputValue.text = string.Empty;
            mUbybCheck.isChecked = true;
            mMoneyCheck.isChecked = false;
        }
    }

    /// <summary>
    /// An empty amount counts as 0. The window is hidden at the end of every path, including the
    /// warning path. The callbacks below read the amount again from mInputValue rather than
    /// receiving it.
    /// </summary>
    void OnDonateButtonClicked()
    {
        if (null == mInputValue)
        {
            return;
        }
        int nValue = 0;

        if (null != mInputValue && mInputValue.text != string.Empty)
        {
            nValue = int.Parse(mInputValue.text);
        }

        if (null != mMoneyCheck && null != mUbybCheck)
        {
            if (!(mMoneyCheck.isChecked || mUbybCheck.isChecked))
            {
                Singleton<MsgPanelManager>.GetInstance().msgType = Common.TMsgType.MsgString;
                Singleton<MsgPanelManager>.GetInstance().msgText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("select_money_type");
                GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
            }
            else if (mMoneyCheck.isChecked)
            {
                // Money path: the consumption request carries OnDonateOK, which donates with type
                // 0.
                Singleton<VItemManager>.GetInstance().WantConsume(Common.TConsumeFunction.CreateImmortal, nValue, OnDonateOK);
            }
            else if (mUbybCheck.isChecked)
            {
                // Other-currency path: the amount, followed by a fixed markup suffix, is inserted
                // into the localized confirmation text, and confirming calls OnClickAccessOK.
                string strTipValue = nValue + "<I=1,30,30>#item_1:bule</I>";
                string txt = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("vitem_consume"), strTipValue);
                Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(txt, OnClickAccessOK);
            }
        }
        GameUIManager.instance.ShowWindow("PGD_GroupDonate", false);
    }

    /// <summary>
    /// Confirmation callback for the mUbybCheck currency. It parses the amount again and stops
    /// silently if MoneyManger reports that the unbound yuanbao balance cannot cover it; otherwise
    /// it donates with type 1.
    /// </summary>
    void OnClickAccessOK()
    {
        if (null == mInputValue)
        {
            return;
        }
        int nValue = 0;

        if (null != mInputValue && mInputValue.text != string.Empty)
        {
            nValue = int.Parse(mInputValue.text);
        }

        if (!Singleton<MoneyManger>.GetInstance().CanAfford(T3MoneyType.UNBOUND_YUANBAO, nValue))
        {
            return;
        }

        Singleton<GroupManager>.GetInstance().Donate(nValue, 1u);
    }

    /// <summary>
    /// Callback from WantConsume on the money path. It donates the re-parsed amount with type 0 and
    /// does no balance check of its own.
    /// </summary>
    void OnDonateOK()
    {
        if (null == mInputValue)
        {
            return;
        }
        int nValue = 0;

        if (null != mInputValue && mInputValue.text != string.Empty)
        {
            nValue = int.Parse(mInputValue.text);
        }

        Singleton<GroupManager>.GetInstance().Donate(nValue, 0u);
    }

    void OnQuitButtonClicked()
    {
        GameUIManager.instance.ShowWindow("PGD_GroupDonate", false);
    }

    /// <summary>
    /// Drops every widget reference. After this, OnDonateButtonClicked, OnClickAccessOK and
    /// OnDonateOK return early on the null input.
    /// </summary>
    public override void OnRemove()
    {
        mQuitButton = null;
        mDonateButton = null;
        mInputValue = null;
        mMyContribution = null;
        mContributionAddValue = null;
        mGroupTreasure = null;
        mTreasureAddValue = null;
        mMoneyCheck = null;
        mUbybCheck = null;
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Text that is not a number, or 0, clears the field. Otherwise the amount for the selected
    /// currency is capped at the player's unbound balance and both previews show the gain. For
    /// money the gain is the amount divided by 5000, truncated: with a balance of 50000, typing
    /// 12000 shows +2, and 80000 is cut to 50000 and shows +10. For the other currency the gain
    /// equals the capped amount.
    /// </summary>
    void OnInputChanged()
    {
        int iResult = 0;
        bool bIsResult = int.TryParse(UIInput.current.value, out iResult);

        if (!bIsResult || iResult == 0)
        {
            UIInput.current.value = string.Empty;
            return;
        }

        if (mMoneyCheck.isChecked)
        {
            // An amount equal to the balance takes the else branch, which writes the same number
            // back.
            if (iResult < Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY))
            {
                mInputValue.value = UIInput.current.value;
            }
            else
            {
                iResult = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY);
                mInputValue.text = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY).ToString();
            }

            if (null != mContributionAddValue)
            {
                mContributionAddValue.text = "+" + string.Format("{0}", (iResult / 5000).ToString());
            }

            if (null != mTreasureAddValue)
            {
                mTreasureAddValue.text = "+" + string.Format("{0}", (iResult / 5000).ToString());
            }
        }
        if (mUbybCheck.isChecked)
        {
            if (iResult < Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_YUANBAO))
            {
                mInputValue.text = UIInput.current.value;
            }
            else
            {
                iResult = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_YUANBAO);
                mInputValue.text = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_YUANBAO).ToString();
            }

            if (null != mContributionAddValue)
            {
                mContributionAddValue.text = "+" + string.Format("{0}", iResult.ToString());
            }

            if (null != mTreasureAddValue)
            {
                mTreasureAddValue.text = "+" + string.Format("{0}", iResult.ToString());
            }
        }
    }
}
