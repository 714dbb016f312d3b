/*
 * Keeps the client-side copy of the player's bag and equipment inventories, applies the server's
 * slot updates to them and raises client events so other code can react. Server messages enter
 * through the OnMsg methods and OnSlotInform, which write slots through UpdatePBSlotList or
 * UpdatePBSlot, refresh the sorted bag view and queue events. Some of those events come back to
 * handlers this class registers in its constructor. Queries build a location list with
 * GetSortedList, then narrow it by running the static filters whose bit is set in a shared
 * CItemFilterParam. Item-detail requests are tagged with queue IDs so each reply can be matched to
 * its callback. GetFilterParam clears and returns one shared parameter object, so each query must
 * be done with it before the next one asks for it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FenteDex;
using ZentaRix;
using Common;

//角色背包
public class PlayerInvManager : Singleton<PlayerInvManager>
{
    /// <summary>
    /// Signature of item-detail callbacks; OnMsgItemInfo calls them with a return code of 1, the
    /// reply's sequence ID and the items loaded from the reply, in reply order with null entries
    /// dropped.
    /// </summary>
    public delegate void HandleItemInfo(int retCode, int seqID, List<GameItemEx> itemList);
    /// <summary>
    /// Also used by FilterLvMin as its level threshold when the parameter cannot be unboxed to int.
    /// </summary>
    public const Int32 InvaidGameSlot = 268435455;                                               //无效的格子
    /// <summary>
    /// Length of mCachedItem, allocated in the constructor.
    /// </summary>
    const int ItemCacheMax = 16;

    InvBag mInvBag;                                                                                             //背包
    InvEquip mInvEquip;                                                                                     //装备

    GameItemEx[] mCachedItem;                                                                           //在获取前, 请放弃该引用, 获取后, 请不要缓存该引用
    /// <summary>
    /// Sorted view of bag locations; GetSortedList reads bag locations from it, and each
    /// bag-changing message calls OnItemChanged on it after the slots are written.
    /// </summary>
    SortBagList mSortedBagList;
    /// <summary>
    /// Matches outgoing item-detail requests to replies by queue ID; created in the constructor and
    /// recreated in RequireItemList if it is null.
    /// </summary>
    CItemQueue mItemRequestQueue;                                                                //物品请求队列
    /// <summary>
    /// Single parameter object shared by every query; GetFilterParam clears and hands out this same
    /// instance, so a caller still holding it loses its settings when another caller asks for one.
    /// </summary>
    CItemFilterParam mItemFilterParam;
    /// <summary>
    /// Each filter removes entries in place from the list it is given and reads only its own
    /// parameter slot; a null list leaves it unchanged, and so, for most filters, does a null
    /// parameter.
    /// </summary>
    delegate void HandleItemFilter(ref List<INVENTORY.TInvLocation> itemList, object param);
    /// <summary>
    /// A filter's position in this array is its bit: GetSortedList runs entry i only when bit i (1
    /// &lt;&lt; i) is set in the filter type, and CItemFilterParam stores that filter's parameter
    /// at index i. A new filter must go at the index matching its TItemFilterType bit, and the
    /// array length also sets the number of parameter slots. Example: a type with bits 0 and 6 set
    /// runs FilterClass and then FilterBind.
    /// </summary>
    HandleItemFilter[] mItemFilterHandles = new HandleItemFilter[]
    {
        FilterClass,
        FilterType,
        FilterSheetID,
        FilterSheetName,
        FilterRole,
        FilterLvMin,
        FilterBind,
        FilterEquipment,
        FilterClassList,
        FilterTypeList,
        FilterSheetIDList,
        FilterSheetNameList,
        FilterRoleList,
        FilterVitalizeMin,
        FilterVitalizeMax,
        FilterSellAble,
    };

    /// <summary>
    /// Builds the two inventories, the sorted view, the fixed-size cache, the parameter store and
    /// the request queue, then registers five event handlers. The parameter store is sized from
    /// mItemFilterHandles.Length, so its slot count always equals the number of filters.
    /// </summary>
    public PlayerInvManager()
    {
        mInvBag = new InvBag();
        mInvEquip = new InvEquip();
        mSortedBagList = new SortBagList();
        mCachedItem = new GameItemEx[ItemCacheMax];
        mItemFilterParam = new CItemFilterParam(mItemFilterHandles.Length);
        mItemRequestQueue = new CItemQueue();

        // These handlers receive events this class sets up itself: UseItem gives GENBItemUse to
        // the input panel as its event ID, DelegateItemInfo raises enGEItemInfo, and OnMsgItemAdd
        // and OnMsgItemRemove raise enGEItemAdd and enGEItemRemove only after writing the slots,
        // so the new-item marks are applied to slot data that is already updated.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GENBItemUse, OnConfirmUseItemEx);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEREQUIREITEMINFO, GetLinkItemInfo);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemInfo, GetItemInfo);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemAdd, SetAddNewItem);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemRemove, SetRemoveNewItem);
    }

    //清除
    public void Clear()
    {
        // Empties the slots of both inventories; the sorted bag view and the pending request queue
        // are not touched here.
        if (mInvEquip != null)
        {
            mInvEquip.Clear();
        }

        if (mInvBag != null)
        {
            mInvBag.Clear();
        }
    }

    //背包是否满了
    public bool IsBagFull()
    {
        return false;
    }

    //获取一块背包
    public InvBase GetInventory(INVENTORY.TInventory invType)
    {
        InvBase invBase = null;
        // Only the bag and equipment types map to an inventory; any other value, enInvCount
        // included, gives null, which callers treat as "no such item".
        switch (invType)
        {
            case INVENTORY.TInventory.enBag:
                {
                    invBase = mInvBag;
                    break;
                }
            case INVENTORY.TInventory.enEquipment:
                {
                    invBase = mInvEquip;
                    break;
                }
            default:
                {
                    invBase = null;
                    break;
                }
        }

        return invBase;
    }

    //获取物品
    public GameItemSlot GetItem(INVENTORY.TInvLocation tInvLocation)
    {
        if (tInvLocation == null)
        {
            return null;
        }

        // Delegates to the (type, slot) overload; a null location returns null instead of
        // throwing.
        return GetItem(tInvLocation.InvType, tInvLocation.Slot);
    }

    //获取物品格子
    public GameItemSlot GetItem(INVENTORY.TInventory invType, Int32 slot)
    {
        // Null when the inventory type is unknown; otherwise the slot lookup is left to the
        // inventory, so InvBase.GetItemSlot decides what an out-of-range slot gives.
        InvBase inv = GetInventory(invType);
        if (inv == null)
        {
            return null;
        }

        GameItemSlot gameItemSlot = inv.GetItemSlot(slot);
        return gameItemSlot;
    }

    //获取物品的模版
    public T3Sheets.ItemSheet GetItemSheet(INVENTORY.TInvLocation tInvLocation)
    {
        if (tInvLocation == null)
        {
            return null;
        }

        // Goes through GetItem, so an unknown inventory type or a missing slot gives null instead
        // of a sheet.
        GameItemSlot slot = GetItem(tInvLocation);
        if(slot == null)
        {
            return null;
        }

        return slot.GetSheet();
    }

    //获取物品数量
    public int GetItemCount(Common.TItemType itemType, TItemAssemble itemAsssemble = TItemAssemble.enBag)
    {
        // Sums the quantities of all matching slots, not the number of slots: two bag stacks of 20
        // and 5 of the type give 25. GetFilterParam resets the shared parameters, so the type set
        // here is the only active filter.
        CItemFilterParam filterParam = GetFilterParam(TItemFilterType.enType);
        if (filterParam == null)
        {
            return 0;
        }

        filterParam.SetParam(TItemFilterType.enType, itemType);

        // Collects locations in the requested assemble (bag by default) and drops every entry
        // whose sheet type differs; a slot that is null by the time it is read is skipped in the
        // loop.
        List<INVENTORY.TInvLocation> itemList = GetSortedList(filterParam, itemAsssemble);
        if (itemList == null)
        {
            return 0;
        }

        int nAllCount = 0;
        for (int i = 0; i < itemList.Count; i++)
        {
            INVENTORY.TInvLocation curSlot = itemList[i];

            GameItemSlot gameItimSlot = GetItem(curSlot);
            if (gameItimSlot == null)
            {
                continue;
            }

            nAllCount += gameItimSlot.GetQuantity();
        }

        return nAllCount;
    }

    //获取物品数量
    public int GetItemCount(string itemSheet, ref List<INVENTORY.TInvLocation> rOutList, TItemAssemble itemAssemble = TItemAssemble.enBag)
    {
        // A null or empty name returns 0 without touching rOutList.
        if (string.IsNullOrEmpty(itemSheet))
        {
            return 0;
        }

        CItemFilterParam filterParam = GetFilterParam(TItemFilterType.enSheetName);
        if (filterParam == null)
        {
            return 0;
        }

        filterParam.SetParam(TItemFilterType.enSheetName, itemSheet);

        // Same flow as the type overload, but the sheet's name must equal itemSheet exactly by
        // string equality.
        List<INVENTORY.TInvLocation> itemList = GetSortedList(filterParam, itemAssemble);
        if(itemList == null)
        {
            return 0;
        }

        // A null rOutList is replaced with a new list; a list that is passed in is appended to,
        // not cleared, so its earlier entries stay in front.
        if (rOutList == null)
        {
            rOutList = new List<INVENTORY.TInvLocation>();
        }

        int nCount = itemList.Count;
        int nAllCount = 0;
        for (int i = 0; i < nCount; i++)
        {
            INVENTORY.TInvLocation curSlot = itemList[i];

            GameItemSlot gameItimSlot = GetItem(curSlot);
            if (gameItimSlot == null)
            {
                continue;
            }

            // A location is recorded only when its slot exists, so rOutList holds exactly the
            // stacks that were counted.
            rOutList.Add(curSlot);

            nAllCount += gameItimSlot.GetQuantity();
        }

        return nAllCount;
    }

    //获取物品数量
    public int GetItemCount(string itemSheet, TItemAssemble itemAssemble = TItemAssemble.enBagEquip)
    {
        if (string.IsNullOrEmpty(itemSheet))
        {
            return 0;
        }

        // Passing a null list makes the ref overload allocate one, which is then discarded; this
        // overload defaults to enBagEquip, not the enBag default of the other overloads.
        List<INVENTORY.TInvLocation> itemList = null;
        int nCount = GetItemCount(itemSheet, ref itemList, itemAssemble);
        return nCount;
    }

    //获取物品数量
    public int GetItemCount(T3Sheets.ItemSheet itemSheet, TItemAssemble itemAssemble = TItemAssemble.enBag)
    {
        // A sheet without a sheetID counts as 0; otherwise the count is by sheet name through the
        // string overload, with this method's enBag default passed on.
        if(itemSheet == null || itemSheet.sheetID == null)
        {
            return 0;
        }

        string sheetName = itemSheet.sheetID.Name;
        return GetItemCount(sheetName, itemAssemble);
    }

    //获取过滤参数
    public CItemFilterParam GetFilterParam(TItemFilterType type)
    {
        // Clearing nulls every stored parameter before the new type is set, so no parameter from
        // an earlier query carries over; the type is overwritten, not merged.
        if (mItemFilterParam != null)
        {
            mItemFilterParam.Clear();
        }

        if (mItemFilterParam != null)
        {
            mItemFilterParam.mType = type;
        }

        return mItemFilterParam;
    }

    //获取帮助参数
    public CItemFilterParam GetFormulaFilterParam(TItemSelectType tSelectType)
    {
        // Starts from a cleared parameter set and, for each selection type, sets mType and the
        // parameter for each filter bit it needs; an unlisted selection type returns null, and
        // GetSortedList answers a null parameter object with null.
        CItemFilterParam filterParam = GetFilterParam(TItemFilterType.enEmpty);
        if(filterParam == null)
        {
            return filterParam;
        }

        switch (tSelectType)
        {
            case TItemSelectType.Vitalize:
            case TItemSelectType.Enchant:
            case TItemSelectType.Evaluate:
            case TItemSelectType.Equip:
            case TItemSelectType.SingleEnchant:
                {
                    // Only the type is set here, with no parameter; which filters run depends on
                    // the bits that enEquip holds.
                    filterParam.mType = TItemFilterType.enEquip;
                    break;
                }
            case TItemSelectType.Legacy:
                {
                    // Sets two bits, so both filters run in array order: equipment items only,
                    // then enchant level at least 1. The 1 is boxed as int, which is the type
                    // FilterVitalizeMin unboxes.
                    filterParam.mType = TItemFilterType.enEquipment | TItemFilterType.enVitalizeMin;
                    filterParam.SetParam(TItemFilterType.enVitalizeMin, 1);
                    break;
                }
            case TItemSelectType.Disintegrate:
                {
                    // FilterClassList keeps an item when its ItemClass equals any entry of this
                    // list, so only these four classes stay.
                    filterParam.mType = TItemFilterType.enEquipment | TItemFilterType.enClassList;
                    List<TItemClass> classList = new List<TItemClass>();
                    classList.Add(TItemClass.Green);
                    classList.Add(TItemClass.Blue);
                    classList.Add(TItemClass.Purple);
                    classList.Add(TItemClass.Orange);
                    filterParam.SetParam(TItemFilterType.enClassList, classList);
                    break;
                }
            case TItemSelectType.DisGreen:
                {
                    filterParam.mType = TItemFilterType.enEquipment | TItemFilterType.enClass;
                    filterParam.SetParam(TItemFilterType.enClass, TItemClass.Green);
                    break;
                }
            case TItemSelectType.DisBlue:
                {
                    filterParam.mType = TItemFilterType.enEquipment | TItemFilterType.enClass;
                    filterParam.SetParam(TItemFilterType.enClass, TItemClass.Blue);
                    break;
                }
            case TItemSelectType.Pet:
                {
                    // The value is boxed as the TItemType enum, so FilterType's cast back to
                    // TItemType succeeds.
                    filterParam.mType = TItemFilterType.enType;
                    filterParam.SetParam(TItemFilterType.enType, TItemType.PetItem);
                    break;
                }
            case TItemSelectType.EnchaseGem:
            case TItemSelectType.ComposeGem:
            case TItemSelectType.TransformGem:
            case TItemSelectType.BagGem:
                {
                    filterParam.mType = TItemFilterType.enType;
                    filterParam.SetParam(TItemFilterType.enType, TItemType.Gem);
                    break;
                }
            case TItemSelectType.BagMaterial:
                {
                    // FilterTypeList expects a List of Common.TItemType; a list of any other
                    // element type fails its 'as' cast, and the filter then leaves the list
                    // unfiltered.
                    filterParam.mType = TItemFilterType.enTypeList;
                    List<TItemType> typeList = new List<TItemType>();
                    typeList.Add(TItemType.Designer);
                    typeList.Add(TItemType.Material);
                    filterParam.SetParam(TItemFilterType.enTypeList, typeList);
                    break;
                }
            case TItemSelectType.DesignerList:
                {
                    filterParam.mType = TItemFilterType.enType;
                    filterParam.SetParam(TItemFilterType.enType, TItemType.Designer);
                    break;
                }
            case TItemSelectType.ItemDesigner:
                {
                    filterParam.mType = TItemFilterType.enType;
                    filterParam.SetParam(TItemFilterType.enType, TItemType.ItemDesigner);
                    break;
                }
            case TItemSelectType.Fashion:
                {
                    filterParam.mType = TItemFilterType.enTypeList;
                    List<TItemType> typeList = new List<TItemType>();
                    typeList.Add(TItemType.Fashion_Arm);
                    typeList.Add(TItemType.Fashion_Headgear);
                    typeList.Add(TItemType.Fashion_Raiment);
                    typeList.Add(TItemType.Fashion_Wing);
                    filterParam.SetParam(TItemFilterType.enTypeList, typeList);
                    break;
                }
            case TItemSelectType.FashTransMain:
                {
                    // Builds the same four-type list as the Fashion case; the parameter store
                    // holds this list object until the next Clear.
                    filterParam.mType = TItemFilterType.enTypeList;
                    List<TItemType> typeList = new List<TItemType>();
                    typeList.Add(TItemType.Fashion_Arm);
                    typeList.Add(TItemType.Fashion_Headgear);
                    typeList.Add(TItemType.Fashion_Raiment);
                    typeList.Add(TItemType.Fashion_Wing);
                    filterParam.SetParam(TItemFilterType.enTypeList, typeList);
                    break;
                }
            case TItemSelectType.FashTransVice:
                {
                    filterParam.mType = TItemFilterType.enTypeList;
                    List<TItemType> typeList = new List<TItemType>();
                    typeList.Add(TItemType.Fashion_Arm);
                    typeList.Add(TItemType.Fashion_Headgear);
                    typeList.Add(TItemType.Fashion_Raiment);
                    typeList.Add(TItemType.Fashion_Wing);
                    filterParam.SetParam(TItemFilterType.enTypeList, typeList);
                    break;
                }
            case TItemSelectType.UnBindedItems:
                {
                    // Passing false keeps only slots whose IsBind() returns false; the value must
                    // stay a boxed bool for FilterBind's cast to succeed.
                    filterParam.mType = TItemFilterType.enBind;
                    filterParam.SetParam(TItemFilterType.enBind, false);
                    break;
                }
            case TItemSelectType.EnchantStone:
                {
                    // FilterSheetNameList keeps only sheets whose name equals one of these two
                    // strings exactly.
                    filterParam.mType = TItemFilterType.enSheetNameList;
                    List<string> sheetNameList = new List<string>();
                    sheetNameList.Add("s_xl_201.sitem");
                    sheetNameList.Add("s_xl_101.sitem");
                    filterParam.SetParam(TItemFilterType.enSheetNameList, sheetNameList);
                    break;
                }
            case TItemSelectType.SellAble:
                {
                    filterParam.mType = TItemFilterType.enSellAble;
                    // FilterSellAble checks only that its parameter is non-null and never reads
                    // its value, so this string just turns the filter on.
                    string bCanSell = "true";
                    filterParam.SetParam(TItemFilterType.enSellAble, bCanSell);
                    break;
                }
            // 宠物技能书只显示普通技能书
            case TItemSelectType.PetSkillBook:
                {
                    filterParam.mType = TItemFilterType.enType;
                    filterParam.SetParam(TItemFilterType.enType, TItemType.SkillBk);
                    break;
                }
            // 玫瑰花,用来邮件
            case TItemSelectType.Flower:
                {
                    filterParam.mType = TItemFilterType.enType;
                    filterParam.SetParam(TItemFilterType.enType, TItemType.Flower);
                    break;
                }
            // 荣誉药水,技能栏的PK药品
            case TItemSelectType.PkPotion:
                {
                    filterParam.mType = TItemFilterType.enType;
                    filterParam.SetParam(TItemFilterType.enType, TItemType.HonorWater);
                    break;
                }
            default:
                {
                    // An unlisted selection type returns null, and the shared object stays in its
                    // cleared state with mType enEmpty.
                    filterParam = null;
                    break;
                }
        }

        return filterParam;
    }

    //获取所有装备的Slot
    public List<INVENTORY.TInvLocation> GetAllEquip()
    {
        // Builds equipment locations ordered by each slot's sort weight, lowest first, skipping
        // null or empty slots and slots whose GetSlot reports -1; no equipment inventory gives
        // null.
        InvBase inv = GetInventory(INVENTORY.TInventory.enEquipment);
        if (inv == null)
        {
            return null;
        }

        List<INVENTORY.TInvLocation> tInvLocationList = new List<INVENTORY.TInvLocation>();
        List<GameItemSlot> slotList = new List<GameItemSlot>();

        // Walks read indexes 0 to GetSlotCount() - 1, but each location is built from the slot's
        // own GetSlot value, not from the read index.
        int itemSlotCount = inv.GetSlotCount();
        for (int i = 0; i < itemSlotCount; i++)
        {
            GameItemSlot slot = inv.GetItemSlot(i);
            if (slot == null || slot.Empty())
            {
                continue;
            }

            slotList.Add(slot);
        }

        // Sorting is done on the slot objects before they become locations, so the order follows
        // GetSortWeight, not slot number. Example: slots with GetSlot 0, 1, 2 and weights 7, 2, 5
        // give locations for slots 1, 2, 0.
        SortSlotList(ref slotList);

        for (int i = 0; i < slotList.Count; i++)
        {
            GameItemSlot slot = slotList[i];
            if (slot == null)
            {
                continue;
            }

            int trueSlot = slot.GetSlot();
            if (trueSlot == -1)
            {
                continue;
            }

            INVENTORY.TInvLocation tInvLoc = new INVENTORY.TInvLocation(INVENTORY.TInventory.enEquipment, trueSlot);
            tInvLocationList.Add(tInvLoc);
        }

        List<INVENTORY.TInvLocation> cloneList = CloneList(tInvLocationList);
        return tInvLocationList;
    }

    /// <summary>
    /// Equipment locations come first, then bag locations in the sorted view's order. Each bit of
    /// tAssemble is tested on its own, so a value with both bits gives both groups, and a value
    /// with neither gives an empty list.
    /// </summary>
    public List<INVENTORY.TInvLocation> GetSortedList(TItemAssemble tAssemble = TItemAssemble.enBag, List<INVENTORY.TInvLocation> excludeList = null)
    {
        if (mSortedBagList == null)
        {
            return null;
        }

        //组装
        List<INVENTORY.TInvLocation> tInvLocationList = new List<INVENTORY.TInvLocation>();

        if ((tAssemble & TItemAssemble.enEquip) != 0)
        {
            List<INVENTORY.TInvLocation> equipList = GetAllEquip();
            tInvLocationList.AddRange(equipList);
        }

        if ((tAssemble & TItemAssemble.enBag) != 0)
        {
            // The view's entries are appended to a new list, so the exclusions and filters that
            // follow remove from that list and not from the view's own list.
            List<INVENTORY.TInvLocation> bagList = mSortedBagList.GetSortedList();
            tInvLocationList.AddRange(bagList);
        }

        //过滤要删除的列表
        if (excludeList != null)
        {
            // Removes every entry whose inventory type and slot both match an exclude entry.
            FilterExcludeList(ref tInvLocationList, excludeList);
        }

        // Returns a new list holding each entry's Clone() result, so callers can remove from or
        // reorder it without touching the list built here.
        List<INVENTORY.TInvLocation> cloneList = CloneList(tInvLocationList);
        return cloneList;
    }

    /// <summary>
    /// Filters run in array order, from index 0 up, whatever order the bits were set in. Each one
    /// narrows the list left by the one before, so an entry survives only if every enabled filter
    /// keeps it. A null parameter object returns null, and an empty base list is returned as is
    /// without running any filter.
    /// </summary>
    public List<INVENTORY.TInvLocation> GetSortedList(CItemFilterParam tFilterParam, TItemAssemble tAssemble = TItemAssemble.enBag, List<INVENTORY.TInvLocation> excludeList = null)
    {
        if (tFilterParam == null)
        {
            return null;
        }

        List<INVENTORY.TInvLocation> retList = GetSortedList(tAssemble, excludeList);
        if (retList == null || retList.Count == 0)
        {
            return retList;
        }

        // Example: if mType is (1 << 1) | (1 << 6), only indexes 1 and 6 pass the bit test; the
        // loop stops at the array length, so bits from 16 up are never checked.
        ulong paramCheck = (ulong)tFilterParam.mType;
        int maxCount = mItemFilterHandles.Length;
        for (int i = 0; i < maxCount; i++)
        {
            HandleItemFilter handle = mItemFilterHandles[i];
            if (handle == null)
            {
                continue;
            }

            ulong checkValue = (ulong)1 << i;
            if ((paramCheck & checkValue) == 0)
            {
                continue;
            }

            // GetParam(i) returns the parameter stored for bit i, or null if none was set; most
            // filters do nothing on null.
            object param = tFilterParam.GetParam(i);
            // retList is passed by ref and narrowed in place.
            handle(ref retList, param);
        }

        return retList;
    }

    //使用物品(从背包)
    public bool UseItemBySheet(uint sheetId)
    {
        // Looks for bag items by numeric sheet ID; the ID is boxed as uint, which matches
        // FilterSheetID's cast. A null parameter object would make GetSortedList return null and
        // this method return false.
        CItemFilterParam filterParam = GetFilterParam(TItemFilterType.enSheetID);
        if (filterParam != null)
        {
            filterParam.SetParam(TItemFilterType.enSheetID, sheetId);
        }

        // Searches the bag only, the default assemble; the first location in sorted order whose
        // slot has a readable sheet is the one used.
        List<INVENTORY.TInvLocation> retList = GetSortedList(filterParam);
        if (retList == null)
        {
            return false;
        }

        int reqCount = retList.Count;
        INVENTORY.TInvLocation tInvLoc = null;
        for (int i = 0; i < reqCount; i++)
        {
            GameItemSlot slot = GetItem(retList[i]);
            if (slot == null)
            {
                continue;
            }

            T3Sheets.ItemSheet sheet = slot.GetSheet();
            if (sheet == null)
            {
                continue;
            }

            tInvLoc = retList[i];
            break;
        }

        if (tInvLoc == null)
        {
            return false;
        }

        // Uses exactly one item, even from a larger stack; RequireUseItem still drops a negative
        // slot.
        RequireUseItem(tInvLoc.Slot, 1);
        return true;
    }

    //使用物品(从背包)
    public bool UseItem(INVENTORY.TInvLocation tInvLoc)
    {
        // Only bag locations can be used; a null location or an equipment location returns false
        // without sending anything.
        if (tInvLoc == null || tInvLoc.InvType != INVENTORY.TInventory.enBag)
        {
            return false;
        }

        GameItemSlot slot = GetItem(tInvLoc);
        if (slot == null)
        {
            return false;
        }

        T3Sheets.ItemSheet sheet = slot.GetSheet();
        if (sheet == null)
        {
            return false;
        }
        
        // Uses one item at once when the stack holds a single item or the type is Medicine,
        // SkillBk or FormationActive. Flower items never take this path, so they always go to the
        // count prompt, even at quantity 1.
        if (slot.GetQuantity() == 1 || sheet.m_ItemType == Common.TItemType.Medicine || sheet.m_ItemType == Common.TItemType.SkillBk || sheet.m_ItemType == Common.TItemType.FormationActive)
        {
            if(sheet.m_ItemType != Common.TItemType.Flower)
            {
                RequireUseItem(tInvLoc.Slot, 1);
                return true;
            }
        }

        //弹输入框
        ConsignNBInputPanel.ItemNBInputParam data = new ConsignNBInputPanel.ItemNBInputParam();
        // The panel is given GENBItemUse, the event OnConfirmUseItemEx handles, and the stack size
        // as the upper count. Returning true here means only that the prompt was opened; nothing
        // has been sent yet.
        data.mEventId = Common.GameEventID.GENBItemUse;
        data.mMaxCount = slot.GetQuantity();
        data.mInvLoc = tInvLoc;
        GameUIManager.instance.ShowWindow("PIN_InputNum", true, (System.Object)data);

        return true;
    }

    //更新PB背包格子列表
    bool UpdatePBSlotList(INVENTORY.TInventory tInvType, List<PBMsgInvSlot> pbSlotList)
    {
        // Returns false only for a null list; slot updates that fail are ignored, so callers get
        // true whenever a list is given.
        if (pbSlotList == null)
        {
            return false;
        }

        int nCount = pbSlotList.Count;
        for (int i = 0; i < nCount; i++)
        {
            PBMsgInvSlot pbInvSlot = pbSlotList[i];
            if (pbInvSlot == null)
            {
                continue;
            }

            // Null entries are skipped; the others are applied in list order.
            UpdatePBSlot(tInvType, pbInvSlot);
        }

        return true;
    }

    //更新PB背包格子
    bool UpdatePBSlot(INVENTORY.TInventory tInvType, PBMsgInvSlot pbSlot)
    {
        //准备数据
        InvBase inv = null;
        // Same mapping as GetInventory; an unknown inventory type returns false and that slot data
        // is dropped.
        switch (tInvType)
        {
            case INVENTORY.TInventory.enBag:
                {
                    inv = mInvBag;
                    break;
                }
            case INVENTORY.TInventory.enEquipment:
                {
                    inv = mInvEquip;
                    break;
                }
            default:
                break;
        }
        
        if (inv == null)
        {
            return false;
        }
        
        bool bResult = inv.UpdateSlot(pbSlot);
        return bResult;
    }

    //更新物品
    bool UpdatePBItem(PBMsgItem pbItem)
    {
        return true;
    }

    //请求出售物品组
    public void RequireSellItemList(List<Int32> slotList)
    {
        // Sells each listed bag slot's full current quantity in one message; slots with no item
        // object are left out, and nothing is sent if none remain.
        if (slotList == null || slotList.Count <= 0)
        {
            return;
        }

        int nCount = slotList.Count;
        List<PBMsgSlotQuantity> invSlotList = new List<PBMsgSlotQuantity>();
        for (int i = 0; i < nCount; i++)
        {
            int curSlot = slotList[i];
            GameItemSlot item = GetItem(INVENTORY.TInventory.enBag, curSlot);
            if (item == null)
            {
                continue;
            }

            PBMsgSlotQuantity invSlot = new PBMsgSlotQuantity();
            invSlot.inv_type = (int)INVENTORY.TInventory.enBag;
            invSlot.slot = curSlot;
            invSlot.count = item.GetQuantity();
            invSlotList.Add(invSlot);
        }
        if (invSlotList.Count <= 0)
        {
            return;
        }

        T3MsgHandle.MsgItem.SendSellItem(invSlotList);
    }

    //请求出售物品
    public void RequireSellItem(Int32 nSlot, Int32 nQuantity)
    {
        // No checks here: the slot and quantity go to the server as given, always tagged as bag.
        PBMsgSlotQuantity invSlot = new PBMsgSlotQuantity();
        invSlot.inv_type = (int)INVENTORY.TInventory.enBag;
        invSlot.slot = nSlot;
        invSlot.count = nQuantity;

        List<PBMsgSlotQuantity> invSlotList = new List<PBMsgSlotQuantity>();
        invSlotList.Add(invSlot);
        T3MsgHandle.MsgItem.SendSellItem(invSlotList);
    }

    //请求背包信息
    public void RequireInventory()
    {
    }

    //请求背包信息
    public int RequireItemList(List<INVENTORY.TInvLocation> tInvLocList, HandleItemInfo hHandle, ulong charId = 0)
    {
        // Returns the queue ID sent with the request, or -1 if the list is null or the queue
        // refuses the handler. A null handler is replaced by DelegateItemInfo, so the reply
        // becomes an enGEItemInfo event.
        if (tInvLocList == null)
        {
            return -1;
        }

        int nQueID = 0;

        if (mItemRequestQueue == null)
        {
            mItemRequestQueue = new CItemQueue();
        }

        bool bCheck = false;

        if (hHandle == null)
        {
            // The queue entry exists before the request goes out, so it is already there when the
            // reply arrives.
            bCheck = mItemRequestQueue.RequestItem(DelegateItemInfo, out nQueID);
        }
        else
        {
            bCheck = mItemRequestQueue.RequestItem(hHandle, out nQueID);
        }

        if (!bCheck)
        {
            return -1;
        }

        // charId defaults to 0; the queue ID sent here is what OnMsgItemInfo uses to find this
        // handler again.
        T3MsgHandle.MsgItem.SendItemRequest(charId, nQueID, tInvLocList);
        return nQueID;
    }

    //请求背包格子
    public int RequireItem(INVENTORY.TInvLocation tLoc, HandleItemInfo hHandle, ulong charId = 0)
    {
        if (tLoc == null)
        {
            return -1;
        }

        // Wraps the single location into a one-entry list and returns the same queue ID, or -1.
        List<INVENTORY.TInvLocation> tInvLocList = new List<INVENTORY.TInvLocation>();
        tInvLocList.Add(tLoc);

        int queId = RequireItemList(tInvLocList, hHandle, charId);
        return queId;
    }

    /// <summary>
    /// Parameters are added in the order GetItemInfo reads them: return code at 0, sequence ID at
    /// 1, item list at 2.
    /// </summary>
    void DelegateItemInfo(int retCode, int seqID, List<GameItemEx> itemList)
    {
        ClientEvent tEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.enGEItemInfo);
        if (tEvent != null)
        {
            tEvent.AddParameter(retCode);
            tEvent.AddParameter(seqID);
            tEvent.AddParameter(itemList);
        }
    }

    //使用物品
    public void RequireUseItem(Int32 nSlot, Int32 nCount)
    {
        // A negative slot or a count of 0 or less is dropped without sending.
        if (nSlot < 0 || nCount <= 0)
        {
            return;
        }

        T3MsgHandle.MsgItem.SendUseItemEx(nSlot, nCount);
    }

    //请求装备物品(从背包到装备)
    public void RequireEquipItem(Int32 nSlot)
    {
        if (nSlot < 0)
        {
            return;
        }

        // A negative slot is dropped; any other value is sent as given.
        T3MsgHandle.MsgItem.SendEquip(nSlot);
    }

    //请求卸载物品(从装备到背包)
    public void RequireUnEquipItem(Int32 nSlot)
    {
        if (nSlot < 0)
        {
            return;
        }

        // Accepts slots 0 through 22 only; 23 and above return without sending.
        if (nSlot >= 23)
        {
            return;
        }

        T3MsgHandle.MsgItem.SendUnequip(nSlot);
    }

    //收到背包格子改变的消息
    public void OnSlotInform(PBMsgSlotInform inform)
    {
        if (inform == null)
        {
            return;
        }

        // The inventory type is cast from the message's int with no range check; an unknown value
        // makes UpdatePBSlot return false, but the slot-update event below is still raised
        // whenever slot_info is present.
        INVENTORY.TInventory tInvType = (INVENTORY.TInventory)inform.inv_type;
        UpdatePBSlot(tInvType, inform.slot_info);

        if (inform.slot_info != null)
        {
            // The location sent with the event is built from the message, not read back from the
            // inventory.
            INVENTORY.TInvLocation tInvLoc = new INVENTORY.TInvLocation((INVENTORY.TInventory)inform.inv_type, inform.slot_info.slot);

            ClientEvent tEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.enGEItemSlotUpdate);
            if (tEvent != null)
            {
                tEvent.AddParameter(tInvLoc);
            }
        }
    }

    //消息-角色背包信息
    public void OnMsgPlayerInvInfo(PBMsgInvInfoInform pbMsg)
    {
        // Treats the message as a full snapshot: each inventory is cleared before its slots are
        // written from the message. The sorted view is refreshed only after both inventories are
        // filled, and enGEInvInfo is raised last, so listeners see both inventories already
        // filled.
        if (pbMsg == null)
        {
            return;
        }
        
        InvBase tBagInv = GetInventory(INVENTORY.TInventory.enBag);
        if (tBagInv != null)
        {
            tBagInv.Clear();
        }

        UpdatePBSlotList(INVENTORY.TInventory.enBag, pbMsg.bag);

        InvBase tEquitInv = GetInventory(INVENTORY.TInventory.enEquipment);
        if (tEquitInv != null)
        {
            tEquitInv.Clear();
        }

        UpdatePBSlotList(INVENTORY.TInventory.enEquipment, pbMsg.equip);

        if (mSortedBagList != null)
        {
            mSortedBagList.OnItemChanged();
        }

        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.enGEInvInfo);
    }

    //消息-返回物品信息
    public void OnMsgItemInfo(PBMsgItemInfoResponse pbMsg)
    {
        if (pbMsg == null)
        {
            return;
        }

        // A null item_list gives a null list, which is still handed to the callback.
        List<GameItemEx> itemList = LoadItemList(pbMsg.item_list);
        int nSeqID = pbMsg.seq_id;

        if (mItemRequestQueue == null)
        {
            return;
        }

        HandleItemInfo tHandle = null;
        // A match removes the queue entry; an unknown or repeated sequence ID leaves tHandle null,
        // and the reply falls back to DelegateItemInfo. A null queue returns before any callback.
        mItemRequestQueue.OnResponseItem(nSeqID, out tHandle);

        if (tHandle == null)
        {
            // The return code handed on is always 1.
            DelegateItemInfo(1, nSeqID, itemList);
        }
        else
        {
            tHandle(1, nSeqID, itemList);
        }
    }

    //设置新获得的物品格子
    public void SetAddNewItem(ClientEvent eve)
    {
        // Runs on enGEItemAdd, which OnMsgItemAdd raises after writing the slots, so the lookup
        // sees the added items. Items whose sheet has an ItemClass of 0 are not marked as new.
        if (eve == null)
        {
            return;
        }

        PBMsgItemAddInform pbMsg = eve.GetParameter<PBMsgItemAddInform>(0);
        if (pbMsg == null)
        {
            return;
        }

        List<PBMsgInvSlot> tPBInvSlots = pbMsg.item_list;
        if (tPBInvSlots != null)
        {
            for (int i = 0; i < tPBInvSlots.Count; i++)
            {
                PBMsgInvSlot pbInvSlot = tPBInvSlots[i];
                if (pbInvSlot == null)
                {
                    continue;
                }

                // Looks the slot up through the singleton instance; the inventory type comes from
                // the message and the slot number from each entry.
                GameItemSlot tGameItemSlot = Singleton<PlayerInvManager>.GetInstance().GetItem((INVENTORY.TInventory)pbMsg.inv_type, pbInvSlot.slot);
                if (tGameItemSlot == null)
                {
                    continue;
                }

                T3Sheets.ItemSheet sheet = tGameItemSlot.GetSheet();
                if (sheet == null)
                {
                    continue;
                }

                if ((int)sheet.ItemClass == 0)
                {
                    continue;
                }

                tGameItemSlot.SetNewItem(true);
            }
        }
    }

    //消息-背包格子增加
    public void OnMsgItemAdd(PBMsgItemAddInform pbMsg)
    {
        // Writes the added slots, refreshes the sorted view, then raises enGEItemAdd with the same
        // message; a null item list returns early and raises nothing.
        if (pbMsg == null)
        {
            return;
        }

        bool bUpdate = UpdatePBSlotList((INVENTORY.TInventory)pbMsg.inv_type, pbMsg.item_list);
        if (!bUpdate)
        {
            return;
        }

        if (mSortedBagList != null)
        {
            mSortedBagList.OnItemChanged();
        }

        ClientEvent tEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.enGEItemAdd);
        if (tEvent != null)
        {
            tEvent.AddParameter(pbMsg);
        }
    }

    /// <summary>
    /// Runs on enGEItemRemove after OnMsgItemRemove has applied the slots, and clears the new-item
    /// mark on every listed slot that still has an item object.
    /// </summary>
    public void SetRemoveNewItem(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }

        PBMsgItemRemoveInform pbMsg = eve.GetParameter<PBMsgItemRemoveInform>(0);
        if (pbMsg == null)
        {
            return;
        }

        List<PBMsgInvSlot> tPBInvSlots = pbMsg.item_list;
        if (tPBInvSlots != null)
        {
            for (int i = 0; i < tPBInvSlots.Count; i++)
            {
                PBMsgInvSlot pbInvSlot = tPBInvSlots[i];
                if (pbInvSlot == null)
                {
                    continue;
                }

                GameItemSlot tGameItemSlot = Singleton<PlayerInvManager>.GetInstance().GetItem((INVENTORY.TInventory)pbMsg.inv_type, pbInvSlot.slot);
                if (tGameItemSlot == null)
                {
                    continue;
                }

                if (tGameItemSlot.IsNewItem())
                {
                    tGameItemSlot.SetNewItem(false);
                }
            }
        }
    }

    //消息-背包格子删除
    public void OnMsgItemRemove(PBMsgItemRemoveInform pbMsg)
    {
        // Same order as OnMsgItemAdd: apply the slots, refresh the sorted view, then raise
        // enGEItemRemove with the message.
        if (pbMsg == null)
        {
            return;
        }

        bool bUpdate = UpdatePBSlotList((INVENTORY.TInventory)pbMsg.inv_type, pbMsg.item_list);
        if (!bUpdate)
        {
            return;
        }

        if (mSortedBagList != null)
        {
            mSortedBagList.OnItemChanged();
        }

        ClientEvent tEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.enGEItemRemove);
        if (tEvent != null)
        {
            tEvent.AddParameter(pbMsg);
        }
    }

    //消息-背包格子移动
    public void OnMsgItemMove(PBMsgItemMoveInform pbMsg)
    {
        if (pbMsg == null)
        {
            return;
        }

        // Both ends of the move are written before the view refresh and the event, so listeners
        // see the source and destination already updated; an unknown type makes that side's update
        // do nothing.
        UpdatePBSlot((INVENTORY.TInventory)pbMsg.src_inv_type, pbMsg.src_item);
        UpdatePBSlot((INVENTORY.TInventory)pbMsg.dst_inv_type, pbMsg.dsc_item);

        if (mSortedBagList != null)
        {
            mSortedBagList.OnItemChanged();
        }

        // The event follows the direction: equipment to bag raises UnEquip, bag to equipment
        // raises Equip, and any other pair, such as bag to bag, raises Swap.
        GameEventID eveId = GameEventID.enGEItemSwap;

        if (pbMsg.src_inv_type == (int)INVENTORY.TInventory.enEquipment
            && pbMsg.dst_inv_type == (int)INVENTORY.TInventory.enBag)
        {
            eveId = GameEventID.enGEItemUnEquip;
        }

        if (pbMsg.src_inv_type == (int)INVENTORY.TInventory.enBag
            && pbMsg.dst_inv_type == (int)INVENTORY.TInventory.enEquipment)
        {
            eveId = GameEventID.enGEItemEquip;
        }

        ClientEvent tEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(eveId);
        if (tEvent != null)
        {
            tEvent.AddParameter(pbMsg);
        }
    }

    //获得物品信息
    void GetItemInfo(ClientEvent eve)
    {
        // Expects exactly the three parameters DelegateItemInfo adds; only the first item is
        // shown, as a tooltip built with the bag tooltip style.
        if (eve == null || eve.GetParametersCout() != 3)
        {
            return;
        }

        Int32 nRetCode = 0;
        Int32 nSeqID = 0;
        List<GameItemEx> itemList = new List<GameItemEx>();

        eve.GetParameterInt32(ref nRetCode, 0);
        eve.GetParameterInt32(ref nSeqID, 1);
        eve.GetParameter<List<GameItemEx>>(ref itemList, 2);

        if (itemList == null)
        {
            return;
        }

        // An empty list returns without opening a tooltip.
        if (itemList.Count < 1)
        {
            return;
        }

        GameItemEx curItem = itemList[0];
        if (curItem == null)
        {
            return;
        }

        List<GameItemEx.ItemToolTipBlock> CSS = UIItemBase.ItemToolTipCSS.GetInstance().GetBagTPCSS();
        string str = curItem.GetTooltip(CSS);
        UIToolTipManagerEx.GetInstance().OpenToolTip(str, null);
    }

    void GetLinkItemInfo(ClientEvent eve)
    {
        // Reads three string parameters, for character ID, inventory type and slot index, then
        // shows that item's tooltip. Any conversion failure, such as non-numeric text or a value
        // out of range, is caught, and the handler returns without showing anything.
        if (eve == null || eve.GetParametersCout() != 3)
        {
            return;
        }

        UInt64 charID = 0;
        INVENTORY.TInventory type = INVENTORY.TInventory.enInvCount;
        Int32 index = 0;

        try
        {
            string charIDStr = string.Empty;
            string typeStr = string.Empty;
            string indexStr = string.Empty;

            eve.GetParameter<string>(ref charIDStr, 0);
            eve.GetParameter<string>(ref typeStr, 1);
            eve.GetParameter<string>(ref indexStr, 2);

            charID = Convert.ToUInt64(charIDStr);
            // The parsed int is cast to the enum with no range check, so any integer becomes an
            // inventory type value.
            type = (INVENTORY.TInventory)Convert.ToInt32(typeStr);
            index = Convert.ToInt32(indexStr);
        }
        catch (Exception)
        {
            return;
        }

        INVENTORY.TInvLocation item = new INVENTORY.TInvLocation(type, index);
        UIToolTipManagerEx.GetInstance().ShowItemToolTip(UIToolTipManagerEx.TTipPlaceType.enOther, charID, item);
    }

    void OnConfirmUseItemEx(ClientEvent eve) //! 输入商城道具数量确定后
    {
        // Expects exactly two parameters: the chosen count at index 0 and the bag location at
        // index 1. A missing location or a count of 0 or less sends nothing.
        if (eve == null || eve.GetParametersCout() != 2)
        {
            return;
        }

        INVENTORY.TInvLocation data = null;
        Int32 nCount = 0;
        eve.GetParameterInt32(ref nCount, 0);
        eve.GetParameter<INVENTORY.TInvLocation>(ref data, 1);

        if (data == null || nCount <= 0)
            return;

        RequireUseItem(data.Slot, nCount);
    }

    //比较
    private static int CompareSlot(GameItemSlot slotA, GameItemSlot slotB)
    {
        // Orders by GetSortWeight ascending, and a null slot sorts before a non-null one. Example:
        // weights 4 and 9 return -1, so the weight-4 slot comes first.
        if (slotA == null)
        {
            return -1;
        }

        if (slotB == null)
        {
            return 1;
        }

        if (slotA.GetSortWeight() < slotB.GetSortWeight())
        {
            return -1;
        }

        if (slotA.GetSortWeight() == slotB.GetSortWeight())
        {
            return 0;
        }

        return 1;
    }

    //排序列表
    void SortSlotList(ref List<GameItemSlot> slotList)
    {
        if (slotList == null)
        {
            return;
        }

        // List.Sort is not stable, so slots with equal weight may come out in any order.
        slotList.Sort(CompareSlot);
    }

    //克隆
    List<INVENTORY.TInvLocation> CloneList(List<INVENTORY.TInvLocation> oriList)
    {
        // Builds a new list of the same length: null entries stay null at the same index, and
        // every other entry is replaced by its Clone() result.
        if (oriList == null)
        {
            return null;
        }

        List<INVENTORY.TInvLocation> newList = new List<INVENTORY.TInvLocation>();
        int nMax = oriList.Count;
        for (int i = 0; i < oriList.Count; i++)
        {
            INVENTORY.TInvLocation invLoc = oriList[i];
            if (invLoc == null)
            {
                newList.Add(null);
                continue;
            }

            newList.Add(invLoc.Clone());
        }

        return newList;
    }

    //读取列表
    List<GameItemEx> LoadItemList(List<PBMsgItem> pbItemList)
    {
        // Null entries are skipped, so the result can be shorter than the input and its indexes
        // need not match the message's; each item is filled by GameItemEx.LoadFromPB.
        if (pbItemList == null)
        {
            return null;
        }

        List<GameItemEx> itemList = new List<GameItemEx>();
        int nCount = pbItemList.Count;
        for (int i = 0; i < nCount; i++)
        {
            PBMsgItem pbItem = pbItemList[i];
            if (pbItem == null)
            {
                continue;
            }

            GameItemEx item = new GameItemEx();
            item.LoadFromPB(pbItem);

            itemList.Add(item);
        }

        return itemList;
    }

    //过滤-删除列表
    void FilterExcludeList(ref List<INVENTORY.TInvLocation> slotList, List<INVENTORY.TInvLocation> excludeList)
    {
        // Removes in place and advances the index only when an entry is kept, since RemoveAt
        // shifts the next entry into position i; null entries in either list never match. Example:
        // slots [3, 5, 7] with exclude [5] leave [3, 7], with index 1 checked twice.
        if (slotList == null || slotList.Count == 0)
        {
            return;
        }

        if (excludeList == null || excludeList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation check = slotList[i];
            if (check == null)
            {
                i++;
                continue;
            }

            bool bExist = false;
            for (int j = 0; j < excludeList.Count; j++)
            {
                INVENTORY.TInvLocation cur = excludeList[j];
                if (cur == null)
                {
                    continue;
                }

                if (cur.InvType != check.InvType)
                {
                    continue;
                }

                if (cur.Slot != check.Slot)
                {
                    continue;
                }

                bExist = true;
                break;
            }

            if (bExist)
            {
                slotList.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    //过滤-Class
    static void FilterClass(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Keeps entries whose sheet ItemClass equals the parameter; entries with no slot or no
        // sheet are removed. A parameter that can't be unboxed to TItemClass leaves UnKnown as the
        // class to match.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        TItemClass checkClass = TItemClass.UnKnown;
        try
        {
            checkClass = (TItemClass)param;
        }
        catch (System.Exception)
        {
        }
        
        // All the filters below share this loop shape: i advances only when the entry stays,
        // because RemoveAt moves the next entry into index i.
        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            if (sheet.ItemClass != checkClass)
            {
                slotList.RemoveAt(i);
                continue;
            }

            i++;
        }
    }

    //过滤-类型
    static void FilterType(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Keeps entries whose sheet m_ItemType equals the parameter; if the unbox fails, the type
        // matched is UNDEFINED.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        TItemType checkType = TItemType.UNDEFINED;
        try
        {
            checkType = (TItemType)param;
        }
        catch (System.Exception)
        {
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            if (sheet.m_ItemType != checkType)
            {
                slotList.RemoveAt(i);
                continue;
            }

            i++;
        }
    }

    //过滤-表格ID
    static void FilterSheetID(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Keeps entries whose sheetID.ID equals the parameter; sheets without a sheetID are
        // removed, and if the unbox fails, the ID compared is 0.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        UInt32 checkSheetID = 0;
        try
        {
            checkSheetID = (UInt32)param;
        }
        catch (System.Exception)
        {
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null || sheet.sheetID == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            if (sheet.sheetID.ID != checkSheetID)
            {
                slotList.RemoveAt(i);
                continue;
            }

            i++;
        }
    }

    //过滤-表格名字
    static void FilterSheetName(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Keeps entries whose sheetID.Name equals the parameter by string equality; sheets without
        // a sheetID are removed.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        string checkSheetName = string.Empty;
        try
        {
            checkSheetName = (string)param;
        }
        catch (System.Exception)
        {
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null || sheet.sheetID == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            if (sheet.sheetID.Name != checkSheetName)
            {
                slotList.RemoveAt(i);
                continue;
            }

            i++;
        }
    }

    //过滤-角色
    static void FilterRole(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Keeps entries for which sheet.IsRoleFix returns true for the parameter; if the unbox
        // fails, ERole.unknown is checked.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        ERole checkRole = ERole.unknown;
        try
        {
            checkRole = (ERole)param;
        }
        catch (System.Exception)
        {
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            if (!sheet.IsRoleFix(checkRole))
            {
                slotList.RemoveAt(i);
                continue;
            }

            i++;
        }
    }

    //过滤-最低等级
    static void FilterLvMin(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Keeps entries whose userMinLevel is at or above the parameter: with 10, a sheet at level
        // 10 stays and one at level 9 is removed. If the unbox fails, InvaidGameSlot is the
        // threshold.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        int checkLv = PlayerInvManager.InvaidGameSlot;
        try
        {
            checkLv = (int)param;
        }
        catch (System.Exception)
        {
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            if (sheet.userMinLevel < checkLv)
            {
                slotList.RemoveAt(i);
                continue;
            }

            i++;
        }
    }

    //过滤-绑定
    static void FilterBind(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Keeps entries whose IsBind() equals the parameter; only a slot object is needed here,
        // not a sheet. If the unbox fails, the value matched is true.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        bool bCheck = true;
        try
        {
            bCheck = (bool)param;
        }
        catch (System.Exception)
        {
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            if (slotItem.IsBind() != bCheck)
            {
                slotList.RemoveAt(i);
                continue;
            }

            i++;
        }
    }

    //过滤-装备
    static void FilterEquipment(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Never reads its parameter and runs whenever its bit is set, keeping entries whose sheet
        // type ItemTypeSupport.IsEquipment accepts.
        if (slotList == null)
        {
            return;
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            if (!ItemTypeSupport.IsEquipment(sheet.m_ItemType))
            {
                slotList.RemoveAt(i);
                continue;
            }

            i++;
        }
    }

    //过滤-品质列表
    static void FilterClassList(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Keeps entries whose class equals any entry of the list; an empty list removes every
        // entry, while a null parameter or one that is not a List of TItemClass leaves the list
        // unchanged.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        List<TItemClass> classList = param as List<TItemClass>;
        if (classList == null)
        {
            return;
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            //检查是否在允许范围
            bool bCheck = false;
            for (int j = 0; j < classList.Count; j++)
            {
                TItemClass itemClass = classList[j];
                if (sheet.ItemClass != itemClass)
                {
                    continue;
                }

                bCheck = true;
                break;
            }

            if (!bCheck)
            {
                slotList.RemoveAt(i);
                continue;
            }
            else
            {
                i++;
            }
        }
    }

    //过滤-类型列表
    static void FilterTypeList(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Works like FilterClassList but on m_ItemType; an empty type list removes every entry.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        List<Common.TItemType> typeList = param as List<Common.TItemType>;
        if (typeList == null)
        {
            return;
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            //检查是否在允许范围
            bool bCheck = false;
            for (int j = 0; j < typeList.Count; j++)
            {
                TItemType itemType = typeList[j];
                if (sheet.m_ItemType != itemType)
                {
                    continue;
                }

                bCheck = true;
                break;
            }

            if (!bCheck)
            {
                slotList.RemoveAt(i);
                continue;
            }
            else
            {
                i++;
            }
        }
    }

    //过滤-表格ID列表
    static void FilterSheetIDList(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Keeps entries whose sheetID.ID equals any listed ID; sheets without a sheetID are
        // removed, and the parameter must be a List of uint or the list is left unchanged.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        List<uint> sheetIDList = param as List<uint>;
        if (sheetIDList == null)
        {
            return;
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            if (sheet.sheetID == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            uint sheetID = sheet.sheetID.ID;

            //检查是否在允许范围
            bool bCheck = false;
            for (int j = 0; j < sheetIDList.Count; j++)
            {
                uint sheetIDCheck = sheetIDList[j];
                if (sheetID != sheetIDCheck)
                {
                    continue;
                }

                bCheck = true;
                break;
            }

            if (!bCheck)
            {
                slotList.RemoveAt(i);
                continue;
            }
            else
            {
                i++;
            }
        }
    }

    //过滤-表格名字列表
    static void FilterSheetNameList(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Keeps entries whose sheetID.Name equals any listed name by string equality; sheets
        // without a sheetID are removed, and an empty name list removes every entry.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        List<string> sheetNameList = param as List<string>;
        if (sheetNameList == null)
        {
            return;
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            if (sheet.sheetID == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            string sheetName = sheet.sheetID.Name;

            //检查是否在允许范围
            bool bCheck = false;
            for (int j = 0; j < sheetNameList.Count; j++)
            {
                string sheetNameCheck = sheetNameList[j];
                if (sheetName != sheetNameCheck)
                {
                    continue;
                }

                bCheck = true;
                break;
            }

            if (!bCheck)
            {
                slotList.RemoveAt(i);
                continue;
            }
            else
            {
                i++;
            }
        }
    }

    //过滤-角色列表
    static void FilterRoleList(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Keeps entries whose sheet passes IsRoleFix for at least one listed role; an empty role
        // list removes every entry.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        List<ERole> roleList = param as List<ERole>;
        if (roleList == null)
        {
            return;
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            //检查是否在允许范围
            bool bCheck = false;
            for (int j = 0; j < roleList.Count; j++)
            {
                ERole checkRole = roleList[j];
                if (!sheet.IsRoleFix(checkRole))
                {
                    continue;
                }

                bCheck = true;
                break;
            }

            if (!bCheck)
            {
                slotList.RemoveAt(i);
                continue;
            }
            else
            {
                i++;
            }
        }
    }

    //过滤-洗炼等级大于N
    static void FilterVitalizeMin(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Keeps entries whose slot's GetEnchantLv() is at least the parameter; the sheet is only
        // checked for presence. With the Legacy selection's 1, a level of 0 is removed and levels
        // 1 and 3 stay.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        int checkLv = 0;
        try
        {
            checkLv = (int)param;
        }
        catch (System.Exception)
        {
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            if (slotItem.GetEnchantLv() < checkLv)
            {
                slotList.RemoveAt(i);
                continue;
            }
            else
            {
                i++;
            }
        }
    }

    //过滤-洗炼等级小于N
    static void FilterVitalizeMax(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // Keeps entries whose enchant level is at most the parameter; if the unbox fails, the
        // bound is 0, so only levels of 0 or below stay.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        int checkLv = 0;
        try
        {
            checkLv = (int)param;
        }
        catch (System.Exception)
        {
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            if (slotItem.GetEnchantLv() > checkLv)
            {
                slotList.RemoveAt(i);
                continue;
            }
            else
            {
                i++;
            }
        }
    }

    //过滤-是否可以卖
    static void FilterSellAble(ref List<INVENTORY.TInvLocation> slotList, object param)
    {
        // The parameter's value is never read; any non-null value turns the check on, and an entry
        // stays only when its sheet has a sheetID and Saleable is true.
        if (slotList == null)
        {
            return;
        }

        if (param == null)
        {
            return;
        }

        for (int i = 0; i < slotList.Count; )
        {
            INVENTORY.TInvLocation tInvLoc = slotList[i];
            GameItemSlot slotItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (slotItem == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            T3Sheets.ItemSheet sheet = slotItem.GetSheet();
            if (sheet == null || sheet.sheetID == null)
            {
                slotList.RemoveAt(i);
                continue;
            }

            if (!sheet.Saleable)
            {
                slotList.RemoveAt(i);
                continue;
            }

            i++;
        }
    }

    /// <summary>
    /// One pending item-detail request: its queue ID, its callback and the real-time second after
    /// which it counts as timed out.
    /// </summary>
    private class CItemRequest
    {
        /// <summary>
        /// Seconds added to realtimeSinceStartup when a handler is set.
        /// </summary>
        const float mTimeOut = 5;
        HandleItemInfo mHandle;
        int mQueID;
        float mOut;

        public CItemRequest()
        {
            mHandle = null;
            mQueID = 0;
            mOut = 0.0f;
        }

        public void Clear()
        {
            mQueID = 0;
            mHandle = null;
            mOut = 0.0f;
        }

        //检查是否超时
        public bool isTimeOut()
        {
            // Compares against unscaled real time since startup, so changing the game's time scale
            // does not move the deadline; a request that is new or cleared, with mOut at 0,
            // reports timed out as soon as any time has passed.
            float time = Time.realtimeSinceStartup;
            if (mOut < time)
            {
                return true;
            }

            return false;
        }

        //设置
        public bool SetHandle(int nQueID, HandleItemInfo hHandle)
        {
            // Refuses a null handler and leaves the request unchanged; otherwise records the ID
            // and handler and sets the deadline mTimeOut seconds from now.
            if (hHandle == null)
            {
                return false;
            }

            mQueID = nQueID;
            mHandle = hHandle;
            mOut = Time.realtimeSinceStartup + mTimeOut;
            return true;
        }

        //获取
        public HandleItemInfo GetHandle()
        {
            return mHandle;
        }

        public int GetQueID()
        {
            return mQueID;
        }
    }

    /// <summary>
    /// Pending requests in the order they were made; IDs start at 1 and each request takes the next
    /// number.
    /// </summary>
    private class CItemQueue
    {
        List<CItemRequest> mItemRequestList;                             //请求列表
        int mNextQueID;                                                                 //下一个队列ID

        public CItemQueue()
        {
            mItemRequestList = new List<CItemRequest>();
            mNextQueID = 1;
        }

        //清空
        public void Clear()
        {
        }

        public void Update()
        {
        }

        //获取下一个QueueID
        int GetNextQueID()
        {
            // Post-increment: the first call returns 1 and leaves 2 for the next, so 0 is never
            // issued and can't be mistaken for the 0 that RequestItem reports on failure.
            return mNextQueID++;
        }

        //请求
        public bool RequestItem(HandleItemInfo hHandle, out int rOutQueID)
        {
            // A null handler gives 0 and false; on success the request is appended and its new ID
            // returned.
            rOutQueID = 0;

            if (hHandle == null)
            {
                return false;
            }

            int nQueID = GetNextQueID();

            CItemRequest tReq = new CItemRequest();
            if (!tReq.SetHandle(nQueID, hHandle))
            {
                return false;
            }

            mItemRequestList.Add(tReq);
            rOutQueID = nQueID;
            return true;
        }

        //收到回包
        public bool OnResponseItem(int queID, out HandleItemInfo hHandle)
        {
            // Searches from the front for the first entry with the ID; a match is cleared and
            // removed, so a repeated reply finds nothing, and the method returns true with its
            // handler. No match returns false with a null handler.
            hHandle = null;

            int nCount = mItemRequestList.Count;
            for (int i = 0; i < nCount; i++)
            {
                CItemRequest cur = mItemRequestList[i];
                if (cur == null)
                {
                    continue;
                }

                if (cur.GetQueID() != queID)
                {
                    continue;
                }

                hHandle = cur.GetHandle();

                cur.Clear();
                mItemRequestList.RemoveAt(i);
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Holds one parameter object per filter index plus the combined filter-bit type; GetSortedList
    /// reads index i only when bit i of mType is set.
    /// </summary>
    public class CItemFilterParam
    {
        public TItemFilterType mType;

        object[] mParamList;

        public CItemFilterParam(int nSize)
        {
            // A size of 0 or less leaves mParamList null, after which SetParam returns false and
            // GetParam returns null.
            if (nSize > 0)
            {
                mParamList = new object[nSize];
            }
            mType = TItemFilterType.enEmpty;
        }

        //设置参数
        public bool SetParam(TItemFilterType tType, object param)
        {
            if (mParamList == null)
            {
                return false;
            }

            // Stores the same object at every index whose bit is set in tType, so a combined type
            // gives all its filters one shared value: with bits 1 and 3 set, indexes 1 and 3 both
            // get param. Bits at or above the array length are ignored.
            int nCount = mParamList.Length;
            for (int i = 0; i < nCount; i++)
            {
                ulong cur = (ulong)tType;
                ulong curFlag = (ulong)1 << i;
                if ((cur & curFlag) == 0)
                {
                    continue;
                }

                mParamList[i] = param;
            }

            return true;
        }

        //获取参数
        public object GetParam(int nIndex)
        {
            if (mParamList == null)
            {
                return null;
            }

            int nParamSize = mParamList.Length;
            // An out-of-range index returns null instead of throwing.
            if (nIndex < 0 || nIndex >= nParamSize)
            {
                return null;
            }

            return mParamList[nIndex];
        }

        public void Clear()
        {
            // Nulls every parameter but leaves mType unchanged; GetFilterParam sets the type right
            // after calling this.
            if (mParamList == null)
            {
                return;
            }

            int nCount = mParamList.Length;
            for (int i = 0; i < nCount; i++)
            {
                mParamList[i] = null;
            }
        }
    }
}
