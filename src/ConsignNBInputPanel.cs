/*
 * Lets the player pick a quantity between 1 and a caller-supplied maximum and shows the total coin
 * cost. On confirm it either raises a game event carrying the quantity and inventory location, or,
 * for a flower given to a friend, hands off to the flower-sending window. The caller stores an
 * ItemNBInputParam under the "PIN_InputNum" show-args key before opening the window, and OnShow
 * consumes it. The plus, minus and max buttons and the typed input all update mCurQuantity, write
 * it back to the field and call RefreshCost, so the field and the cost label stay in step.
 */
using System;
using UnityEngine;
using Common;
using FenteDex;

class ConsignNBInputPanel : GameUIPanelBase
{
    private const int mMinQuantiy = 1;
    private const int mLimitQuantity = 99;
    
    private UIInput mInput;
    /// <summary>
    /// Per-unit price copied from the show parameter; zero or less hides the cost text.
    /// </summary>
    private int mCostMoney = 0;
    
    private int mMaxQuantity = 1;
    private ExUIButton mButtonOK;
    private ExUIButton mButtonQuit;
    private ExUIButton mButtonMax;
    private ExUIButton mButtonAdd;
    private ExUIButton mButtonReduse;    

    private int mCurQuantity = 1;
    /// <summary>
    /// Parameter of the current showing; cleared on close and remove, and OnButtonOKClicked does
    /// nothing while it is null.
    /// </summary>
    private ItemNBInputParam mShowParam;
    private ExUIRichLabel mLabelCost;

    /// <summary>
    /// Arguments for one showing: inventory slot, upper quantity bound, event to raise on confirm
    /// and per-unit coin cost.
    /// </summary>
    public class ItemNBInputParam
    {
        public INVENTORY.TInvLocation mInvLoc;
        public int mMaxCount;
        public Common.GameEventID mEventId;
        public int mCostMoney = 0;
    }
    /// <summary>
    /// Looks up the controls under Anchor/Window and wires their handlers; if the input field is
    /// missing it returns before the cost label and the change callback are set up.
    /// </summary>
    void Awake()
    {

        GameObject anchor = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        if (anchor == null)
        {
            return;
        }

        mButtonOK = ObjectCommon.GetChildExUIButton(anchor, "lv1/b1");
        if (mButtonOK != null)
        {
            mButtonOK.OnButtonClick = new TmUiEvent(OnButtonOKClicked);
        }

        mButtonQuit = ObjectCommon.GetChildExUIButton(anchor, "lv1/b2");
        if (mButtonQuit != null )
        {
            mButtonQuit.OnButtonClick = new TmUiEvent( OnButtonQuitClicked );
        }

        
        mButtonMax = ObjectCommon.GetChildExUIButton(anchor, "lv1/b3");
        if (mButtonMax != null )
        {
            mButtonMax.OnButtonClick = new TmUiEvent(OnButtonMaxClicked);
        }

        mButtonAdd = ObjectCommon.GetChildExUIButton(anchor, "lv2/b+");
        if (mButtonAdd != null )
        {
            mButtonAdd.OnButtonClick = new TmUiEvent(OnButtonAddClicked);
        }


        mButtonReduse = ObjectCommon.GetChildExUIButton(anchor, "lv2/b-");
        if (mButtonReduse != null)
        {
            mButtonReduse.OnButtonClick = new TmUiEvent(OnButtonReduceClicked);
        }

        mInput = ObjectCommon.GetChildComponent<UIInput>(anchor, "lv2/Input/ss1");
        if (mInput == null)
        {
            return;
        }

        mLabelCost = ObjectCommon.GetChildRichLabel(anchor, "lv1/rl2");
        if (mLabelCost != null)
        {
            mLabelCost.text = string.Empty;
        }

        EventDelegate.Add(mInput.onChange, new EventDelegate.Callback(OnInputChanged));
    }

    /// <summary>
    /// Detaches every button handler and the input's change callbacks so nothing reaches this panel
    /// after removal.
    /// </summary>
    public override void OnRemove()
    {
        mShowParam = null;

        if (mButtonOK != null)
        {
            mButtonOK.OnButtonClick = null;
        }

        if (mButtonQuit != null)
        {
            mButtonQuit.OnButtonClick = null;
        }

        if ( mButtonMax != null )
        {
            mButtonMax.OnButtonClick = null;
        }

        if ( mButtonAdd != null )
        {
            mButtonAdd.OnButtonClick = null;
        }

        if ( mButtonReduse != null )
        {
            mButtonReduse.OnButtonClick = null;
        }
        mInput.onChange.Clear();
    }

    public override void OnClose()
    {
        mShowParam = null;
    }

    public override void OnShow(object showParam = null)
    {
        // The arguments are removed right after reading so a later showing cannot pick up stale
        // ones; with none present the window closes itself.
        ItemNBInputParam param = GameUIManager.instance.GetShowArgs("PIN_InputNum") as ItemNBInputParam;
        GameUIManager.instance.RemoveShowArgs("PIN_InputNum");
        if ( param == null )
        {			
            GameUIManager.instance.ShowWindow("PIN_InputNum", false);
            return;
        }

        mShowParam = param;

        mMaxQuantity = param.mMaxCount;
        mCostMoney = param.mCostMoney;
        // Each showing restarts at the minimum, e.g. a price of 5 shows quantity 1 and a cost of
        // 5.
        mCurQuantity = mMinQuantiy;
        if ( mInput != null )
        {
            mInput.value = mCurQuantity.ToString();
        }

        RefreshCost();
    }

    void OnButtonOKClicked()
    {
        if (mShowParam == null)
        {
            return;
        }

        // False means either the item is gone or the flower flow took over; in both cases no event
        // is raised.
        var isOk = this.UseItem();
        if (!isOk)
        {
            return;
        }

        // The event carries the quantity first and the inventory location second.
        var evt = FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddEvent(mShowParam.mEventId);
        if (evt != null)
        {
            evt.SetID( mShowParam.mEventId );
            evt.AddParameter(mCurQuantity);
            evt.AddParameter(mShowParam.mInvLoc);
        }

        GameUIManager.instance.ShowWindow("PIN_InputNum", false);
    }

    /// <summary>
    /// Returns false when the slot or its sheet is missing. It also returns false for a flower
    /// while FlowerManager is in give-to-friend mode, after storing the slot and quantity there,
    /// opening PSF_SendFlowers and closing this window. It returns true otherwise.
    /// </summary>
    bool UseItem()
    {
        var slot = FenteDex.Singleton<PlayerInvManager>.Instance.GetItem(mShowParam.mInvLoc);
        if (slot == null)
        {
            return false;
        }

        var sheet = slot.GetSheet();
        if (sheet == null)
        {
            return false;
        }

        if (sheet.m_ItemType == TItemType.Flower)
        {
            var isGiveFriend = FenteDex.Singleton<FlowerManager>.GetInstance().IsGiveFriend;
            if (isGiveFriend)
            {
                FenteDex.Singleton<FlowerManager>.Instance.FlowerInvLoc = mShowParam.mInvLoc;
                FenteDex.Singleton<FlowerManager>.Instance.FlowerNumber = mCurQuantity;
                GameUIManager.instance.ShowWindow("PSF_SendFlowers", true);
                GameUIManager.instance.ShowWindow("PIN_InputNum", false);
                return false;
            }
            else
            {
                return true;
            }
        }

        return true;
    }

    void OnButtonQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PIN_InputNum", false);
    }

    void OnButtonMaxClicked()
    {
        mCurQuantity = mMaxQuantity;
        if ( mInput != null )
        {
            mInput.value = mCurQuantity.ToString();
        }

        RefreshCost();
    }

    void OnButtonAddClicked()
    {
        // The increment stops at the maximum, but the cost is refreshed even when nothing changed.
        if (mCurQuantity < mMaxQuantity)
        {
            mCurQuantity++;
            if ( mInput != null )
            {
                mInput.value = mCurQuantity.ToString();
            }
        }

        RefreshCost();
    }

    void OnButtonReduceClicked()
    {
        if (mCurQuantity > mMinQuantiy)
        {
            mCurQuantity--;
            if ( mInput != null )
            {
                mInput.value = mCurQuantity.ToString();
            }
        }

        RefreshCost();
    }

    void OnInputChanged()
    {
        try
        {
            // UIInput.current is the input raising this callback; text that does not parse as an
            // int, such as an empty field, falls back to the minimum.
            mCurQuantity = Convert.ToInt32(UIInput.current.value);
        }
        catch
        {
            mCurQuantity = mMinQuantiy;
        }

        // Out-of-range values are clamped and written back to the field, e.g. typing 150 with a
        // maximum of 20 leaves 20.
        if (mCurQuantity > mMaxQuantity)
        {
            mCurQuantity = mMaxQuantity;
            if ( mInput != null )
            {
                mInput.value = mCurQuantity.ToString();
            }
        }
        else if (mCurQuantity < mMinQuantiy)
        {
            mCurQuantity = mMinQuantiy;
            if ( mInput != null )
            {
                mInput.value = mMinQuantiy.ToString();
            }
        }

        RefreshCost();
    }

    /// <summary>
    /// 刷新花费总量
    /// </summary>
    private void RefreshCost()
    {
        if (mLabelCost == null)
        {
            return;
        }

        // The format receives the total as {0} and the coin icon markup as {1}, e.g. price 10 and
        // quantity 3 give 30.
        if (mCostMoney > 0)
        {
            var costFormat = T3StringManager.StringManagerParser.instance().GetStaticStringVal("UseItemCost");
            mLabelCost.text = string.Format(costFormat, mCostMoney *mCurQuantity, "<I=1,30,30>#item_1:tongqian</I>");
        }
        else
        {
            mLabelCost.text = string.Empty;
        }
    }
}
