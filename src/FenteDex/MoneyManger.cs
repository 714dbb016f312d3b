/*
 * Holds the player's four currency balances, updates them from server money messages and tells
 * listeners about each change. OnMoneyInform passes the message list to LoadMoneyFromPB, which
 * writes new balances and per-slot deltas. It then calls UpdateMoney for every slot, which invokes
 * the registered delegates, raises GEMoneyChanged and shows floating text for gains of unbound
 * money. The rest maps currency types, consume types and item sheet names to rich-text icon tags,
 * unit names and price strings, and answers balance and affordability queries.
 */
using System.Collections.Generic;
using FenteDex;
using Common;
using ZenraLix;
using UnityEngine;
using ZentaRix;
using T3Sheets;

namespace FenteDex
{
    public class MoneyManger : Singleton<MoneyManger>
    {
        /// <summary>
        /// Balances indexed by the integer value of T3MoneyType. The array has four slots, and any
        /// index outside 0–3 is rejected or treated as 0 by the readers below.
        /// </summary>
        int[] mMoney;
        StringBuilderEx mStrBuilder = new StringBuilderEx(32);

        //货币改变时报告数据！
        public delegate void MoneyChangeValue(T3MoneyType moneyType, int curCount, int nDelta);
        /// <summary>
        /// Multicast delegate that collects every UI callback added through AddMoneyDelegate. A
        /// null argument is ignored by both the add and remove methods.
        /// </summary>
        MoneyChangeValue OnMoneyValueChanged = null;

        public MoneyManger()
        {
            mMoney = new int[4];
        }

        /// <summary>
        /// 插入UI变更回调事件
        /// </summary>
        /// <param name="del"></param>
        public void AddMoneyDelegate(MoneyChangeValue del)
        {
            if (del != null)
            {
                OnMoneyValueChanged += del;
            }
        }

        public void RemoveMoneyDelegate(MoneyChangeValue del)
        {
            if (del != null)
            {
                OnMoneyValueChanged -= del;
            }
        }

        /// <summary>
        /// Overwrites each listed slot with its absolute count and records the difference from the
        /// old value in deltaList. For example, if the stored value is 100 and the message says
        /// 150, the delta is 50 and the balance becomes 150. Slots not present in the message keep
        /// their balance and a delta of 0. Returns false only when the array or the list is null.
        /// </summary>
        private bool LoadMoneyFromPB(System.Collections.Generic.List<PBMoneyInfo> pbList, out int[] deltaList)
        {
            deltaList = new int[4];
            if (mMoney == null)
            {
                return false;
            }
            if (pbList == null)
            {
                return false;
            }
            for (int i = 0; i < pbList.Count; i++)
            {
                PBMoneyInfo info = pbList[i];
                if (info == null)
                {
                    continue;
                }
                int nMoneyType = info.money_type;
                int nCount = info.count;
                // Entries with a currency type outside the array are skipped silently rather than
                // failing the whole message.
                if (nMoneyType < 0 || nMoneyType >= mMoney.Length)
                {
                    continue;
                }
                deltaList[nMoneyType] = nCount - mMoney[nMoneyType];
                mMoney[nMoneyType] = nCount;
            }
            return true;
        }

        //接受到服务器的货币通知
        public void OnMoneyInform(ZentaRix.PBMsgMoneyInform inform)
        {
            // A null message or a failed load returns before any listener is told. Otherwise every
            // slot is reported, not just the ones the message touched.
            if (inform == null)
            {
                return;
            }
            System.Collections.Generic.List<ZentaRix.PBMoneyInfo> pbList = inform.money_list;
            int[] deltaList;
            if (!LoadMoneyFromPB(pbList, out deltaList))
            {
                return;
            }
            if (mMoney == null)
            {
                return;
            }
            // Slots the message did not mention are reported with a delta of 0, so listeners are
            // notified even though nothing changed for them.
            for (int i = 0; i < mMoney.Length; i++)
            {
                T3MoneyType moneyType = (T3MoneyType)i;
                int nCount = mMoney[i];
                int nDelta = 0;
                if (deltaList != null
                    && i < deltaList.Length)
                {
                    nDelta = deltaList[i];
                }
                UpdateMoney(moneyType, nCount, nDelta);
            }
        }

        /// <summary>
        /// Order of notification: direct delegates first, then the client event carrying only the
        /// currency type. Listeners of the event must read the balance back from GetMoneyValue.
        /// </summary>
        private void UpdateMoney(T3MoneyType moneyType, int count, int delta)
        {
            if (OnMoneyValueChanged != null)
            {
                OnMoneyValueChanged(moneyType, count, delta);
            }
            ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEMoneyChanged);
            if (eve != null)
            {
                eve.SetID(GameEventID.GEMoneyChanged);
                eve.AddParameter(moneyType);
            }

            // Floating text appears only for gains of unbound money. Losses, zero deltas and other
            // currencies show nothing, and nothing is shown when there is no user entity.
            if (moneyType == T3MoneyType.UNBOUND_MONEY)
            {
                if (delta > 0)
                {
                    UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
                    if (user != null)
                    {
                        string strInfo = string.Format("{0} +{1}", T3StringManager.StringManagerParser.instance().GetStaticStringVal("money_text_sil"), delta);
                        user.ShowAttributeChanged(strInfo, "AddAttribute");
                    }
                }
            }
        }

        //根据TConsumeType类型返回货币富文本
        public string GetRTextByConsumeTyep(Common.TConsumeType type)
        {
            // BoundMoney, and any type not listed, yields an empty string, so callers get no icon
            // for it. GetImgRTxt below returns the same tags for the same types.
            switch (type)
            {
                case TConsumeType.BoundMoney:
                    return string.Empty;
                case TConsumeType.UnBoundMoney:
                    return "<I=1,30,30>#item_1:tongqian</I>";
                case TConsumeType.BoundYuanBao:
                    return "<I=1,30,30>#item_1:red</I>";
                case TConsumeType.UnBoundYuanBao:
                    return "<I=1,30,30>#item_1:bule</I>";
                case TConsumeType.LingQi:
                    return "<I=1,30,30>#item_1:zhenqi</I>";
                case TConsumeType.Horn:
                    return "<I=1,30,30>#item_1:rongyu</I>";
                case TConsumeType.ZhenQi:
                    return "<I=1,30,30>#item_1:zhenqi_s</I>";

                default:
                    break;
            }
            return string.Empty;
        }

        //传入货币ID 返回货币图片ID
        public string GetImgStringFromCurrencyItem(string sheetName)
        {
            // Compares the name against configured currency item names in order and returns the
            // first matching icon tag. The two group-related items use 24×24 icons while the rest
            // use 30×30. Null, empty and unmatched names give an empty string.
            if (string.IsNullOrEmpty(sheetName))
            {
                return string.Empty;
            }
            //经验
            if (sheetName == Setting.CURExpItem)
            {
                return "<I=1,30,30>#item_1:EXP_01_s</I>";
            }
            //真气
            if (sheetName == Setting.CURZhenqiItem)
            {
                return "<I=1,30,30>#item_1:zhenqi_s</I>";
            }

            //银币
            if (sheetName == Setting.CURUBoundMoneyItem)
            {
                return "<I=1,30,30>#item_1:tongqian</I>";
            }
            //绑定元宝
            if (sheetName == Setting.CURBoundYuanBaoItem)
            {
                return "<I=1,30,30>#item_1:red</I>";
            }
            if (sheetName == Setting.CURUBoundYuanBaoItem)//元宝
            {
                return "<I=1,30,30>#item_1:bule</I>";
            }
            if (sheetName == Setting.CURLingQiItem)
            {
                return "<I=1,30,30>#item_1:zhenqi</I>";
            }
            //仙盟贡献值
            if (sheetName == Setting.CURIMUCapitalItem)
            {
                return "<I=1,24,24>#item_1:xianmeng</I>";
            }
            if (sheetName == Setting.CURIMMHorItem)
            {
                return "<I=1,24,24>#item_1:geren</I>";
            }
            if (sheetName == Setting.CURHONORITEM)
            {
                return "<I=1,30,30>#item_1:rongyu</I>";
            }
            return string.Empty;
        }

        public Common.TConsumeType GetConsumeTypeFromCurrencyItem(string sheetName)
        {
            // Experience items and unmatched names both map to TConsumeType.None, so None does not
            // distinguish "no currency" from "experience".
            if (string.IsNullOrEmpty(sheetName))
            {
                return Common.TConsumeType.None;
            }
            //经验
            if (sheetName == Setting.CURExpItem)
            {
                return Common.TConsumeType.None;
            }
            //真气
            if (sheetName == Setting.CURZhenqiItem)
            {
                return Common.TConsumeType.ZhenQi;
            }

            //银币
            if (sheetName == Setting.CURUBoundMoneyItem)
            {
                return Common.TConsumeType.UnBoundMoney;
            }
            //绑定元宝
            if (sheetName == Setting.CURBoundYuanBaoItem)
            {
                return Common.TConsumeType.BoundYuanBao;
            }
            if (sheetName == Setting.CURUBoundYuanBaoItem)//元宝
            {
                return Common.TConsumeType.UnBoundYuanBao;
            }
            if (sheetName == Setting.CURLingQiItem)
            {
                return Common.TConsumeType.LingQi;
            }
            return Common.TConsumeType.None;
        }

        //返回货币的值
        /// <summary>
        /// 获取货币
        /// </summary>
        /// <param name="moneyType"></param>
        /// <returns></returns>
        public int GetMoneyValue(T3MoneyType moneyType)
        {
            // Out-of-range types and a missing array both read as a balance of 0, not as an error.
            if (mMoney == null)
            {
                return 0;
            }
            //在这里需要过滤一下type
            int index = (int)moneyType;
            if (index < 0 || index >= mMoney.Length)
            {
                return 0;
            }

            int money = mMoney[index];
            return money;
        }

        /// <summary>
        /// True when num is at most the balance. Because an unknown type reads as 0, only a num of
        /// zero or less passes for such a type.
        /// </summary>
        public bool CanAfford(T3MoneyType moneyType, int num)
        {
            if (num <= GetMoneyValue(moneyType))
            {
                return true;
            }
            else return false;
        }

        public string GetUnitRText(T3MoneyType moneyType)
        {
            // Only the four money types have an icon tag; anything else returns the literal "*RU*"
            // placeholder text.
            switch(moneyType)
            {
                case T3MoneyType.UNBOUND_MONEY:
                    return "<I=0,20,14>icon_money</I>";
                case T3MoneyType.BOUND_MONEY:
                    return "<I=0,20,14>icon_fixed_money</I>";
                case T3MoneyType.UNBOUND_YUANBAO:
                    return "<I=0,20,14>icon_yuanbao</I>";
                case T3MoneyType.BOUND_YUANBAO:
                    return "<I=0,20,14>icon_fixed_yuanbao</I>";
                default:
                    return "*RU*";
            }
        }

        /// <summary>
        /// 得到货币单位
        /// </summary>
        /// <param name="moneyType"></param>
        /// <returns></returns>
        public string GetUnitText(T3MoneyType moneyType)
        {
            // Localized unit names are looked up on every call, not cached. Unknown types return
            // "*U*".
            switch (moneyType)
            {
                case T3MoneyType.UNBOUND_MONEY:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("money_text_sil");
                case T3MoneyType.BOUND_MONEY:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("money_text_sil(fixed)");
                case T3MoneyType.UNBOUND_YUANBAO:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("money_text_yuanbao");
                case T3MoneyType.BOUND_YUANBAO:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("money_text_yuanbao(fixed)"); ;
                default:
                    return "*U*";
            }
        }

        //获取货币
        /// <summary>
        /// 根据userCurrentText中的值获得货币
        /// </summary>
        /// <param name="sCostMoneyType"></param>
        /// <returns></returns>
        public int GetMoneyValue(string sCostMoneyType)
        {
            // Matching is exact and case-sensitive against these four spellings. Any other string
            // returns 0.
            if (sCostMoneyType == "BoundYuanbao")
            {
                return GetMoneyValue(T3MoneyType.BOUND_YUANBAO);
            }
            if (sCostMoneyType == "UnboundYuanbao")
            {
                return GetMoneyValue(T3MoneyType.UNBOUND_YUANBAO);
            }
            if (sCostMoneyType == "BoundMoney")
            {
                return GetMoneyValue(T3MoneyType.BOUND_MONEY);
            }
            if (sCostMoneyType == "UnboundMoney")
            {
                return GetMoneyValue(T3MoneyType.UNBOUND_MONEY);
            }
            return 0;
        }

        public string GetMoneyLabelImagePkg(T3MoneyType moneyType)
        {
            // BOUND_MONEY has no icon here, so a bound-money price shows only its number.
            string strMoneyImageTag = string.Empty;
            switch (moneyType)
            {
                case T3MoneyType.UNBOUND_MONEY:
                    strMoneyImageTag = "<I=1,30,30>#item_1:tongqian</I>";
                    break;
                case T3MoneyType.BOUND_YUANBAO:
                    strMoneyImageTag = "<I=1,30,30>#item_1:red</I>";
                    break;
                case T3MoneyType.UNBOUND_YUANBAO:
                    strMoneyImageTag = "<I=1,30,30>#item_1:bule</I>";
                    break;
                default:
                    strMoneyImageTag = string.Empty;
                    break;
            }
            return strMoneyImageTag;
        }

        public string GetMoneyText(T3MoneyType moneyType, int nMoneyValue)
        {
            // Produces the number, one space, then the localized unit. For example, 100 unbound
            // money gives "100 " followed by the money_text_sil string.
            return nMoneyValue.ToString() + " " + GetUnitText(moneyType);
        }

        //获取价格表示
        /// <summary>
        /// 得到一个如"<100银币>"的显示字符串，如果银币不足，"100"显示为红色
        /// </summary>
        /// <param name="moneyType"></param>
        /// <param name="price"></param>
        /// <returns></returns>
        public string GetPriceText(T3MoneyType moneyType, int price)
        {
            // Types 4 and above get no text, which matches the four-slot balance array. For
            // example, with a price of 100 and a balance of 80, the result is "<S=TextRed>100</S>"
            // followed by the icon tag. With a balance of 100 or more, the number is left
            // unstyled.
            if ((int)moneyType >= 4)
            {
                return string.Empty;
            }
            int playerMoney = GetMoneyValue(moneyType);
            string strText = string.Empty;
            if (playerMoney >= price)
            {
                strText = string.Format("{0}{1}", price, GetMoneyLabelImagePkg(moneyType));
            }
            else
            {
                strText = string.Format("<S=TextRed>{0}</S>{1}", price, GetMoneyLabelImagePkg(moneyType));
            }
            return strText;
        }
        //根据type取出富文本
        public string GetImgRTxt(Common.TConsumeType type)
        {
            // Same mapping as GetRTextByConsumeTyep: an empty string for BoundMoney and for
            // unlisted types.
            switch (type)
            {
                case TConsumeType.BoundMoney:
                    return string.Empty;
                case TConsumeType.UnBoundMoney:
                    return "<I=1,30,30>#item_1:tongqian</I>";
                case TConsumeType.BoundYuanBao:
                    return "<I=1,30,30>#item_1:red</I>";
                case TConsumeType.UnBoundYuanBao:
                    return "<I=1,30,30>#item_1:bule</I>";
                case TConsumeType.LingQi:
                    return "<I=1,30,30>#item_1:zhenqi</I>";
                case TConsumeType.Horn:
                    return "<I=1,30,30>#item_1:rongyu</I>";
                case TConsumeType.ZhenQi:
                    return "<I=1,30,30>#item_1:zhenqi_s</I>";

                default:
                    break;
            }
            return string.Empty;
        }
    }
}
