/*
 * Owns the list of shortcut entries built from the server database's SHORTCUT branch and routes
 * slot-level notifications to the matching entry. Init clears the list and reloads it. Load builds
 * one Shortcut per existing child branch, wires observers on the two world-boss buff price leaves
 * and raises GEShortcutDBInitFinish. Skill cooldown, cost and special-effect calls find a phrase
 * entry by slot and call its delegates or raise an event. Changes to shortcut contents go to the
 * server through MsgShortcut and reach the list only when the database branch updates.
 */
using System;
using System.Collections.Generic;
using ZenraLix;
using T3Sheets;
using Common;
using T3MsgHandle;
using UnityEngine;
using FenteDex;

namespace FenteDex
{
    public class ShortcutManager : Singleton<ShortcutManager>
    {
        /// <summary>
        /// Written by Shortcut.UpdateChanges whenever an item entry's slot is one of the special
        /// HP, MP or HP/MP parameters.
        /// </summary>
        public short mHpNum = 0;
        public short mMpNum = 0;
        public short mHpMpNum = 0;

        private List<Shortcut> mShortcutList = new List<Shortcut>();
        private int mHonorBuffPrice;
        /// <summary>
        /// Leaf handles found in Load; the price values themselves arrive in mHonorBuffValue and
        /// mBlueBuffValue.
        /// </summary>
        private int mBlueBuffPrice;

        public long mHonorBuffValue = 0;
        public long mBlueBuffValue = 0;

        ObserverWithValue mHonorBuffPriceObserver = new ObserverWithValue();
        ObserverWithValue mBlueBuffPriceObserver = new ObserverWithValue();

        public ShortcutManager() { }

        public List<Shortcut> ShortcutList
        {
            get { return this.mShortcutList; }
        }

        /// <summary>
        /// ctime is the elapsed time taken off each item entry's cooldown. For example, 1.5 with
        /// ctime 0.4 becomes 1.1; a later 0.3 with ctime 0.4 is clamped to 0. Phrase entries are
        /// skipped.
        /// </summary>
        public void OnUpdate(float ctime)
        {
            for( int i = 0, icount = mShortcutList.Count; i < icount; ++i )
            {
                Shortcut shortcut = mShortcutList[i];
                if (shortcut == null || shortcut.ShortcutType != EntitySheet.SheetType.Item)
                {
                    continue;
                }
                if (shortcut.ItemCDTime != 0f)
                {
                    float remainTime = shortcut.ItemCDTime - ctime;
                    if (remainTime > 0f)
                    {
                        shortcut.ItemCDTime = remainTime;
                    }
                    else
                    {
                        shortcut.ItemCDTime = 0f;
                    }
                }
            }
        }

        /// <summary>
        /// If the SHORTCUT branch is invalid, Load returns before clearing the list and raises no
        /// init-finished event.
        /// </summary>
        private void Load()
        {
            int branch = DBRoot.GetInstance().GetServerDBBranch( "SHORTCUT" );
		    if( !DBRoot.CheckBranchNode(branch) )
			    return;
		
		    mShortcutList.Clear();
		
		    // Missing child branches are skipped, so a list position matches the child number only
		    // when there are no gaps. ShortcutIndex keeps the real child number.
		    for( int i = 0; i < DBNodeCount.SHORTCUT__COUNT; ++i )
		    {
                int shortcutBranch = DBRoot.GetInstance().GetBranch( branch, i.ToString() );
			    if ( DBRoot.CheckBranchNode(shortcutBranch) )
			    {
				    Shortcut shortcut = new Shortcut();
				    shortcut.Build( shortcutBranch, i );
				    mShortcutList.Add( shortcut ); 
			    }
		    }
            int buffPriceBranch = DBRoot.GetInstance().GetServerDBBranch("WORLDBOSS_BUFF_PRICE");
            if (DBRoot.CheckBranchNode(buffPriceBranch))
            {
                mHonorBuffPrice = DBRoot.GetInstance().FindLeaf(buffPriceBranch, "HONOR_BUFF");
                mBlueBuffPrice = DBRoot.GetInstance().FindLeaf(buffPriceBranch, "BLUE_BUFF");
                // Each observer is attached before its callback is set.
                DBRoot.GetInstance().AddLeafObserver(mHonorBuffPrice, mHonorBuffPriceObserver);
                mHonorBuffPriceObserver.OnUpdateChanges = OnUpdateHonorBuffPrice;
                DBRoot.GetInstance().AddLeafObserver(mBlueBuffPrice, mBlueBuffPriceObserver);
                mBlueBuffPriceObserver.OnUpdateChanges = OnUpdateBlueBuffPrice;
            }

            // Raised once the list is built, whether or not the buff price branch exists.
            ClientEventManager.GetInstance().AddEvent(GameEventID.GEShortcutDBInitFinish);
        }
        private void OnUpdateHonorBuffPrice(long newValue, long oldValue)
        {
            this.mHonorBuffValue = newValue;
            ClientEventManager.GetInstance().AddEvent(GameEventID.GEHONORBUFFPRICE);
        }
        private void OnUpdateBlueBuffPrice(long newValue, long oldValue)
        {
            this.mBlueBuffValue = newValue;
            // Only the blue buff event carries the new value as a parameter; the honor event
            // carries none.
            ClientEvent e = ClientEventManager.GetInstance().AddEvent(GameEventID.GEBLUEBUFFPRICE);
            if (e != null)
            {
                e.SetID(GameEventID.GEBLUEBUFFPRICE);
                e.AddParameter(newValue);
            }
         
        }

        /// <summary>
        /// Clearing first means the list is emptied even when Load returns early on a missing
        /// branch.
        /// </summary>
        public void Init()
        {
            Clear();
            Load();
        }

        public void Free()
        {
            Clear();
        }

        public void Clear()
        {
            if (mShortcutList != null)
            {
                mShortcutList.Clear();
            }
        }

        /// <summary>
        /// Returns false when the PSB_SkillBar window is not found as a UISkillBar. Otherwise it
        /// sets run-spring on every non-null button and returns true.
        /// </summary>
        public bool OpenShortCut(bool bOpen)
        {
            GameUIPanelBase GameUI = GameUIManager.instance.GetWindow("PSB_SkillBar");
            UISkillBar pSkillBar = GameUI as UISkillBar;
            if (null == pSkillBar)
            {
                return false;
            }
            if (null != pSkillBar.shortcutButtons)
            {
                for(int i=0 ;i < pSkillBar.shortcutButtons.Length; i++)
                {
                    if (null != pSkillBar.shortcutButtons[i])
                    {
                        pSkillBar.shortcutButtons[i].SetRunSpring(bOpen);
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// index is a list position, not a database child number. The method returns null when
        /// index is out of range.
        /// </summary>
        public Shortcut GetShotcut(int index)
        {
            if (index >= 0 && mShortcutList != null && index < mShortcutList.Count)
            {
                return mShortcutList[index];
            }
            return null;
        }

        /// <summary>
        /// Only skills can be placed. The request names destIndex as the shortcut and srcIndex as
        /// the phrase slot. The byte cast wraps indices above 255, and the ushort cast wraps slots
        /// above 65535.
        /// </summary>
        public void OnReplace(TInventory srcGridType, int srcIndex, TInventory destGridType, int destIndex)
        {
            if (srcGridType == TInventory.SkillList)
            {
                Phrase phrase = PhraseManager.GetInstance().GetPhraseBySlot(srcIndex);
                if (phrase != null)
                {
                    MsgShortcut.SendUpdateShortcut( (byte)(destIndex), 0, (byte)TUpdateShortcut.USC_UPDATE, (UInt32)phrase.SheetID, (ushort)(srcIndex) );
                }
            }
            else
            {
                UnityEngine.Debug.LogError("Only skill list can put into shortcut");
            }
        }

        /// <summary>
        /// Sends a clear request for the shortcut at index, with zero sheet and slot. The inventory
        /// argument is not sent.
        /// </summary>
        public void OnDiscard(TInventory inventory, int index)
        {
            MsgShortcut.SendUpdateShortcut((byte)index, 0, (byte)TUpdateShortcut.USC_CLEAR, 0, 0);
        }

        //仅设置CD的相关信息， 时间tick在外部
        public void SetPhraseCDTime(short slot, int deltaTimeInClientCD = 0)
        {
            // deltaTimeInClientCD is in milliseconds and is added to the maximum: a 5 s cooldown
            // with 500 gives 5.5. The search stops at the first phrase entry with this slot, even
            // when that entry has no listener.
            for (int i = 0; i < mShortcutList.Count; i++)
            {
                Shortcut shortCut = mShortcutList[i];
                if( shortCut == null )
                {
                    continue;
                }
                if (shortCut.ShortcutType == EntitySheet.SheetType.Sphrase && shortCut.Slot == slot)
                {
                    if (shortCut.OnCDTimeChanged == null)
                    {
                        break;
                    }
                    Phrase phrase = PhraseManager.GetInstance().GetPhraseBySlot(slot);
                    if (phrase == null)
                    {
                        break;
                    }
                    shortCut.OnCDTimeChanged(phrase.MaxCDTime + deltaTimeInClientCD / 1000f, phrase.CDTime);
                    break;
                }
            }
        }

        /// <summary>
        /// Handles slot 0 only. There is no break after a match, so every phrase entry with slot 0
        /// raises its own GESpecialSkillEffect event.
        /// </summary>
        public void SetSpecialSkillEffect(int slot)
        {
            if (slot != 0)
            {
                return;
            }

            for (int i = 0; i < mShortcutList.Count; i++)
            {
                Shortcut shortCut = mShortcutList[i];
                if (shortCut == null)
                {
                    continue;
                }
                if (shortCut.ShortcutType == EntitySheet.SheetType.Sphrase && shortCut.Slot == slot)
                {
                    Phrase phrase = PhraseManager.GetInstance().GetPhraseBySlot(slot);
                    if (phrase == null)
                    {
                        break;
                    }

                    ClientEvent e = ClientEventManager.GetInstance().AddEvent(GameEventID.GESpecialSkillEffect);

                    if (e != null)
                    {
                        e.SetID(GameEventID.GESpecialSkillEffect);
                        e.AddParameter(slot);
                        e.AddParameter(0);
                        e.AddParameter(phrase.ActiviateFlag);
                    }

                }
            }
        }

        /// <summary>
        /// The delegate takes a validity flag, so disable is inverted before it is passed.
        /// </summary>
        public void SetPhrasValidate(short slot, bool disable)
        {
            for (int i = 0; i < mShortcutList.Count; i++)
            {
                Shortcut shortCut = mShortcutList[i];
                if (shortCut == null)
                {
                    continue;
                }
                if (shortCut.ShortcutType == EntitySheet.SheetType.Sphrase && shortCut.Slot == slot)
                {
                    if( shortCut.OnCostValidate == null )
                    {
                        break;
                    }
                    shortCut.OnCostValidate(!disable);
                    break;
                }
            }
        }

        public void SetPhraseClientCD(float ctime, short slot)
        {

        }

        /// <summary>
        /// Works on list positions 2 to 5, so the list needs at least six entries. It fills them
        /// only when all four show an empty atlas.
        /// </summary>
        public void FillSkillShortcut() // 默认未装备技能填充
        {
            bool allEmpty = true;
            Shortcut shortcut = null;
            for (int shortcutIndex = 2; shortcutIndex <= 5; shortcutIndex++)
            {
                shortcut = mShortcutList[shortcutIndex];
                if (shortcut == null)
                {
                    continue;
                }
                // An empty atlas is the emptiness test, because Clear and a missing sheet both
                // reset Atlas to empty.
                if (shortcut.Atlas != string.Empty)
                {
                    allEmpty = false;
                }
            }
            if (allEmpty)
            {
                // The loop below keeps learned active phrases that can be dragged and have level 1
                // or more. It drops the phrase in slot 1.
                List<Phrase> phrases = PhraseManager.GetInstance().GetInitiativePhraseList(); //主动技能列表
                List <Phrase> fillphrases = new List<Phrase>();  //用于填充
                for (int i = 0, icount = phrases.Count; i < icount; i++)
                {
                    Phrase phrase = phrases[i];
                    Phrase fillphrase = null;
                    if (phrase == null || phrase.GetSkillInfo() == null || phrase.GetSkillInfo().IsDrag == false ) //不用被动技能,且可以拖放
                    {
                        continue;
                    }
                    else if (phrase.GetSkillInfo().IsPassive) //不用被动技能,且可以拖放
                    {
                        continue;
                    }
                    fillphrase = PhraseManager.GetInstance().GetLearnedPhraseBySkillID(phrase.GetSkillInfo().ID);
                    if(fillphrase == null || PhraseManager.GetInstance().GetPhraseBySlot(1) == fillphrase || fillphrase.GetSkillLevel() <= 0 ) //不填充基础普攻和未学技能1级或以上的
                    {
                        continue;
                    }
                    fillphrases.Add(fillphrase);
                }
                int num = fillphrases.Count;
                int j = 0;
                // Eligible phrases go to the non-null positions in order. With two phrases,
                // positions 2 and 3 are requested and 4 and 5 stay empty.
                for (int shortcutIndex = 2; shortcutIndex <= 5; shortcutIndex++)
                {
                    shortcut = mShortcutList[shortcutIndex];
                    if (shortcut == null)
                    {
                        continue;
                    }
                    if (j < num)
                    {
                        // This only sends server requests; the entries change when the database
                        // branch updates.
                        Singleton<ShortcutManager>.GetInstance().OnReplace(TInventory.SkillList, fillphrases[j].Slot, TInventory.ShortcutList, shortcut.ShortcutIndex);
                        j++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the same list instance as ShortcutList, not a copy.
        /// </summary>
        public List<Shortcut> GetShortcutList()
        {
            return mShortcutList;
        }
    }
}
