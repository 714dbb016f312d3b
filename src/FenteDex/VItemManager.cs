/*
 * Checks whether the player holds enough of the currency a consume function costs and, if so, runs
 * the caller's action, either at once or after a confirm window. WantConsume checks first. With
 * confirm it stores the request in the four fields and shows the window, and OnAffirmed reads them
 * back, checks the live balance again and clears the state before calling onOk. GetConsumeType
 * picks the currency and GetBalance reads it. A shortfall goes to onCanNotAfford, or else to a
 * message named by GetShortMessage. Only one request is held at a time, so a later confirmed call
 * replaces a pending one.
 */
using Common;
using T3StringManager;

namespace FenteDex
{
    /// <summary>
    /// Spends the virtual items (money, yuanbao, lingqi) that a function costs: checks the balance,
    /// asks the user to confirm when told to, checks again on the answer and then runs the
    /// caller's action. The currency follows the function: crafting and pet training costs are
    /// lingqi, pet call 1 bound yuanbao, immortal group costs money, the rest yuanbao.
    /// </summary>
    public class VItemManager : Singleton<VItemManager>
    {
        /// <summary>
        /// The pending request is kept only between showing the confirm window and OnAffirmed, and
        /// Clear resets it.
        /// </summary>
        TConsumeFunction mFunction;
        int mValue;
        VoidDelegate mOnOk;
        VoidDelegate mOnCanNotAfford;

        public void Clear()
        {
            mFunction = TConsumeFunction.None;
            mValue = 0;
            mOnOk = null;
            mOnCanNotAfford = null;
        }

        /// <summary>
        /// When the balance is short this returns at once, after the shortfall handler or message
        /// has run, so neither onOk nor the window appears. With confirm false, onOk runs now and
        /// nothing is stored. onCancel goes straight to the window and is never stored here.
        /// </summary>
        public void WantConsume(TConsumeFunction function, int value, VoidDelegate onOk, VoidDelegate onCancel = null, VoidDelegate onCanNotAfford = null, bool confirm = true)
        {
            if (!CanAfford(function, value, onCanNotAfford))
            {
                return;
            }
            if (!confirm)
            {
                if (onOk != null)
                {
                    onOk();
                }
                return;
            }
            mFunction = function;
            mValue = value;
            mOnOk = onOk;
            mOnCanNotAfford = onCanNotAfford;
            // The text fills {0} of the VItemConsume string with the amount and {1} with the rich
            // text MoneyManger gives for the currency.
            string text = string.Format(StringManagerParser.instance().GetStaticStringVal("VItemConsume"), value,
                Singleton<MoneyManger>.GetInstance().GetImgRTxt(GetConsumeType(function)));
            Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(text, OnAffirmed, onCancel);
        }

        void OnAffirmed()
        {
            // onOk is saved before Clear so it survives the reset. Clearing before the call lets
            // onOk start a new WantConsume without that new request being wiped.
            VoidDelegate onOk = mOnOk;
            // The balance can change while the window is open, so it is checked again, and a
            // shortfall now reports through the stored onCanNotAfford.
            bool afford = CanAfford(mFunction, mValue, mOnCanNotAfford);
            Clear();
            if (afford && onOk != null)
            {
                onOk();
            }
        }

        /// <summary>
        /// A value is affordable when it is at most the balance: with 100 held, 100 passes and 101
        /// fails. A zero or negative value always passes. On failure the caller's handler takes the
        /// place of the default message.
        /// </summary>
        bool CanAfford(TConsumeFunction function, int value, VoidDelegate onCanNotAfford)
        {
            TConsumeType type = GetConsumeType(function);
            if (value <= GetBalance(type))
            {
                return true;
            }
            if (onCanNotAfford != null)
            {
                onCanNotAfford();
            }
            else
            {
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(GetShortMessage(type));
            }
            return false;
        }

        /// <summary>The message that names the currency that is short.</summary>
        static string GetShortMessage(TConsumeType type)
        {
            switch (type)
            {
                case TConsumeType.LingQi:
                    return "NO_LINGQI";
                case TConsumeType.BoundYuanBao:
                    return "GAMBLE_BOUNDYUANBAO";
                case TConsumeType.UnBoundMoney:
                    return "TRADE_NOT_ENOUGH_MONEY";
                default:
                    return "NO_UNBOUND_YUANBAO";
            }
        }

        /// <summary>
        /// Listed functions map directly. Any other function at or past tc_vitalize_begin in enum
        /// order costs lingqi, and everything before it costs unbound yuanbao.
        /// </summary>
        static TConsumeType GetConsumeType(TConsumeFunction function)
        {
            switch (function)
            {
                case TConsumeFunction.Enchant:
                case TConsumeFunction.Evaluate:
                case TConsumeFunction.GemCompose:
                case TConsumeFunction.GemTransform:
                case TConsumeFunction.FashionAdvance:
                case TConsumeFunction.PetEnchant:
                case TConsumeFunction.PetUpgrate:
                    return TConsumeType.LingQi;
                case TConsumeFunction.CallPet1:
                    return TConsumeType.BoundYuanBao;
                case TConsumeFunction.CreateImmortal:
                    return TConsumeType.UnBoundMoney;
                default:
                    return function >= TConsumeFunction.tc_vitalize_begin ? TConsumeType.LingQi : TConsumeType.UnBoundYuanBao;
            }
        }

        /// <summary>
        /// Lingqi is read from Riches and the other currencies from MoneyManger, with the default
        /// case covering unbound yuanbao.
        /// </summary>
        static int GetBalance(TConsumeType type)
        {
            MoneyManger money = Singleton<MoneyManger>.GetInstance();
            switch (type)
            {
                case TConsumeType.LingQi:
                    return Singleton<Riches>.GetInstance().GetRiches(TRichesType.LingQi);
                case TConsumeType.BoundYuanBao:
                    return money.GetMoneyValue(T3MoneyType.BOUND_YUANBAO);
                case TConsumeType.UnBoundMoney:
                    return money.GetMoneyValue(T3MoneyType.UNBOUND_MONEY);
                default:
                    return money.GetMoneyValue(T3MoneyType.UNBOUND_YUANBAO);
            }
        }
    }
}
