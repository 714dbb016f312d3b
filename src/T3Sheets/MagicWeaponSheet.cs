/*
 * Holds one magic weapon's sheet data behind getters and adds three derived answers. These are its
 * quality-colored name, that name followed by its potential text, and per-characteristic base and
 * growth values looked up by the CharacteristicsType number. Nothing is computed ahead or cached:
 * each call reads the fields as loaded.
 */
using Common;

namespace T3Sheets
{
    /// <summary>
    /// A magic weapon (pet): name, quality, icon, level cap, advance and resolve data, and each
    /// characteristic's base and growth (indexed by CharacteristicsType).
    /// </summary>
    public class MagicWeaponSheet : EntitySheet
    {
        string Name;
        string Potential;
        TItemClass Quality;
        TMagicWeaponType PetType;
        string Atlas;
        string Sprite;
        int MaxLevel;
        int Price;
        string AdvanceSheet;
        int ConsumeLingQi;
        int ConsumeMoney;
        DfnMWConsumeItem[] ConsumeItems;
        DfnMWConsumeItem[] ConsumeSpecials;
        bool Resolve;
        int ResolveCost;
        string ResolveItemTable;
        int WashSkillLingQi;
        int WashSkillMoney;
        /// <summary>
        /// Both arrays are indexed by the numeric value of CharacteristicsType, and either may be
        /// null or shorter than the enum.
        /// </summary>
        int[] PropertyBase;
        float[] PropertyGrowth;
        public int mSwallowCost;

        public string GetName() { return Name; }
        public TItemClass GetQuality() { return Quality; }
        /// <summary>
        /// GetClass and GetQuality return the same field.
        /// </summary>
        public TItemClass GetClass() { return Quality; }
        public TMagicWeaponType GetPetType() { return PetType; }
        public string GetAtlas() { return Atlas; }
        public string GetSprite() { return Sprite; }
        public int GetMaxLevel() { return MaxLevel; }
        public int GetPrice() { return Price; }
        public string GetAdvanceSheet() { return AdvanceSheet; }
        public int GetConsumeLingQi() { return ConsumeLingQi; }
        public int GetConsumeMoney() { return ConsumeMoney; }
        public DfnMWConsumeItem[] GetConsumeItems() { return ConsumeItems; }
        public DfnMWConsumeItem[] GetConsumeSpecials() { return ConsumeSpecials; }
        public bool ResolveFlag() { return Resolve; }
        public int GetResolveCost() { return ResolveCost; }
        public string GetResolveItemTable() { return ResolveItemTable; }
        public int GetWashSkillLingQi() { return WashSkillLingQi; }
        public int GetWashSkillMoney() { return WashSkillMoney; }

        public string GetNameWithColor()
        {
            string name = Name;
            ClientCommon.DrawStrWithColor(ref name, Quality);
            return name;
        }

        public string GetNameWithColorAndPotential()
        {
            // The potential text is appended after the already colored name, and only when it is
            // non-empty.
            return string.IsNullOrEmpty(Potential) ? GetNameWithColor() : GetNameWithColor() + Potential;
        }

        public int ProperyBase(CharacteristicsType type)
        {
            // A null array or an index past the end gives 0; for example, a three-entry array
            // asked for type 5 returns 0 instead of throwing.
            return PropertyBase != null && (int)type < PropertyBase.Length ? PropertyBase[(int)type] : 0;
        }

        public float ProperyGrowth(CharacteristicsType type)
        {
            return PropertyGrowth != null && (int)type < PropertyGrowth.Length ? PropertyGrowth[(int)type] : 0f;
        }
    }
}
