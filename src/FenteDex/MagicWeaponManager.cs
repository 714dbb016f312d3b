/*
 * Keeps the client copy of the player's magic weapons, read from the server database tree, and
 * builds the filtered lists that the pet screens pick from. Init clears all state, then Load finds
 * the MAGIC_WEAPON branch, its ACTIVE_ID and CUR_LIMIT leaves, and builds one MagicWeapon per
 * numbered child branch. The active id and the capacity are read from those leaves on each call,
 * not cached. Most queries walk mMagicWeapons by index up to MaxMagicWeaponCount, so they need
 * Load to have run, and they treat id 0 as an empty slot. Event handlers forward swallow
 * confirmations and borrow timeouts to the server, and borrowed offline weapons are decoded from a
 * server stream.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region PetBag Use

namespace FenteDex
{
    class MagicWeaponManager : Singleton<MagicWeaponManager>
    {
        public const byte MaxViceMWCount = 6;
        public const byte MaxResolveMWCount = 8;

        public List<TOfflineMW> mOffLineMWList = new List<TOfflineMW>();        //借宠针对于他人的法宝列表
        //玩家法宝相关

        public Common.TMWSelectMode mMWSelectMode = Common.TMWSelectMode.Active;
        /// <summary>
        /// 0 means no tooltip weapon, and GetToolTipMagicWeapon then returns null without
        /// searching.
        /// </summary>
        public UInt64 mToolTipId = 0;
        public int[] mPropertyPrevie = new int[5];
        public byte mLevelPreview = 0;
        public Int64 mPreViewExp = 0;
        public Int64 mPreViewMaxExp = 0;
        public int mPreViewMoneyNeed = 0;

        int[] mProperty = new int[5];
        
        UInt32 mSheetId = 0;        
        /// <summary>
        /// Weapon currently chosen for feeding: trySwallow sends this id, and GetFreeMWCountBySheet
        /// leaves it out of its count.
        /// </summary>
        public UInt64 mSelcetMWId = 0;
        public List<UInt64> mSelectMWIdList;
        
        public static int MaxMagicWeaponCount = ZenraLix.DBNodeCount.MAGIC_WEAPON__COUNT;    //最大的法宝数量

        /// <summary>
        /// One entry per database slot, empty slots with id 0 included, sorted once at the end of
        /// Load; the index loops below need at least MaxMagicWeaponCount entries, so they must not
        /// run after Clear until Load refills it.
        /// </summary>
        public List<MagicWeapon> mMagicWeapons = new List<MagicWeapon>();

        /// <summary>
        /// Both leaf handles stay 0 until Load looks them up, and Clear sets them back to 0.
        /// </summary>
        int mActiveLeaf = 0;                    //当前Active的法宝的数据所在的树节点
        int mCapacityLeaf = 0;                  //当前拥有法宝上限所在的树节点

        // Observer
        CommonObserver mActiveObserver = new CommonObserver();                      //当前Active法宝ID的改变后的通知类对象

        /// <summary>
        /// Clear runs first and removes the two handlers before they are added again, then Load
        /// rebuilds the weapon list from the database tree.
        /// </summary>
        public void Init()
        {            
            Clear();
            Load();
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEBorrowPetTimeOut, OnRKSError);
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GENBItemSwallow, OnConfirmSwallowItem);
        }

        /// <summary>
        /// Unregisters both handlers, zeroes the preview and selection fields, empties the weapon
        /// list and every cached selection list, and resets the leaf handles, so weapon queries
        /// need a new Load afterwards.
        /// </summary>
        public void Clear()
        {
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEBorrowPetTimeOut, OnRKSError);
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GENBItemSwallow, OnConfirmSwallowItem);
            mOffLineMWList.Clear();

            mMWSelectMode = Common.TMWSelectMode.Active;
            mToolTipId = 0;

            mPropertyPrevie.Initialize();
            mLevelPreview = 0;
            mPreViewExp = 0;
            mPreViewMaxExp = 0;
            mPreViewMoneyNeed = 0;

            mProperty.Initialize();
            mSheetId = 0;
            mSelcetMWId = 0;
            
            mMagicWeapons.Clear();

            mActiveLeaf = 0;
            mCapacityLeaf = 0;

            mAutoSelectMWList.Clear();
            mSelectDeputyList.Clear();
            mSwollowSelectList.Clear();
            mResolveSelectList.Clear();
            mActiveSelectList.Clear();
        }

        public void FlushQualityIcon(T3Sheets.MagicWeaponSheet sheet, SimpleIcon qualityIcon)
        {
            // The sheet stores quality one above the matching TItemClass value, so it is
            // decremented before the switch; for example, a stored value of Blue + 1 becomes Blue
            // and selects Quality_b_01.
            Common.TItemClass quality = (Common.TItemClass)sheet.GetQuality();
            quality--;
            string Name = string.Empty;
            switch (quality)
            {
                case Common.TItemClass.White:
                    Name = string.Empty; break;
                case Common.TItemClass.Green:
                    Name = "Quality_g_01"; break;
                case Common.TItemClass.Blue:
                    Name = "Quality_b_01"; break;
                case Common.TItemClass.Purple:
                    Name = "Quality_p_01"; break;
                case Common.TItemClass.Orange:
                    Name = "Quality_o_01"; break;
                default:
                    Name = string.Empty; break;
            }
            // White and unknown qualities still reach SetIcon, with an empty sprite name.
            if (qualityIcon != null)
                qualityIcon.SetIcon("icon_ui_7", Name);
        }

        void Load()
        {
            // One builder is reused for every slot name: its length is reset to 0 before each
            // index is written.
            System.Text.StringBuilderEx branchName = new System.Text.StringBuilderEx(32);
            int weaponBranch = RSingleton<ZenraLix.DBRoot>.GetInstance().GetServerDBBranch("MAGIC_WEAPON");
            mActiveLeaf = RSingleton<ZenraLix.DBRoot>.GetInstance().FindLeaf(weaponBranch, "ACTIVE_ID");
            // The observer is attached to the ACTIVE_ID leaf, and its callback turns each change
            // into a GEUIActiveMagicWeaponChanged event through UpdateActiveMagicWeapon.
            RSingleton<ZenraLix.DBRoot>.GetInstance().AddLeafObserver(mActiveLeaf, mActiveObserver);
            mActiveObserver.OnUpdateChanges = UpdateActiveMagicWeapon;
            mCapacityLeaf = RSingleton<ZenraLix.DBRoot>.GetInstance().FindLeaf(weaponBranch, "CUR_LIMIT");
            // Child branches are named by slot index, "0" up to MaxMagicWeaponCount - 1. Each one
            // becomes a MagicWeapon bound to that branch, whether or not the slot holds a weapon.
            for (byte i = 0; i < MaxMagicWeaponCount; i++)
            {
                branchName.Length = 0;
                branchName.AppendFormat("{0}", i.ToString());
                int itemBranch = RSingleton<ZenraLix.DBRoot>.GetInstance().GetBranch(weaponBranch, branchName.ToString());
                MagicWeapon weapon = new MagicWeapon();
                weapon.Build(i, itemBranch);
                mMagicWeapons.Add(weapon);
            }
            // Sorted by MagicWeapon's own ordering, so a list index need not equal the slot number
            // passed to Build.
            mMagicWeapons.Sort();
        }

        /// <summary>
        /// Unknown id or missing sheet gives CannotAdvance. Below the sheet's max level gives
        /// CanSwallow. At max level, a weapon whose sheet names an advance sheet gives CanAdvance,
        /// and one with an empty advance sheet gives CannotAdvance.
        /// </summary>
        public Common.TMagicWeaponState GetMagicWeaponState(UInt64 magicWeaponId)
        {
            MagicWeapon temp = GetMagicWeapnById(magicWeaponId);
            if (temp == null)
            {
                return Common.TMagicWeaponState.CannotAdvance;
            }

            T3Sheets.MagicWeaponSheet msheet = temp.GetSheet();
            if (msheet == null)
            {
                return Common.TMagicWeaponState.CannotAdvance;
            }

            if (temp.GetLevel() < msheet.GetMaxLevel())
            {
                return Common.TMagicWeaponState.CanSwallow;
            }

            if (string.IsNullOrEmpty(msheet.GetAdvanceSheet()))
            {
                return Common.TMagicWeaponState.CannotAdvance;
            }
            else
            {
                return Common.TMagicWeaponState.CanAdvance;
            }
        }

        /// <summary>
        /// Sends the selected weapon id together with the food ids currently chosen in
        /// PetUpGradePanel.
        /// </summary>
        public void trySwallow()
        {
            T3MsgHandle.MsgMagicWeapon.SendTrySwallow(mSelcetMWId, PetUpGradePanel.mFoodIds);
        }

        /// <summary>
        /// Counts the slots whose id is not 0, so the result is the number of owned weapons, not
        /// the number of slots.
        /// </summary>
        public UInt32 GetMagicWeaponCount()
        {
            UInt32 result = 0;
            for (int i = 0; i < MaxMagicWeaponCount; i++)
            {
                if (mMagicWeapons[i].GetId() != 0)
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// The leaf holds a 64-bit value, and the cast keeps only its low 32 bits.
        /// </summary>
        public UInt32 GetCapacity()
        {
            return (UInt32)RSingleton<ZenraLix.DBRoot>.GetInstance().GetValue64(mCapacityLeaf);
        }
                
        /// <summary>
        /// Id 0 returns null at once, so empty slots can never match. Otherwise a linear scan
        /// returns the first weapon with that id.
        /// </summary>
        public MagicWeapon GetMagicWeapnById(UInt64 id)
        {
            if (id == 0)
            {
                return null;
            }
            for (int i = 0; i < MaxMagicWeaponCount; i++)
            {
                if (mMagicWeapons[i].GetId() == id)
                {
                    return mMagicWeapons[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The active id is read from the ACTIVE_ID leaf on every call, so the result follows
        /// server updates without any refresh step.
        /// </summary>
        public MagicWeapon GetActiveMagicWeapon()
        {
            UInt64 id = GetActiveMagicWeaponId();
            return GetMagicWeapnById(id);
        }

        public MagicWeapon GetToolTipMagicWeapon()
        {
            if (mToolTipId == 0)
            {
                return null;
            }

            return GetMagicWeapnById(mToolTipId);
        }

        public UInt64 GetActiveMagicWeaponId()
        {
            return (UInt64)RSingleton<ZenraLix.DBRoot>.GetInstance().GetValue64(mActiveLeaf);
        }

        /// <summary>
        /// Counts weapons of one sheet that are neither active nor selected; for example, three
        /// weapons of that sheet, one of them active, give 2.
        /// </summary>
        public uint GetFreeMWCountBySheet(uint sheetId)
        {
            uint freeMWCount = 0;
            for (int i = 0; i < MaxMagicWeaponCount; i++)
            {
                if (mMagicWeapons[i].GetSheetID() == sheetId && mMagicWeapons[i].GetId() != GetActiveMagicWeaponId() && mMagicWeapons[i].GetId() != mSelcetMWId)
                {
                    freeMWCount++;
                }
            }
            return freeMWCount;
        }

        #region 借法相关
        /// <summary>
        /// Runs on a borrow timeout. If a borrow request is still pending, it enters the current
        /// dungeon with both extra arguments 0 and clears the pending flag.
        /// </summary>
        void OnRKSError(ClientEvent eve)
        {
            if (T3MsgHandle.MsgMagicWeapon.mWaitingForHelpRequest)
            {
                T3MsgHandle.MsgDungeon.SendEnterDungeon(DungeonManager.GetInstance().GetCurrentDungeonDetail().StaticSheet.sheetID.ID, 0, 0);
                T3MsgHandle.MsgMagicWeapon.mWaitingForHelpRequest = false;
            }
        }

        /// <summary>
        /// Expects exactly two parameters: an Int32 quantity at index 0 and an inventory location
        /// at index 1. Any other shape, a null location or a quantity of 0 or less sends nothing.
        /// </summary>
        void OnConfirmSwallowItem(ClientEvent eve)
        {
            if (eve == null || eve.GetParametersCout() != 2)
                return;
            INVENTORY.TInvLocation loc = null;
            Int32 num = 0;
            eve.GetParameterInt32(ref num, 0);
            eve.GetParameter<INVENTORY.TInvLocation>(ref loc, 1);
            if (loc == null || num <= 0)
                return;
            T3MsgHandle.MsgItem.SendSwallowItem((UInt16)loc.InvType, loc.Slot, (UInt32)num);
        }
        
        void UpdateActiveMagicWeapon()
        {
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEUIActiveMagicWeaponChanged);
        }

        //生成整个的OffLineMagicWeapon数据
        public void BuildFakeMWListEx(ref ZenraLix.BitMemStream impulse)
        {
            // Stream layout is an Int32 count followed by that many TOfflineMW records.
            mOffLineMWList.Clear();
            Int32 count = 0;

            impulse.Serial(ref count);

            // With no weapons to offer, the borrow window is skipped and the dungeon entry request
            // is sent straight away.
            if (count == 0)     // 没有法宝
            {
                //发送实际进入副本的请求
                T3MsgHandle.MsgDungeon.SendEnterDungeon(DungeonManager.GetInstance().GetCurrentDungeonDetail().StaticSheet.sheetID.ID, 0, 0);
            }
            else
            {
                // A negative count reads no records but still opens the borrow window, with an
                // empty list.
                for (int i = 0; i < count; i++)
                {
                    TOfflineMW mWeapon = new TOfflineMW();
                    mWeapon.SerialEx(ref impulse);
                    mOffLineMWList.Add(mWeapon);
                }
                GameUIManager.instance.ShowWindow("PBP_BorrowPet");
            }
        }
        #endregion
        /// <summary>
        /// Returns the array itself, so a caller that writes to it changes this manager's copy.
        /// </summary>
        public int[] getProperty()
        {
            return mProperty;
        }

        public UInt32 getSheetId()
        {
            return mSheetId;
        }

        public List<TOfflineMW> getOffLineWM()
        {
            if (mOffLineMWList == null)
                return null;
            return mOffLineMWList;
        }

        public float mLastSpeedTime = -0.3f;
        public float mMinDeltaTime = Setting.PetAutoSelectProtectTime;

        /// <summary>
        /// Every call returns this same list instance and refills it first, so a list held from an
        /// earlier call changes on the next call.
        /// </summary>
        List<MagicWeapon> mAutoSelectMWList = new List<MagicWeapon>();
        public List<MagicWeapon> GetAutoSelectMagicWeaponList()
        {
            mAutoSelectMWList.Clear();
            for (int i = 0; i < MaxMagicWeaponCount; i++)
            {
                if (IsRightSelect(mMagicWeapons[i]))
                {
                    mAutoSelectMWList.Add(mMagicWeapons[i]);
                }
            }
            return mAutoSelectMWList;
        }

        /// <summary>
        /// A weapon is auto-selected only when all of these hold: it is not null or active, its
        /// quality equals Setting.PetAutoQuality, its level is below Setting.PetAutoSelectLevel,
        /// its id is not 0, it is not the pet-house pet, it is not the pet being upgraded, and it
        /// is not a deputy in the formation.
        /// </summary>
        public bool IsRightSelect(MagicWeapon mw)
        {
            if (mw != null)
            {
                return mw != GetActiveMagicWeapon()
                    && (int)mw.GetQuality() == Setting.PetAutoQuality
                    && mw.GetLevel() < Setting.PetAutoSelectLevel
                    && mw.GetId() != 0
                    && mw.GetId() != PetHouseManager.Instance.PetId
                    && mw.GetId() != PetUpGradePanel.mSelectPetId
                    && !FormationManager.GetInstance().IsDeputyPet(mw.GetId());
            }
            else
            {
                return false;
            }
        }

        List<MagicWeapon> mSelectDeputyList = new List<MagicWeapon>();
        public List<MagicWeapon> GetSelectDeputyMagicWeaponList()
        {
            mSelectDeputyList.Clear();
            // Ids of every pet in the current formation's member list; a null formation or member
            // list leaves it empty, and then nothing is excluded here.
            List<UInt64> mTbIdList = new List<ulong>();
            var curData = FormationManager.GetInstance().GetCurFormation();
            if (curData != null)
            {
                List<PetMemberInfo> memberlist = curData.GetPetMemberList();
                if (memberlist != null)
                {
                    foreach (PetMemberInfo memberInfo in memberlist)
                    {
                        mTbIdList.Add(memberInfo.PetId);
                    }
                }                
            }

            for (int i = 0; i < MaxMagicWeaponCount; i++)
            {
                MagicWeapon mw = mMagicWeapons[i];
                if (mw.GetId() == 0 
                    || mw == GetActiveMagicWeapon()
                    || mTbIdList.Contains(mw.GetId()))
                {
                    continue;
                }
                mSelectDeputyList.Add(mw);
            }

            // Ascending by score, so the lowest-scoring weapon comes first. List.Sort is not
            // stable, so the order of weapons with equal scores is not kept.
            mSelectDeputyList.Sort(DeputyComparer);
            return mSelectDeputyList;
        }

        /// <summary>
        /// Ascending score order for List.Sort: -1, 1 or 0.
        /// </summary>
        int DeputyComparer(MagicWeapon x, MagicWeapon y)
        {
            if (x.GetScore() < y.GetScore())
                return -1;
            if (x.GetScore() > y.GetScore())
                return 1;
            return 0;
        }


        List<MagicWeapon> mSwollowSelectList = new List<MagicWeapon>();
        /// <summary>
        /// Offers weapons as food. It skips the pet being upgraded, deputies, the active weapon and
        /// any id already in PetUpGradePanel.mFoodIds, and returns the same reused list each time.
        /// </summary>
        public List<MagicWeapon> GetSwollowSelectMagicWeaponList()
        {
            mSwollowSelectList.Clear();
            for (int i = 0; i < MaxMagicWeaponCount; i++)
            {
                MagicWeapon mw = mMagicWeapons[i];
                if (mw.GetId() == PetUpGradePanel.mSelectPetId)
                {
                    continue;
                }
                if (FormationManager.GetInstance().IsDeputyPet(mw.GetId())
                    || mw == GetActiveMagicWeapon())
                {
                    continue;
                }
                bool isSelected = false;
                for (int j = 0; j < PetUpGradePanel.mFoodIds.Length; j++)
                {
                    if (PetUpGradePanel.mFoodIds[j] == mw.GetId())
                    {
                        isSelected = true;
                        break;
                    }
                }
                if (isSelected)
                    continue;
                mSwollowSelectList.Add(mw);
            }
            return mSwollowSelectList;
        }

        List<MagicWeapon> mResolveSelectList = new List<MagicWeapon>();
        public List<MagicWeapon> GetResolveSelectMagicWeaponList()
        {
            mResolveSelectList.Clear();
            for (int i = 0; i < MaxMagicWeaponCount; i++)
            {
                MagicWeapon mw = mMagicWeapons[i];
                if (mw.GetId() == 0 
                    || mw == GetActiveMagicWeapon())
                {
                    continue;
                }

                if (FormationManager.GetInstance().IsDeputyPet(mw.GetId()))
                {
                    continue;
                }

                T3Sheets.MagicWeaponSheet sheet = mw.GetSheet();
                // Only a sheet that exists and has ResolveFlag false excludes a weapon; a weapon
                // with no sheet stays in the list.
                if (sheet != null && sheet.ResolveFlag() == false)
                {
                    continue;
                }
                mResolveSelectList.Add(mw);
            }
            // Second pass drops weapons already chosen in PetResolvePanel.mFoodIds.
            for (int i = 0; i < mResolveSelectList.Count; i++)
            {
                for (int j = 0; j < PetResolvePanel.mFoodIds.Length; j++)
                {
                    if (mResolveSelectList[i].GetId() == PetResolvePanel.mFoodIds[j])
                    {
                        mResolveSelectList.RemoveAt(i);
                        // Stepping i back after RemoveAt makes the loop check the element that
                        // moved into the freed index.
                        i--;
                        break;
                    }
                }
            }
            return mResolveSelectList;
        }

        List<MagicWeapon> mActiveSelectList = new List<MagicWeapon>();
        /// <summary>
        /// Lists non-empty weapons that are neither active nor deputies, and reuses the same list
        /// instance on each call.
        /// </summary>
        public List<MagicWeapon> GetSelectActiveMagicWeaponList()
        {
            mActiveSelectList.Clear();
            for (int i = 0; i < MaxMagicWeaponCount; i++)
            {
                MagicWeapon mw = mMagicWeapons[i];
                if (mw.GetId() == 0 
                    || mw == GetActiveMagicWeapon()
                    || FormationManager.GetInstance().IsDeputyPet(mw.GetId()))
                {
                    continue;
                }
                mActiveSelectList.Add(mw);
            }
            return mActiveSelectList;
        }

        /// <summary>
        /// Unlike the other list builders, this allocates a new list on each call and filters out
        /// only empty slots.
        /// </summary>
        public List<MagicWeapon> GetSelectOhterMagicWeaponList()
        {
            List<MagicWeapon> mOtherMWList = new List<MagicWeapon>();
            for (int i = 0; i < MaxMagicWeaponCount; i++)
            {
                MagicWeapon mw = mMagicWeapons[i];
                if (mw.GetId() == 0)
                {
                    continue;
                }
                mOtherMWList.Add(mw);
            }
            return mOtherMWList;
        }

        // 分解法宝后主控封包包回来的函数
        public void ResolveReuslt(ref ZenraLix.BitMemStream impulse)
        {
            // The stream argument is not read; only the resolve-result event is raised.
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEResolvePetResult);
        }

        /// <summary>
        /// Returns the item sheet's swallow cost for the item at that location, or 0 when the
        /// location holds no item or the item has no sheet.
        /// </summary>
        public int GetResolveItemCost(INVENTORY.TInvLocation tInvLoc)
        {
            GameItemSlot tItem = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
            if (tItem == null)
            {
                return 0;
            }
            T3Sheets.ItemSheet sheet = tItem.GetSheet();
            if (sheet == null)
            {
                return 0;
            }
            return sheet.mSwallowCost;
        }

        public ConsignNBInputPanel.ItemNBInputParam mInputParam;
        /// <summary>
        /// Opens the number-input window with mInputParam; nothing happens while it is null.
        /// </summary>
        public void OnRealSwallow()
        {
            if (mInputParam == null)
            {
                return;
            }
            GameUIManager.instance.ShowWindow("PIN_InputNum", true, mInputParam);
        }
    }
}
#endregion
