/*
 * Exposes one pet slot's values by reading the shared DBRoot every time through leaf handles that
 * Build resolves once, so getters follow the database with no cached copies. Build must run before
 * any getter or skill lookup is used. Sheet-based answers (quality, properties, tooltip) look the
 * MagicWeaponSheet up again on each call. Build also registers an observer on the branch, and its
 * OnChanged handler queues the client event. Pets sort by slot through CompareTo.
 */
using System;
using System.Text;
using Common;
using T3Sheets;
using T3StringManager;
using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// One pet slot of the player, bound to its branch of the server database (MAGIC_WEAPON:n):
    /// id (0 for an empty slot), sheet, level, experience, score, four skills and eight gifts, each
    /// with the candidate a re-roll gave. A change of the branch raises GEUIMagicWeaponChanged with
    /// the pet's id.
    /// </summary>
    public class MagicWeapon : IComparable<MagicWeapon>
    {
        /// <summary>
        /// Sizes both skill arrays and bounds Build's SKILL0 to SKILL3 loop; gift arrays take their
        /// length from DBNodeCount instead.
        /// </summary>
        const int SkillCount = 4;

        /// <summary>
        /// Read only by CompareTo.
        /// </summary>
        byte mSlot;
        /// <summary>
        /// Each int field holds a leaf handle returned by DBRoot.GetLeaf, not a value; Value turns
        /// a handle into the current 64-bit value.
        /// </summary>
        int mIdLeaf;
        int mSheetLeaf;
        int mLevelLeaf;
        int mExpLeaf;
        int mMaxExpLeaf;
        int mTotalExpLeaf;
        int mScoreLeaf;
        int mOpenSkillLeaf;
        int mOpenGiftLeaf;
        /// <summary>
        /// Parallel arrays: index i of each pair holds the ID and FLUSHED leaves of the same SKILLi
        /// or GIFTi branch.
        /// </summary>
        int[] mSkillLeaves = new int[SkillCount];
        int[] mSkillFlushedLeaves = new int[SkillCount];
        int[] mGiftLeaves = new int[DBNodeCount.PET_LEARNED_SKILL];
        int[] mGiftFlushedLeaves = new int[DBNodeCount.PET_LEARNED_SKILL];
        /// <summary>
        /// Kept in a field so the registered instance lives as long as the pet; Build points its
        /// OnUpdateChanges at OnChanged.
        /// </summary>
        CommonObserver mObserver = new CommonObserver();

        /// <summary>
        /// Until this runs every handle is the int default 0, so callers must build the pet before
        /// reading it.
        /// </summary>
        public void Build(byte slot, int branch)
        {
            DBRoot db = RSingleton<DBRoot>.GetInstance();
            mSlot = slot;
            mIdLeaf = db.GetLeaf(branch, "ID");
            mSheetLeaf = db.GetLeaf(branch, "SHEET");
            mLevelLeaf = db.GetLeaf(branch, "LEVEL");
            mExpLeaf = db.GetLeaf(branch, "EXP");
            mMaxExpLeaf = db.GetLeaf(branch, "MAX_EXP");
            mTotalExpLeaf = db.GetLeaf(branch, "TOTAL_EXP");
            mScoreLeaf = db.GetLeaf(branch, "SCORE");
            mOpenSkillLeaf = db.GetLeaf(branch, "OPEN_SKILL_NB");
            mOpenGiftLeaf = db.GetLeaf(branch, "OPEN_GIFT_NB");
            for (int i = 0; i < SkillCount; i++)
            {
                // Branch names are built from the index, e.g. i = 2 reads "SKILL2", and each such
                // branch holds an ID and a FLUSHED leaf.
                int skill = db.GetBranch(branch, "SKILL" + i);
                mSkillLeaves[i] = db.GetLeaf(skill, "ID");
                mSkillFlushedLeaves[i] = db.GetLeaf(skill, "FLUSHED");
            }
            for (int i = 0; i < mGiftLeaves.Length; i++)
            {
                int gift = db.GetBranch(branch, "GIFT" + i);
                mGiftLeaves[i] = db.GetLeaf(gift, "ID");
                mGiftFlushedLeaves[i] = db.GetLeaf(gift, "FLUSHED");
            }
            // The handler is set before the observer is added, so the first notification already
            // reaches OnChanged.
            mObserver.OnUpdateChanges = OnChanged;
            db.AddBranchObserver(branch, mObserver);
        }

        /// <summary>
        /// Every leaf is read as 64 bits; the getters below cast it down to their own type.
        /// </summary>
        static long Value(int leaf)
        {
            return RSingleton<DBRoot>.GetInstance().GetValue64(leaf);
        }

        static uint Value(int[] leaves, int index)
        {
            // An index outside the array gives 0 instead of throwing, e.g. GetSkillID(4) or
            // GetGiftSkill(-1) return 0, the same as an empty entry.
            return index >= 0 && index < leaves.Length ? (uint)Value(leaves[index]) : 0;
        }

        public ulong GetId() { return (ulong)Value(mIdLeaf); }
        public uint GetSheetID() { return (uint)Value(mSheetLeaf); }
        public byte GetLevel() { return (byte)Value(mLevelLeaf); }
        public long GetExp() { return Value(mExpLeaf); }
        public long GetMaxExp() { return Value(mMaxExpLeaf); }
        public long GetToTalExp() { return Value(mTotalExpLeaf); }
        public uint GetScore() { return (uint)Value(mScoreLeaf); }
        public int GetOpenSkillNB() { return (int)Value(mOpenSkillLeaf); }
        public int GetOpenGiftNB() { return (int)Value(mOpenGiftLeaf); }

        public MagicWeaponSheet GetSheet()
        {
            // The sheet is looked up again on each call; GetQuality, GetProperyValue and the
            // tooltip treat a null result as no sheet.
            return Singleton<SheetManager>.GetInstance().GetMagicWeaponSheet(GetSheetID());
        }

        public TItemClass GetQuality()
        {
            MagicWeaponSheet sheet = GetSheet();
            return sheet == null ? TItemClass.UnKnown : sheet.GetQuality();
        }

        public uint GetSkillID(int index) { return Value(mSkillLeaves, index); }
        public uint GetSkillIdFlushed(int index) { return Value(mSkillFlushedLeaves, index); }
        /// <summary>
        /// The four named skill getters are fixed indexes 0 to 3 of the same array.
        /// </summary>
        public uint GetMainSkillId() { return GetSkillID(0); }
        public uint GetViceSkill() { return GetSkillID(1); }
        public uint GetThirdSkill() { return GetSkillID(2); }
        public uint GetForthSkill() { return GetSkillID(3); }
        public uint GetGiftSkill(int index) { return Value(mGiftLeaves, index); }
        public uint GetGiftFlushedSkill(int index) { return Value(mGiftFlushedLeaves, index); }

        /// <summary>
        /// A re-rolled gift is new when the pet has no such gift yet.
        /// </summary>
        public bool isNewSkill(uint skillId)
        {
            // Every gift slot is scanned, empty ones too, so with gifts {5, 0, ...} isNewSkill(5)
            // is false, isNewSkill(9) is true, and isNewSkill(0) is false while any slot is empty.
            for (int i = 0; i < mGiftLeaves.Length; i++)
            {
                if (GetGiftSkill(i) == skillId)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The sheet's base plus its growth times the level, rounded; 0 without a sheet.
        /// </summary>
        public int GetProperyValue(CharacteristicsType type)
        {
            MagicWeaponSheet sheet = GetSheet();
            if (sheet == null)
            {
                return 0;
            }
            // Example: base 10, growth 2.5, level 3 gives 17.5, and Math.Round's default to-even
            // rounding makes 18; 16.5 would give 16.
            return (int)Math.Round(sheet.ProperyBase(type) + sheet.ProperyGrowth(type) * GetLevel());
        }

        /// <summary>
        /// Name, type, level and properties, a line each; empty without a sheet.
        /// </summary>
        public string GetPetDetailsToolTip()
        {
            MagicWeaponSheet sheet = GetSheet();
            if (sheet == null)
            {
                return string.Empty;
            }
            StringManagerParser strings = StringManagerParser.instance();
            StringBuilder builder = new StringBuilder(sheet.GetNameWithColorAndPotential());
            builder.Append("\n");
            // Both format strings come from StringManagerParser; the type one gets the localized
            // name of the pet type enum as its argument, the level one the level as text.
            builder.AppendFormat(strings.GetStaticStringVal("Pet_Tooltip_Type"), strings.GetStaticStringVal(sheet.GetPetType().ToString()));
            builder.Append("\n");
            builder.AppendFormat(strings.GetStaticStringVal("Pet_Tooltip_Level"), GetLevel().ToString());
            builder.Append("\n\n");
            builder.Append(strings.GetStaticStringVal("Pet_Tooltip_Property"));
            // Walks every CharacteristicsType value from CCons up to the NB_CharacteristicsType
            // sentinel, so the enum must stay contiguous; each adds a line "name+value".
            for (CharacteristicsType type = CharacteristicsType.CCons; type < CharacteristicsType.NB_CharacteristicsType; type++)
            {
                builder.AppendFormat("\n{0}+{1}", strings.GetStaticStringVal(type.ToString()), GetProperyValue(type));
            }
            return builder.ToString();
        }

        public int CompareTo(MagicWeapon other)
        {
            // A null other sorts before every pet, and two pets in one slot compare equal.
            return other == null ? 1 : mSlot.CompareTo(other.mSlot);
        }

        void OnChanged()
        {
            // AddEvent may return null, and then no id is attached; the id is read when the change
            // arrives, not when Build ran.
            ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIMagicWeaponChanged);
            if (e != null)
            {
                e.AddParameter(GetId());
            }
        }
    }
}
