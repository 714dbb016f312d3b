/*
 * Shows the VIP month card window and a reusable reward icon cell. VipCardPanel.Awake finds two
 * layers, lv0 for buying and lv1 for an active card, hides both and wires their buttons. OnShow
 * then shows one layer, chosen by whether VipManager reports an active card, and fills it with
 * reward, expiry and button state. A GEVipCardChange event refreshes the expiry text and button
 * state, and OnRemove drops references and unsubscribes. VipCardRewardItem binds child widgets of
 * a given object, fills them from a VipRewardInfo by looking up its item sheet, and opens that
 * item's tooltip on click.
 */
using UnityEngine;
using System.Collections.Generic;
using FenteDex;
using Common;

/// <summary>
/// Reward cell. Init must run before Fill, since Fill needs the icon widgets that Init creates.
/// </summary>
internal class VipCardRewardItem
{
	private UIIconBase mRenewItemIcon;

	private UIEventListener mListener;
	
	private UILabel mNumber;
	
	/// <summary>
	/// Remembered by Fill so a click can open the tooltip. It stays null until a sheet lookup
	/// succeeds.
	/// </summary>
	private T3Sheets.ItemSheet mSheet;
	
	public VipCardRewardItem ()
	{
	}

	public void Init(GameObject obj)
	{
        if (null == obj)
        {
            return;
        }

        // The quality frame child receives the click listener, so tapping the frame opens the
        // tooltip.
        mListener = ObjectCommon.AddChildComponent<UIEventListener>(obj, "i_ic_b1");
        if (mListener != null)
        {
            mListener.onClick = OnIconButtonClicked;
        }
        // A PetItemIcon is added to the object itself and given the icon and quality sprites found
        // by child name.
        mRenewItemIcon = obj.AddComponent<PetItemIcon>();
        mRenewItemIcon.spirteIcon = ObjectCommon.AddChildComponent<UISlicedSprite>(obj, "i_icon");
        mRenewItemIcon.qualityIcon = ObjectCommon.AddChildComponent<UISlicedSprite>(obj, "i_ic_b1");

        mNumber = ObjectCommon.GetChildUILabel(obj, "l1");
	}
	
	public void Fill(VipRewardInfo rewardInfo)
	{
        if (rewardInfo == null)
        {
            return;
        }
        // The item sheet is looked up by the reward's name. If none is found nothing changes,
        // including mSheet.
        T3Sheets.ItemSheet itemSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(rewardInfo.name);
        if (itemSheet == null)
        {
            return;
        }
        // mSheet is set before the widget check, so the tooltip still works when the icon widgets
        // are missing.
        mSheet = itemSheet;
        if (mRenewItemIcon == null || mRenewItemIcon.spirteIcon == null || mRenewItemIcon.qualityIcon == null)
        {
            return;
        }

        mRenewItemIcon.FlushItemIcon(itemSheet.m_Atlas, itemSheet.m_Icon, false);
        // The quality frame depends on the item's ItemClass and is drawn from the icon_ui atlas.
        string qualityIcon = mRenewItemIcon.GetQualityIconName(itemSheet.ItemClass);
        mRenewItemIcon.FlushQualityIcon("icon_ui", qualityIcon, false);
        if (mNumber != null)
        {
            mNumber.text = rewardInfo.number;
        }
	}
	
    private void OnIconButtonClicked(GameObject obj)
    {
        if (mSheet != null)
        {
            FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(mSheet.GetTooltip(UIItemBase.ItemToolTipCSS.GetInstance().GetBagTPCSS(),true), null, null,
                UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    /// <summary>
    /// Full teardown: unhooks the click, frees icon resources and drops every reference, so Init
    /// must run again before reuse. ClearIcon below only blanks the display and keeps the widgets.
    /// </summary>
    public void Clear()
    {
        if (mListener != null)
        {
            mListener.onClick = null;
            mListener = null;
        }
        if (mRenewItemIcon != null)
        {
            mRenewItemIcon.ClearItem();
            mRenewItemIcon.ClearResource();
            mRenewItemIcon = null;
        }
        mNumber = null;
        mSheet = null;
	}
	
    public void ClearIcon()
    {
        if (mRenewItemIcon != null)
        {
            mRenewItemIcon.ClearItem();
            mRenewItemIcon.ClearResource();
        }
        if (mNumber != null)
        {
            mNumber.text = string.Empty;
        }
    }
}

/// <summary>
/// Month card panel with two layers. Both start hidden, and OnShow chooses which one to show.
/// </summary>
public class VipCardPanel :TempPanelBase
{
    private ExUIButton mAwardGetButton;
    private ExUIButton mBuyButton; // 购买按钮

    private ExUIButton mReplenishCost; // 续费

    private UILabel mExpiration;//vip到期时间

    private UIGameItemEx2 mVipCardItem;

    private GameObject mGetEffect;
    private GameObject mBuyCardObj; // 图层0
    private GameObject mCardObj; // 图层1

    private ExUIRichLabel mRewardNmber;
    private UILabel mRewardText;

    /// <summary>
    /// Buy-layer widgets are looked up under lv0 and card-layer widgets under lv1, so child names
    /// such as b_ok and l1 repeat across layers without clashing.
    /// </summary>
    private void Awake()
    {
        mBuyCardObj = ObjectCommon.GetChild(this.gameObject, "lv0");
        if (mBuyCardObj != null)
        {
            mBuyCardObj.SetActive(false);
        }

        mCardObj = ObjectCommon.GetChild(this.gameObject, "lv1");
        if (mCardObj != null)
        {
            mCardObj.SetActive(false);
        } 

        mBuyButton = ObjectCommon.GetChildExUIButton(mBuyCardObj, "b_ok");
        if (mBuyButton != null)
        {
            mBuyButton.OnButtonClick = OnBuyClicked;
        }

        mRewardNmber = ObjectCommon.GetChildRichLabel(mBuyCardObj, "r1");
        if (mRewardNmber != null)
        {
            mRewardNmber.text = string.Empty;
        }

        mRewardText = ObjectCommon.GetChildUILabel(mBuyCardObj, "l1");
        if (mRewardText != null)
        {
            mRewardText.text = string.Empty;
        }

        mAwardGetButton = ObjectCommon.GetChildExUIButton(mCardObj, "b_ok");
        if (mAwardGetButton != null)
        {
            mAwardGetButton.OnButtonClick = GetAwardClicked;
        }

        mGetEffect = ObjectCommon.GetChild(this.gameObject, "lv1/t1/effect");

        mExpiration = ObjectCommon.GetChildUILabel(mCardObj, "l1");

        mVipCardItem = (UIGameItemEx2)ObjectCommon.AddChildComponent<UIGameItemEx2>(mCardObj, "t1/it0");
        if (mVipCardItem != null)
        {
            mVipCardItem.SetOnClicked(OnItemClick);
        }
        mReplenishCost = ObjectCommon.GetChildExUIButton(mCardObj, "b1");
        if (null != mReplenishCost)
        {
            // Renewing uses the same handler as buying, so both open the VIP shop.
            mReplenishCost.OnButtonClick = OnBuyClicked;
        }

        // Paired with RemoveProcessFunction in OnRemove, which passes the same UpdateChange
        // handler.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction( GameEventID.GEVipCardChange, UpdateChange );
    }
	
	public override void OnShow(object showParam = null)
	{
	    // An active card shows lv1 with expiry, reward and claim button. Otherwise lv0 shows the
	    // purchase reward and an emphasized buy button.
	    if (Singleton<VipManager>.Instance.GetVipCardActived())
        {
            if (mBuyCardObj != null)
            {
                mBuyCardObj.SetActive(false);
            }
            if (mCardObj != null)
            {
                mCardObj.SetActive(true);
            }
            CardReward();
        }
		else
        {
            if (mBuyCardObj!=null)
            {
                mBuyCardObj.SetActive(true);
            }
            if (mCardObj != null)
            {
                mCardObj.SetActive(false);
            }
            BuyCardReward();
            if (mBuyButton != null)
            {
                mBuyButton.EnableEmphasize();
            }
        }
	}

    /// <summary>
    /// 购买月卡奖励
    /// </summary>
    private void BuyCardReward()
    {
        // The text label is set even when the reward label is missing. Only the reward part below
        // needs mRewardNmber.
        if (mRewardText != null)
        {
            mRewardText.gameObject.SetActive(true);
            mRewardText.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("MonthCardText");
        }
        if (mRewardNmber == null)
        {
            return;
        }
        List<VipRewardInfo> list = Singleton<VipManager>.GetInstance().GetVipCardReward();
        if (list == null || list.Count == 0)
        {
            return;
        }

            // Only the first reward is shown here: its number followed by the icon string for its
            // currency, in green. A missing item sheet leaves the label empty as set in Awake.
            if (list[0] != null)
            {
                T3Sheets.ItemSheet currencyItemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(list[0].name);

                if (currencyItemSheet == null)
                {
                    return;
                }
                mRewardNmber.color = Color.green;
                string currencyIcon = Singleton<MoneyManger>.GetInstance().GetImgStringFromCurrencyItem(currencyItemSheet.sheetID.Name);
                mRewardNmber.text = list[0].number + currencyIcon;
            }
    }

    /// <summary>
    /// 领取月卡奖励
    /// </summary>
	private void CardReward()
	{
        // Refreshes the expiry text, the reward item and the claim button for an active card.
        ShowExpiration();
        ShowVipCardReward();
        ChangeButton();
	}


    private void UpdateChange(ClientEvent eve)
    {
        // Only expiry and button state are refreshed on a card change. The visible layer and the
        // reward item stay as they were until the next OnShow.
        ShowExpiration();
        ChangeButton();
    }

	public override void OnRemove()
	{
        // Handlers are cleared before references are dropped, so the buttons no longer call into
        // this panel.
        if (mAwardGetButton != null)
        {
            mAwardGetButton.OnButtonClick = null;
            mAwardGetButton = null;
        }
        if (mBuyButton != null)
        {
            mBuyButton.OnButtonClick = null;
            mBuyButton = null;
        }
        if (mReplenishCost != null)
        {
            mReplenishCost.OnButtonClick = null;
            mReplenishCost = null;
        }
        mExpiration = null;
        mGetEffect = null;
        mVipCardItem.Clear();
        mBuyCardObj = null;
        mCardObj = null;
        mRewardNmber = null;
        mRewardText = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction( GameEventID.GEVipCardChange, UpdateChange );
	}
	
	public override void OnClose()
	{
		
	}

	private void OnItemClick(UIGameItemEx2 obj)
	{
        if (obj == null)
        {
            return;
        }

        T3Sheets.ItemSheet itemSheet = obj.GetSheet();
        if (itemSheet != null)
        {
            string itemToolTipText = itemSheet.GetTooltip(UIItemBase.ItemToolTipCSS.GetInstance().GetBagTPCSS(), true);
            Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(itemToolTipText, null, null,
                UIToolTipManagerEx.TTipPlaceType.enNB);
        }
	}
	

    /// <summary>
    /// Three outcomes. Without an active card it shows GetReward_Prompt, with a gift available it
    /// sends the claim request, and otherwise it shows GetVipCardGift_Prompt.
    /// </summary>
    private void GetAwardClicked()
    {
        bool bVipMonthCard = Singleton<VipManager>.GetInstance().GetVipCardActived();
        if (!bVipMonthCard)//按钮灰色
        {
            string get_reward = T3StringManager.StringManagerParser.instance().GetStaticStringVal("GetReward_Prompt");
            RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(get_reward);
            return;
        }
        bool bVipCardGift = Singleton<VipManager>.GetInstance().GetHasVipCardGift();
        if (bVipCardGift==true)
        {
            T3MsgHandle.MsgActivity.GetVipCardGift();
        }
        else
        {
            string get_reward = T3StringManager.StringManagerParser.instance().GetStaticStringVal("GetVipCardGift_Prompt");
            RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(get_reward);
        }
    }

    /// <summary>
    /// 购买月卡，跳转至vip商城
    /// </summary>
    private void OnBuyClicked()
    {
        // The shop tab comes from settings and is passed to the PMl_Mall window, and the shop type
        // is then set to Vip.
        List<string> mParamList = new List<string> { xyjClient.Setting.VipShopTab };
        GameUIManager.instance.ShowWindow("PMl_Mall", true, mParamList);
        Singleton<SuperTradeManager>.GetInstance().SetShopType(TShopType.Vip);
    }

    /// <summary>
    /// 显示月卡日期到期时间
    /// </summary>
    private void ShowExpiration()
    {
        // Without an active card the label shows the overdue string instead of a date.
        bool bExpiration = Singleton<VipManager>.GetInstance().GetVipCardActived();
        if (!bExpiration)
        {
            if (mExpiration != null)
            {
                string overdue= T3StringManager.StringManagerParser.instance().GetStaticStringVal("VipCard_Be_Overdue");
                mExpiration.text = overdue;
            }
            return;
        }
        if (mExpiration != null)
        {
            uint uiExpiration= Singleton<VipManager>.GetInstance().GetVipCardExpiration();
            // The stored expiration value goes through ClientTime.GetDataTime and is shown as
            // year-month-day hour:minute:second.
            System.DateTime dateTimeExpiration = ClientTime.GetDataTime(uiExpiration);
            string currentDay = string.Format("{0}", dateTimeExpiration.ToString("yyyy-MM-dd HH:mm:ss"));
            mExpiration.text = currentDay;
        }
    }

    /// <summary>
    /// 月卡每日奖励
    /// </summary>
    private void ShowVipCardReward()
    {
        List<VipRewardInfo> _vipRewardInfo = Singleton<VipManager>.GetInstance().GetVipCardReward();
        if (_vipRewardInfo == null ||mVipCardItem==null )
        {
            return;
        }
        // Shows the first reward whose item sheet exists and then stops, so later rewards are not
        // shown.
        for(int i = 0;i < _vipRewardInfo.Count;i++)
        {
            if (_vipRewardInfo[i] != null)
            {
                VipRewardInfo info = _vipRewardInfo[i];
                if (info != null)
                {
                    T3Sheets.ItemSheet itemSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(info.name);
                    if (itemSheet != null)
                    {
                        int count = 0;
                        // A number that does not parse leaves count at 0, so a reward of "30"
                        // shows 30 while "abc" shows 0.
                        bool isSuccess = int.TryParse(info.number, out count);
                        mVipCardItem.SetSheet(itemSheet, count,false);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 领取之后，按钮和特效的状态
    /// </summary>
    private void ChangeButton()
    {
        // Claim button states: an active card with a gift reads reward and is emphasized, and an
        // active card without one reads Tomorrow_Come without emphasis. With no card it reads
        // reward without emphasis.
        bool bVipMonthCard = Singleton<VipManager>.GetInstance().GetVipCardActived();
        if (mAwardGetButton != null)
        {
            if (bVipMonthCard)
            {
                bool bVipCardGift = Singleton<VipManager>.GetInstance().GetHasVipCardGift();
                if(bVipCardGift == true)
                {
                    mAwardGetButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("reward");
                    mAwardGetButton.EnableEmphasize();
                }
                else
                {
                    mAwardGetButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Tomorrow_Come");
                    mAwardGetButton.CancelEmphasize();
                }
            }
            else
            {
                mAwardGetButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("reward");
                mAwardGetButton.CancelEmphasize();
            }
        }
        if (mGetEffect != null)
        {
            bool bVipCardGift = Singleton<VipManager>.GetInstance().GetHasVipCardGift();
            // The effect shows only when the card is active and a gift is waiting, the same case
            // in which the claim button is emphasized.
            if (bVipMonthCard == true && bVipCardGift == true)
            {
                mGetEffect.gameObject.SetActive(true);//开启特效
            }
            else
            {
                mGetEffect.gameObject.SetActive(false);//关闭特效
            }
        }
    }
}
