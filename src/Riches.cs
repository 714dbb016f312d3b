/*
 * Exposes three point values kept in the client database tree and raises GERichesChanged whenever
 * one of them changes. Init clears and then loads: for each index 0–2 it finds the POINTVALUE leaf
 * under the user branch and attaches an observer tagged with that index. canAfford also works out
 * how many units of an item can be bought from money, honor, group capital or the bag count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZentaRix;
using FenteDex;
using ZenraLix;
using T3Sheets;
using Common;

class Riches : Singleton<Riches>
{
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);

    /// <summary>
    /// Database leaf handles indexed by TRichesType. GetRiches and GetOldRiches read from these, so
    /// Load must have run first.
    /// </summary>
    private int[] mRichesLeaf;
    private ObserverWithID[] mRichesObserver;

    private static Dictionary<string, int> gz;

    public Riches()
    {
        mRichesLeaf = new int[3];
        mRichesObserver = new ObserverWithID[3];
    }

    public void Init()
    {
        Clear();
        Load();
    }

    private void Load()
    {
        int UserBranch = RSingleton<DBRoot>.GetInstance().GetServerDBBranch("USER");
        for (int i = 0; i < 3; ++i)
        {
            // The builder is reset on each pass and builds the branch name POINTS0, POINTS1 or
            // POINTS2 from the loop index.
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("POINTS{0}", i.ToString());
            int Points = RSingleton<DBRoot>.GetInstance().GetBranch(UserBranch, mStrBuilder.ToString());
            mRichesLeaf[i] = RSingleton<DBRoot>.GetInstance().FindLeaf(Points, "POINTVALUE");
            mRichesObserver[i] = new ObserverWithID(i);
            mRichesObserver[i].OnUpdateChanges = new ObserverWithID.UpdateChangeds(OnUpdate);
            RSingleton<DBRoot>.GetInstance().AddLeafObserver(mRichesLeaf[i], mRichesObserver[i]);
        }
    }

    public void Clear()
    {
        mRichesLeaf.Initialize();
        mRichesObserver.Initialize();
    }

    public int GetRiches(TRichesType richType)
    {
        // The 64-bit stored value is cast to Int32, and the type is used directly as the array
        // index.
        return (Int32)RSingleton<DBRoot>.GetInstance().GetValue64(mRichesLeaf[(int)richType]);
    }

    public int GetOldRiches(TRichesType richType)
    {
        return (Int32)RSingleton<DBRoot>.GetInstance().GetOldValue64(mRichesLeaf[(int)richType]);
    }

    /// <summary>
    /// The observer's id is the array index, so it converts straight back into the TRichesType that
    /// changed.
    /// </summary>
    private void OnUpdate(int key)
    {
        TRichesType richType = (TRichesType)(key);
        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GERichesChanged);
        if (eve != null)
        {
            eve.SetID(GameEventID.GERichesChanged);
            eve.AddParameter(richType);
        }
    }

    //计算最多可以购买多少物品
    public int canAfford(ItemSheet sheet, int quantity)
    {
        // Returns the affordable count by integer division of the balance by the unit price. For
        // example, 1050 unbound money at a price of 100 gives 10. A quantity of 0 returns 0 before
        // any division.
        if (quantity == 0)
        {
            return 0;
        }
        //不同的类型返回不同的值
        UserEntity user = null;
        switch (sheet.sheetID.GetSheetID())
        {
            //银币
            case "money.sitem":
                return FenteDex.Singleton<FenteDex.MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY) / quantity;

            //绑定元宝
            case "bangdingyuanbao.sitem":
                return FenteDex.Singleton<FenteDex.MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.BOUND_YUANBAO) / quantity;

            case "yuanbao.sitem":
                return FenteDex.Singleton<FenteDex.MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_YUANBAO) / quantity;

            case "glory.sitem":
                user = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
                if (user == null)
                {
                    return 0;
                }
                return (int)user.mPvPHonor / quantity;

            case "geren.sitem":
                user = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
                if (user == null)
                {
                    return 0;
                }
                return FenteDex.Singleton<FenteDex.GroupManager>.GetInstance().getCapital() / quantity;
            //背包
            default:
                // Any sheet not listed is paid for with that same item from the bag, so the bag
                // count is divided by the quantity.
                return FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItemCount(sheet, TItemAssemble.enBag) / quantity;
        }
    }
}
