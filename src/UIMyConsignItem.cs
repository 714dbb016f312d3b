/*
 * Fills one list row for a consignment the player has listed and keeps its status text and button
 * in step with the countdown clock. FillData stores the record, draws the fixed fields, then calls
 * Update for the parts that depend on time. Update is public so the owner can call it again as
 * time passes. The button chooses between cancel and harvest with the same on-offer test, read
 * from the clock at the moment of the click.
 */
using UnityEngine;
using FenteDex;
using T3Sheets;
using Common;
using T3StringManager;

/// <summary>
/// One of the player's consignments: icon, name, quantity, price and the time left. While it is
/// on offer the button takes it back; once sold or run out it collects the proceeds or the goods.
/// </summary>
class UIMyConsignItem : EXUIListItemTest
{
    /// <summary>
    /// Taken from the record in FillData and sent as the id with the cancel or harvest request.
    /// </summary>
    public ulong mConsginId;
    private MyConsign mConsign;
    private SimpleIcon mIcon;
    private UILabel mName;
    private UILabel mQuantity;
    private ExUIRichLabel mPrice;
    private UILabel mTime;
    private UILabel mButtonLabel;

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mIcon = ObjectCommon.AddChildSimpleIcon(obj, "it1");
        mName = ObjectCommon.GetChildUILabel(obj, "l1");
        mQuantity = ObjectCommon.GetChildUILabel(obj, "l2");
        mPrice = ObjectCommon.GetChildRichLabel(obj, "rl1");
        mTime = ObjectCommon.GetChildUILabel(obj, "l3");
        mButtonLabel = ObjectCommon.GetChildUILabel(obj, "b1/l1");
        ExUIButton button = ObjectCommon.GetChildExUIButton(obj, "b1");
        if (button != null)
        {
            button.OnButtonClick = OnButtonClicked;
        }
    }

    public void FillData(MyConsign consign)
    {
        mConsign = consign;
        mConsginId = consign._ConsignId;
        ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(consign._SheetId);
        if (sheet != null && mIcon != null)
        {
            mIcon.SetIcon(sheet.m_Atlas, sheet.m_Icon);
        }
        if (mName != null)
        {
            mName.text = sheet == null ? string.Empty : sheet.GetNameWithColor();
        }
        if (mQuantity != null)
        {
            // A quantity of 1 or less leaves the field empty, so single items show no number.
            mQuantity.text = consign._Quantity > 1 ? consign._Quantity.ToString() : string.Empty;
        }
        if (mPrice != null)
        {
            // The price is always shown as unbound yuanbao money text.
            mPrice.text = ClientRTextSupport.GetMoneyRTextEx(TConsumeType.UnBoundYuanBao, consign._Price);
        }
        Update();
    }

    /// <summary>
    /// The time left, or what became of the consignment.
    /// </summary>
    public void Update()
    {
        if (mConsign == null)
        {
            return;
        }
        uint now = Singleton<CountDownManager>.GetInstance().GetTimeNow();
        // A consignment is on offer when it is not sold and its end time has not been reached.
        // When now equals _EndTime it already counts as expired. For example, end 1000 and now 940
        // shows a 60-second countdown, and the subtraction cannot wrap because onOffer ensures now
        // < _EndTime.
        bool onOffer = !mConsign._Sold && now < mConsign._EndTime;
        if (mTime != null)
        {
            mTime.text = mConsign._Sold ? StringManagerParser.instance().GetStaticStringVal("Consign_Sold")
                : onOffer ? ClientRTextSupport.GetCountDownRTextEx(mConsign._EndTime - now)
                : StringManagerParser.instance().GetStaticStringVal("Consign_Expired");
        }
        if (mButtonLabel != null)
        {
            mButtonLabel.text = StringManagerParser.instance().GetStaticStringVal(onOffer ? "Consign_Cancel" : "Consign_Harvest");
        }
    }

    private void OnButtonClicked()
    {
        if (mConsign == null)
        {
            return;
        }
        // The state is checked again here instead of trusting the button label, so a consignment
        // that expired since the last Update is harvested, not cancelled.
        if (!mConsign._Sold && Singleton<CountDownManager>.GetInstance().GetTimeNow() < mConsign._EndTime)
        {
            T3MsgHandle.MsgTrade.SendCancelMyConsign(mConsginId);
        }
        else
        {
            T3MsgHandle.MsgTrade.SendHarvestMyConsign(mConsginId);
        }
    }
}
