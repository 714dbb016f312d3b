/*
 * Watches item events and suggests equipment that the user can wear and that beats what is in the
 * matching equipped slots. Init registers three handlers: item added, level up and battle score
 * changed. Each handler gathers candidate inventory locations, from the add message, a scan of the
 * bag or the single changed item. It keeps those that JudgeIsBetter accepts, reduces them to one
 * per item type with GetBestList, and opens the equipment suggestion window with the resulting
 * list.
 */
using System.Collections.Generic;
using Common;
using ZentaRix;
using FenteDex;
using UnityEngine;

class EquipSuggestionManager : Singleton<EquipSuggestionManager>
{
    // 装备推送功能是否已经初始化
    private bool    mInited;

    public EquipSuggestionManager()
    {
        mInited = false;
    }

    public void Init()
    {
        // The flag keeps repeated Init calls from registering the same three handlers again.
        if (mInited)
        {
            return;
        }

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemAdd, OnItemAdd);

        //遍历当前背包及已穿装备列表，找到最优装备
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEOnLevelUp, OnSelectSuitItem);

        //添加对战力变化的监听
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemBatScoreChanged, OnItemBatScoreChange);
        mInited = true;
    }

    public void Clear()
    {

    }

    /// <summary>
    /// Rejects a missing sheet or user, a user level below the sheet's userMinLevel (level 30
    /// against 35 fails, 35 against 35 passes), and a role the sheet does not fit.
    /// </summary>
    private bool UserCanEquip(T3Sheets.ItemSheet equipItemSheet)
    {
        int userLevel = 0;
        if (null == equipItemSheet)
        {
            return false;
        }
        UserEntity userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (null == userEntity)
        {
            return false;
        }
        userLevel = userEntity.GetLevelValue();
        if (userLevel < equipItemSheet.userMinLevel)
        {
            // 用户等级不足
            return false;
        }
        if (!equipItemSheet.IsRoleFix(userEntity.mPlayerRole))
        {
            // 职业不符
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decides whether the item at newAddSlot should be suggested. Items already in the equipment
    /// inventory, missing items and items the user cannot wear are rejected. A missing location
    /// list, or an empty or sheetless equipped slot, counts as better at once. Otherwise each
    /// equipped item of the same m_ItemType is compared: a higher userMinLevel with at least equal
    /// itemClassValue wins immediately, as does a higher class at equal level. A higher battle
    /// score counts only when class and level are equal.
    /// </summary>
    public bool JudgeIsBetter(INVENTORY.TInvLocation newAddSlot)
    {
        if (null == newAddSlot)
        {
            return false;
        }
        if (INVENTORY.TInventory.enEquipment == newAddSlot.InvType)
        {
            return false;
        }
        int oldItemScore;
        int newItemScore;
        GameItemSlot newItem = Singleton<PlayerInvManager>.GetInstance().GetItem(newAddSlot);
        bool badJudge = false;
        bool goodJudge = false;
        
        if (null == newItem)
        {
            return false;
        }
        
        T3Sheets.ItemSheet newItemSheet = newItem.GetSheet();
        if (null == newItemSheet)
        {
            return false;
        }

        if (!UserCanEquip(newItemSheet))
        {
            return false;
        }

        List<INVENTORY.TInvLocation> equitList = newItemSheet.GetEquipLocation();
        if (null == equitList)
        {
            return true;
        }

        for (int i = 0; i < equitList.Count; i++)
        {
            GameItemSlot oldItem = Singleton<PlayerInvManager>.GetInstance().GetItem(equitList[i]);
            if (null == oldItem || oldItem.Empty())
            {
                return true;
            }
            T3Sheets.ItemSheet itemSheet = newItem.GetSheet();

            if (null == itemSheet)
            {
                return false;
            }

            T3Sheets.ItemSheet oldItemSheet = oldItem.GetSheet();
            

            if (null == oldItemSheet)
            {
                return true;
            }

            // Only equipped items of the same type compete; if no location holds that type, the
            // result stays false.
            if (itemSheet.m_ItemType != oldItemSheet.m_ItemType)
            {
                continue;
            }

            // For example, class 3 level 40 against equipped class 3 level 35 returns true here.
            // Class 2 level 40 against class 3 level 35 fails both this rule and the next one.
            if ((itemSheet.itemClassValue >= oldItemSheet.itemClassValue)
                && (itemSheet.userMinLevel > oldItemSheet.userMinLevel))
            {
                return true;
            }

            if ((itemSheet.itemClassValue > oldItemSheet.itemClassValue)
                && (itemSheet.userMinLevel == oldItemSheet.userMinLevel))
            {
                return true;
            }

            newItemScore = newItem.GetBattleScore();
            oldItemScore = oldItem.GetBattleScore();
            // Once any location gives a score win (say 520 against 480 at equal class and level),
            // badJudge stays true for the rest of the loop; a later location that fails does not
            // clear it.
            if ((newItemScore > oldItemScore)
                && (itemSheet.itemClassValue == oldItemSheet.itemClassValue)
                && (itemSheet.userMinLevel == oldItemSheet.userMinLevel))
            {
                goodJudge = true;
                badJudge = goodJudge || badJudge;
            }
            else
            {
                goodJudge = false;
                badJudge = goodJudge || badJudge;
            }
        }

        return badJudge;
    }
    
    /// <summary>
    /// 判断物品是否更好，以及是否是自己可用，并返回有序的集合
    /// </summary>
    /// <param name="pbMsg">new item</param>
    /// <returns></returns>
    private List<INVENTORY.TInvLocation> GetBetterEquipList(PBMsgItemAddInform pbMsg)
    {
        // Returns null for a missing message or item list. Otherwise it returns, in message order,
        // the added locations that are in the bag, present, unexpired and accepted by
        // JudgeIsBetter; this list may be empty.
        if (null == pbMsg)
        {
            return null;
        }

        List<PBMsgInvSlot> mList = pbMsg.item_list;

        List<INVENTORY.TInvLocation> betterItems = new List<INVENTORY.TInvLocation>();
        // All slots in one message share the message's inventory type.
        INVENTORY.TInventory invType = (INVENTORY.TInventory)pbMsg.inv_type;
        
        GameItemSlot newItem = null;

        if (null == mList)
        {
            return null;
        }

        for (int i = 0, count = mList.Count;
             i < count;
             i++)
        {
            PBMsgInvSlot sheetSlot = mList[i];
            
            if (null == sheetSlot)
            {
                continue;
            }

            INVENTORY.TInvLocation newSlot = new INVENTORY.TInvLocation(invType, sheetSlot.slot);

            newItem = Singleton<PlayerInvManager>.GetInstance().GetItem(newSlot);
            if (null == newItem)
            {
                continue;
            }

            if (newItem.IsExpired())
            {
                continue;
            }

            // Items added to inventories other than the bag are never suggested.
            if ((INVENTORY.TInventory.enBag == invType)
                && JudgeIsBetter(newSlot))
            {
                betterItems.Add(newSlot);
            }
        }

        return betterItems;
    }

    /// <summary>
    /// Returns true when first beats second by the same rules as JudgeIsBetter, but without
    /// checking item type. The rules are: a higher minimum level at no lower class, a higher class
    /// at equal level, or a higher battle score at equal class and level. Ties and any missing item
    /// or sheet give false.
    /// </summary>
    public bool JudgeBetter(INVENTORY.TInvLocation first, INVENTORY.TInvLocation second)
    {

        int firstBattleScore, secondBattleScore;

        GameItemSlot firstItem = Singleton<PlayerInvManager>.GetInstance().GetItem(first);
        GameItemSlot secondItem = Singleton<PlayerInvManager>.GetInstance().GetItem(second);
        T3Sheets.ItemSheet firstSheet = null;
        T3Sheets.ItemSheet secondSheet = null;
        
        if (null == firstItem)
        {
            return false;
        }

        firstSheet = firstItem.GetSheet();
        if (null == firstSheet)
        {
            return false;
        }

        firstBattleScore = firstItem.GetBattleScore();

        if (null == secondItem)
        {
            return false;
        }

        secondSheet = secondItem.GetSheet();
        if (null == secondSheet)
        {
            return false;
        }

        secondBattleScore = secondItem.GetBattleScore();

        bool judge = false;

        if ((firstSheet.itemClassValue >= secondSheet.itemClassValue)
         && (firstSheet.userMinLevel > secondSheet.userMinLevel))
        {
            return true;
        }

        if ((firstSheet.itemClassValue > secondSheet.itemClassValue)
            && (firstSheet.userMinLevel == secondSheet.userMinLevel))
        {
            return true;
        }

        if ((firstBattleScore > secondBattleScore)
            && (firstSheet.itemClassValue == secondSheet.itemClassValue)
            && (firstSheet.userMinLevel == secondSheet.userMinLevel))
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Returns the index of the earliest entry before currIndex whose item has the same m_ItemType
    /// as the entry at currIndex. It returns currIndex itself when there is none or when the
    /// current entry cannot be resolved. For example, for types X, Y, X and currIndex 2, the result
    /// is 0.
    /// </summary>
    public int JudgeForward(List<INVENTORY.TInvLocation> itemList, int currIndex)
    {
        int best = currIndex;
        GameItemSlot gis = null;
        T3Sheets.ItemSheet curItem = null;

        if (null == itemList || itemList.Count <= currIndex)
        {
            return currIndex;
        }

        GameItemSlot currItem = Singleton<PlayerInvManager>.GetInstance().GetItem(itemList[currIndex]);
        if (null == currItem)
        {
            return currIndex;
        }

        T3Sheets.ItemSheet currSheet = currItem.GetSheet();
        if (null == currSheet)
        {
            return currIndex;
        }

        for (int i = 0; i < currIndex; i++)
        {
            gis = Singleton<PlayerInvManager>.GetInstance().GetItem(itemList[i]);
            if (null == gis)
            {
                continue;
            }
            curItem = gis.GetSheet();
            if (null == curItem)
            {
                continue;
            }
            if (curItem.m_ItemType != currSheet.m_ItemType)
            {
                continue;
            }

            best = i;
            break;
        }

        return best;
    }

    /// <summary>
    /// Reduces itemList in place so that each item type appears once among the entries whose item
    /// and sheet resolve. Walking forward, each entry is paired with the earlier same-type entry
    /// found by JudgeForward, and the loser of JudgeBetter is removed. Both the count i and
    /// currIndex then step back, so no entry is skipped after the shift. A tie removes the earlier
    /// entry.
    /// </summary>
    public void GetBestList(List<INVENTORY.TInvLocation> itemList)
    {
        int best = 0;

        if (null == itemList || (0 == itemList.Count) )
        {
            return;
        }

        for (int i = itemList.Count, currIndex = 0; currIndex < i; currIndex++ )
        {
            best = JudgeForward(itemList, currIndex);
            if (best >= i)
            {
                continue;
            }

            if (best == currIndex )
            {
                continue;
            }

            // Example: for types X, Y, X where the later X is better, at index 2 the earlier X
            // loses and is removed, leaving Y, X. The count drops to 2 and currIndex to 1, so the
            // next step reaches 2 and the loop ends.
            if (JudgeBetter(itemList[best], itemList[currIndex]))
            {
                itemList.Remove(itemList[currIndex]);
                i--;
                currIndex--;
            }
            else
            {
                itemList.Remove(itemList[best]);
                i--;
                currIndex--;
            }

        }
    }

    /// <summary>
    /// 判断背包中的物品是否更好，并返回集合，主要是为了选装而用的
    /// </summary>
    /// <returns></returns>
    public List<INVENTORY.TInvLocation> GetBagBetterEquipList()
    {
        // Scans every bag slot index up to GetSlotCount and collects the locations JudgeIsBetter
        // accepts, skipping missing, expired or sheetless items. It returns null only when there
        // is no bag inventory.
        InvBase packageInv = Singleton<PlayerInvManager>.GetInstance().GetInventory(INVENTORY.TInventory.enBag);
        int count = 0;
        if (null == packageInv)
        {
            return null;
        }

        count = packageInv.GetSlotCount();
        List<INVENTORY.TInvLocation> betterItems = new List<INVENTORY.TInvLocation>();
        INVENTORY.TInventory invType = INVENTORY.TInventory.enBag;

        GameItemSlot item = null;
        T3Sheets.ItemSheet itemSheet = null;

        for (int index = 0; index < count; index++)
        {
            item = Singleton<PlayerInvManager>.GetInstance().GetItem(invType, index);
            if (null == item)
            {
                continue;
            }

            if (item.IsExpired())
            {
                continue;
            }

            itemSheet = item.GetSheet();
            if (null == itemSheet)
            {
                continue;
            }

            INVENTORY.TInvLocation newSlot = new INVENTORY.TInvLocation(invType, index);

            if (JudgeIsBetter(newSlot))
            {
                betterItems.Add(newSlot);
            }
        }
        return betterItems;
    }

    /// <summary>
    /// Reads the add message from parameter 0. When any added bag item beats the equipped ones, it
    /// opens the suggestion window with the reduced list; UIEquipSuggestionPanel.OnShow reads a
    /// list of locations under the same window key.
    /// </summary>
    public void OnItemAdd(ClientEvent eve)
    {
        if (null == eve || 0 == eve.GetParametersCout())
        {
            return;
        }

        PBMsgItemAddInform pbMsg = null;
        List<INVENTORY.TInvLocation> betterItems = null;


        eve.GetParameter<PBMsgItemAddInform>(ref pbMsg, 0);
        betterItems = GetBetterEquipList(pbMsg);

        if (null == betterItems || (0 == betterItems.Count))
        {
            return;
        }

        GetBestList(betterItems);

        GameUIManager.instance.ShowWindow("PES_EquipSuggestion", true, betterItems);
    }

    //遍历当前背包及已穿装备列表，找到最优装备
    public void OnSelectSuitItem(ClientEvent eve)
    {
        // On level up, items already in the bag may have become wearable, so the whole bag is
        // rescanned. GetBestList returns at once on a null or empty list, so it can run before the
        // emptiness check.
        if (null == eve || 0 == eve.GetParametersCout())
        {
            return;
        }
        List<INVENTORY.TInvLocation> betterItems = null;
        betterItems = GetBagBetterEquipList();
        GetBestList(betterItems);
        if (null == betterItems || (0 == betterItems.Count))
        {
            return;
        }
        GameUIManager.instance.ShowWindow("PES_EquipSuggestion", true, betterItems);
    }

    public void OnItemBatScoreChange(ClientEvent eve)
    {
        // Parameter 0 is the changed item's location and parameter 1 is its previous score. Only
        // that one item is judged, so the list holds at most one entry and GetBestList leaves it
        // as it is.
        if (null == eve || 0 == eve.GetParametersCout())
        {
            return;
        }

        INVENTORY.TInvLocation invLocation = null;
        List<INVENTORY.TInvLocation> betterItems = new List<INVENTORY.TInvLocation>();

        int oldScore = 0;

        eve.GetParameter<INVENTORY.TInvLocation>(ref invLocation, 0);
        eve.GetParameter<int>(ref oldScore, 1);

        //只考虑战力增加时的情况
        if (oldScore <= 0)
        {
            return;
        }


        if (null == invLocation)
        {
            return;
        }

        if (JudgeIsBetter(invLocation))
        {
            betterItems.Add(invLocation);
        }

        if (null == betterItems || (0 == betterItems.Count))
        {
            return;
        }

        GetBestList(betterItems);

        GameUIManager.instance.ShowWindow("PES_EquipSuggestion", true, betterItems);

        return;
    }
}
