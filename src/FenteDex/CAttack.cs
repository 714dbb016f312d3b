/*
 * Turns attack sheet data into animation effect sets that are built only when first read.
 * CAttackListManager loads a table mapping skill IDs to sheet IDs from bytes. On request it
 * creates and caches one CAttackList per skill from the sheet found through SheetManager. A
 * CAttackList builds its entries on its first lookup and finds an attack by spell ID and level,
 * with fallbacks when no level matches. The manager's Init must run before Clear or GetAttackList,
 * which use its dictionaries without null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenteDex
{
    public struct CAttackInfo
    {
        public uint Intensity;
        public uint PhysicalImpactIntensity;
        public BODY.TBodyPart Localisation;
        public HITTYPE.THitType HitType;
        public DMGTYPE.EDamageType DamageType;
        public BODY.TSide Side;

        /// <summary>
        /// Returns every field to a fixed default, so a reused value keeps nothing from its last
        /// hit.
        /// </summary>
        public void Reset()
        {
            Intensity = 0;
            PhysicalImpactIntensity = 0;
            Localisation = BODY.TBodyPart.NbBodyParts;
            HitType = HITTYPE.THitType.Undefined;
            DamageType = DMGTYPE.EDamageType.UNDEFINED;
            Side = BODY.TSide.Left;
        }
    }

    public class CAttack
    {
        public T3Sheets.CAttackSheet Sheet;

        /// <summary>
        /// Set the first time any effect set is read; after that the stored sets are returned as
        /// they are.
        /// </summary>
        private bool mIsBuild = false;
        private AnimationFxSet mAttackBeginFX;
        private AnimationFxSet mAttackLoopFX;
        private AnimationFxSet mAttackEndFX;
        private AnimationFxSet mAttackStaticObjectCastFX;
        private AnimationFxSet mAttackFailFX;
        private AnimationFxSet mProjectileFX;
        private AnimationFxSet mImpactFX;

        /// <summary>
        /// Every getter below builds all seven sets on its first read, so that first read bears the
        /// whole build.
        /// </summary>
        public AnimationFxSet AttackBeginFX
        {
            get
            {
                if (!mIsBuild)
                {
                    BuildAttcak();
                }
                return mAttackBeginFX;
            }
        }

        public AnimationFxSet AttackLoopFX
        {
            get
            {
                if (!mIsBuild)
                {
                    BuildAttcak();
                }
                return mAttackLoopFX;
            }
        }

        public AnimationFxSet AttackEndFX
        {
            get
            {
                if (!mIsBuild)
                {
                    BuildAttcak();
                }

                return mAttackEndFX;
            }
        }

        public AnimationFxSet AttackStaticObjectCastFX
        {
            get
            {
                if (!mIsBuild)
                {
                    BuildAttcak();
                }
                return mAttackStaticObjectCastFX;
            }
        }

        public AnimationFxSet AttackFailFX
        {
            get
            {
                if (!mIsBuild)
                {
                    BuildAttcak();
                }
                return mAttackFailFX;
            }
        }

        public AnimationFxSet ProjectileFX
        {
            get
            {
                if (!mIsBuild)
                {
                    BuildAttcak();
                }
                return mProjectileFX;
            }
        }

        public AnimationFxSet ImpactFX
        {
            get
            {
                if (!mIsBuild)
                {
                    BuildAttcak();
                }
                return mImpactFX;
            }
        }

        /// <summary>
        /// Clears the stored sets and keeps the sheet; nothing is looked up until a getter runs.
        /// </summary>
        public void Init(T3Sheets.CAttackSheet sheet)
        {
            mAttackBeginFX = null;
            mAttackLoopFX = null;
            mAttackEndFX = null;
            mAttackStaticObjectCastFX = null;
            mAttackFailFX = null;
            mProjectileFX = null;
            mImpactFX = null;
            Sheet = sheet;
        }

        private void BuildAttcak()
        {
            // The flag is set before the null check, so with no sheet the build is never retried
            // and every getter returns null.
            mIsBuild = true;
            if (Sheet == null)
            {
                return;
            }
            BuildAttackPart(Sheet.AttackBeginFX, ref mAttackBeginFX);
            BuildAttackPart(Sheet.AttackLoopFX, ref mAttackLoopFX);
            BuildAttackPart(Sheet.AttackEndFX, ref mAttackEndFX);
            BuildAttackPart(Sheet.AttackStaticObjectCastFX, ref mAttackStaticObjectCastFX);
            BuildAttackPart(Sheet.AttackFailFX, ref mAttackFailFX);
            BuildAttackPart(Sheet.projectileFX, ref mProjectileFX);
            BuildAttackPart(Sheet.ImpactFX, ref mImpactFX);
        }

        /// <summary>
        /// An empty name, or one SheetManager cannot resolve, leaves fxSet unchanged. An existing
        /// set object is reused and initialised again from the found sheet.
        /// </summary>
        private void BuildAttackPart(string sheetName, ref AnimationFxSet fxSet)
        {
            if (!string.IsNullOrEmpty(sheetName))
            {
                SheetManager sheetMgr = Singleton<SheetManager>.GetInstance();
                T3Sheets.AnimationFxSetSheet tempSheet = sheetMgr.GetAnimationFxSetSheet(sheetName);
                if (tempSheet != null)
                {
                    if (fxSet == null)
                    {
                        fxSet = new AnimationFxSet();
                    }
                    fxSet.Init(tempSheet);
                }
            }
        }
    }

    /// <summary>
    /// Pairs an attack ID sheet with its attack; entries compare through the ID type's own
    /// operators.
    /// </summary>
    public class CAttackListEntry
    {
        public T3Sheets.CAttackIDSheet ID;
        public CAttack Attack;

        public CAttackListEntry()
        {
            ID = new T3Sheets.CAttackIDSheet();
            Attack = new CAttack();
        }

        public CAttackListEntry(T3Sheets.CAttackIDSheet id)
        {
            ID = id;
            Attack = new CAttack();
        }


        public override bool Equals(object o)
        {
            CAttackListEntry entry = o as CAttackListEntry;
            // The cast to object makes this a reference null check instead of a call to the
            // overloaded ==, which would dereference a null entry.
            if ((object)entry != null)
            {
                return (this == entry);
            }
            return false;
        }

        /// <summary>
        /// A constant hash keeps equal entries in the same bucket, though every entry then shares
        /// one bucket in hashed collections.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Both operands are dereferenced, so neither may be null.
        /// </summary>
        public static bool operator ==(CAttackListEntry lhs, CAttackListEntry rhs)
        {
            return lhs.ID == rhs.ID;
        }

        public static bool operator !=(CAttackListEntry lhs, CAttackListEntry rhs)
        {
            return lhs.ID != rhs.ID;
        }

        public static bool operator >(CAttackListEntry lhs, CAttackListEntry rhs)
        {
            return lhs.ID > rhs.ID;
        }

        public static bool operator <(CAttackListEntry lhs, CAttackListEntry rhs)
        {
            return lhs.ID < rhs.ID;
        }
    }

    public class CAttackList
    {
        public static int mMaxSkillLevel = 60;

        public T3Sheets.AttackListSheet mAttackSheet;
        public List<CAttackListEntry> Attacks;

        public void Init(T3Sheets.AttackListSheet attack)
        {
            mAttackSheet = attack;
        }

        /// <summary>
        /// Entries keep the sheet's order. Attacks stays null without a sheet, so callers check
        /// mAttackSheet first.
        /// </summary>
        private void BuildAttackList()
        {
            if (mAttackSheet == null)
            {
                return;
            }
            Attacks = new List<CAttackListEntry>();
            if (mAttackSheet.Attacks != null)
            {
                for (int i = 0; i < mAttackSheet.Attacks.Count; ++i)
                {
                    CAttackListEntry entry = new CAttackListEntry(mAttackSheet.Attacks[i].ID);
                    entry.Attack.Init(mAttackSheet.Attacks[i].Attack);
                    Attacks.Add(entry);
                }
            }
        }

        /// <summary>
        /// Tries an exact spell ID and level match first. A level above mMaxSkillLevel then falls
        /// back to the entry at mMaxSkillLevel + 1. A lower level falls back to entry 0 if its
        /// spell ID matches and its level is below mMaxSkillLevel. Example with 60: level 75 with
        /// no exact entry returns the level-61 entry, and level 10 returns entry 0 when it has this
        /// ID and a level under 60.
        /// </summary>
        public CAttack GetAttackFromID(short id, short level)
        {
            if (mAttackSheet == null)
            {
                return null;
            }
            if (Attacks == null)
            {
                BuildAttackList();
            }

            for (int i = 0; i < Attacks.Count; i++)
            {
                if (id == Attacks[i].ID.AttackInfo.SpellInfo.ID && level == Attacks[i].ID.AttackInfo.SpellInfo.Level)
                {
                    return Attacks[i].Attack;
                }
            }

            if (level > mMaxSkillLevel)
            {
                for (int i = 0; i < Attacks.Count; i++)
                {
                    if (id == Attacks[i].ID.AttackInfo.SpellInfo.ID && mMaxSkillLevel + 1 == Attacks[i].ID.AttackInfo.SpellInfo.Level)
                    {
                        return Attacks[i].Attack;
                    }
                }
            }
            else
            {
                if (Attacks.Count > 0 && id == Attacks[0].ID.AttackInfo.SpellInfo.ID && Attacks[0].ID.AttackInfo.SpellInfo.Level < mMaxSkillLevel)
                {
                    return Attacks[0].Attack;
                }

            }
            return null;
        }

        /// <summary>
        /// Compares whole ID sheets with ==, then falls back to the first entry when only the spell
        /// ID agrees.
        /// </summary>
        public CAttack GetAttackFromID(T3Sheets.CAttackIDSheet id)
        {
            if (mAttackSheet == null)
            {
                return null;
            }
            if (Attacks == null)
            {
                BuildAttackList();
            }

            for (int i = 0; i < Attacks.Count; i++)
            {
                if (id == Attacks[i].ID)
                {
                    return Attacks[i].Attack;
                }
            }

            if (Attacks.Count > 0 && id.AttackInfo.SpellInfo.ID == Attacks[0].ID.AttackInfo.SpellInfo.ID)
            {
                return Attacks[0].Attack;
            }
            return null;
        }

        /// <summary>
        /// Returns the spell ID of the first entry, or 0 when there is no sheet or no entry.
        /// </summary>
        public int GetSkillID()
        {
            if (mAttackSheet == null)
            {
                return 0;
            }
            if (Attacks == null)
            {
                BuildAttackList();
            }

            if (Attacks.Count > 0)
            {
                return Attacks[0].ID.AttackInfo.SpellInfo.ID;
            }
            return 0;
        }
    }

    public class CAttackListManager : Singleton<CAttackListManager>
    {
        private bool IsInited = false;
        private Dictionary<uint, uint> mSheetId2AttckId;
        /// <summary>
        /// Cache of built lists, keyed by skill ID.
        /// </summary>
        public Dictionary<Int32, CAttackList> AttackMap = new Dictionary<Int32, CAttackList>();

        public void Init()
        {
            AttackMap = new Dictionary<int, CAttackList>();
            mSheetId2AttckId = new Dictionary<uint, uint>();
            IsInited = false;

            Clear();
        }

        public void Clear()
        {

            mSheetId2AttckId.Clear();
            Reset();
            IsInited = false;
        }

        /// <summary>
        /// Reads a count followed by that many pairs of sheet ID and reference ID; when a sheet ID
        /// repeats, the first pair is kept. A second Load is ignored with a warning until Clear
        /// resets IsInited.
        /// </summary>
        public void Load(byte[] bytes)
        {

            if (IsInited)
            {
                Common.DebugLog.LogWarning("dup Init CattackMap");
                return;
            }
            ZenraLix.MemStream ss = new ZenraLix.MemStream(bytes, bytes.Length, false);

            UInt32 sheetLenth = 0;
            ss.Serial(ref sheetLenth);

            for (UInt32 i = 0; i < sheetLenth; ++i)
            {
                uint sheet_id = 0;
                uint ref_id = 0;
                ss.Serial(ref sheet_id);
                ss.Serial(ref ref_id);

                if (mSheetId2AttckId == null)
                {
                    mSheetId2AttckId = new Dictionary<uint, uint>();
                }

                if (!mSheetId2AttckId.ContainsKey(sheet_id))
                {
                    mSheetId2AttckId.Add(sheet_id, ref_id);
                }
            }
            IsInited = true;
        }

        public void Reset()
        {
            AttackMap.Clear();
        }

        /// <summary>
        /// level is not used. A skill ID missing from the table leaves refId at 0, which is still
        /// passed to GetSheetByID. Only found lists are cached, so a failed lookup repeats on every
        /// call.
        /// </summary>
        public CAttackList GetAttackList(Int32 skillID, Int32 level)
        {
            CAttackList res = null;
            bool isExist = AttackMap.TryGetValue(skillID, out res);
            if (isExist)
            {
                return res;
            }

            uint refId;
            mSheetId2AttckId.TryGetValue((uint)skillID, out refId);
            SheetManager sheetMgr = Singleton<SheetManager>.GetInstance();
            T3Sheets.AttackListSheet attackSheet = sheetMgr.GetSheetByID(refId) as T3Sheets.AttackListSheet;
            if (attackSheet == null)
            {
                return null;
            }

            CAttackList newAttack = new CAttackList();
            newAttack.Init(attackSheet);
            AttackMap.Add(skillID, newAttack);

            return newAttack;
        }

        /// <summary>
        /// The skill ID is both the key for the list and the spell ID searched within it.
        /// </summary>
        public CAttack GetAttackFromID(Int16 skillID, Int16 level)
        {
            CAttackList res = GetAttackList(skillID, level);
            if (res == null)
            {
                return null;
            }
            return res.GetAttackFromID(skillID, level);
        }
    }
}
