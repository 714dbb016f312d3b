/*
 * Holds an item's static properties loaded from the server list and formats them for tooltips.
 * LoadFromPB replaces the list and skips null entries. The attack getters take the first battle
 * property with type index 2 or 1, or give null when there is none. GetRTextListEx writes attacks
 * as a min-max range and the rest as bonuses. GetStarsString rates only the non-attack properties
 * that have a maximum.
 */
using System.Collections.Generic;
using T3StringManager;

namespace Common
{
    /// <summary>
    /// An item's static properties as the server rolled them. The physical and magical attack
    /// (battle properties 2 and 1) are ranges: value is the minimum and max value the maximum.
    /// The other properties are rated in stars by how near their values come to their maxima.
    /// </summary>
    public class ItemStaticProperty
    {
        public const int StaticPropertyNumMax = 4;
        const int PhyAtkIndex = 2;
        const int MagAtkIndex = 1;
        const int StarsMax = 5;

        public class AtkValue
        {
            public int Min;
            public int Max;
        }

        /// <summary>
        /// This is null, so a caller must check what the attack getters return before it reads Min
        /// or Max.
        /// </summary>
        public static readonly AtkValue EmptyAtkValue = null;

        List<ItemStaticPropertyModifierValue> mPropList = new List<ItemStaticPropertyModifierValue>();

        public int Count
        {
            get { return mPropList.Count; }
        }

        /// <summary>
        /// An index outside 0 to Count minus 1 throws from the list.
        /// </summary>
        public ItemStaticPropertyModifierValue this[int index]
        {
            get { return mPropList[index]; }
        }

        public void LoadFromPB(List<ZentaRix.PBMsgProp> pbList)
        {
            mPropList.Clear();
            if (pbList == null)
            {
                return;
            }
            for (int i = 0; i < pbList.Count; i++)
            {
                if (pbList[i] == null)
                {
                    continue;
                }
                ItemStaticPropertyModifierValue prop = new ItemStaticPropertyModifierValue();
                prop.LoadFromPB(pbList[i]);
                mPropList.Add(prop);
            }
        }

        public AtkValue GetPhyAtkValue()
        {
            return GetAtkValue(PhyAtkIndex);
        }

        public AtkValue GetMagAtkValue()
        {
            return GetAtkValue(MagAtkIndex);
        }

        AtkValue GetAtkValue(int typeIndex)
        {
            // Find returns the first match, so if the server sent two entries of one attack type,
            // the later one is ignored.
            ItemStaticPropertyModifierValue prop = mPropList.Find(p => IsAtk(p) && p.TypeIndex == typeIndex);
            if (prop == null)
            {
                return EmptyAtkValue;
            }
            AtkValue atk = new AtkValue();
            // For example, modifier 120 and max value 150 give the range 120 to 150.
            atk.Min = prop.mModifierValue.Modifier;
            atk.Max = prop.mMaxValue;
            return atk;
        }

        static bool IsAtk(ItemStaticPropertyModifierValue prop)
        {
            // Both the kind and the index must match, so a non-battle property with index 1 or 2
            // counts as an ordinary bonus.
            return prop.characterPropertyType == CharacterPropertyType.BattleProperty
                && (prop.TypeIndex == PhyAtkIndex || prop.TypeIndex == MagAtkIndex);
        }

        /// <summary>
        /// One rich text line a property in the given style.
        /// </summary>
        public List<string> GetRTextListEx(string style)
        {
            List<string> list = new List<string>();
            foreach (ItemStaticPropertyModifierValue prop in mPropList)
            {
                if (IsAtk(prop))
                {
                    // Attack names come from the static string table by key, while other
                    // properties use their own show name.
                    string key = prop.TypeIndex == PhyAtkIndex ? "PhyAtk" : "MagAtk";
                    list.Add(string.Format("<A=0><S={0}>{1}: {2}-{3}</S></A>\n", style,
                        StringManagerParser.instance().GetStaticStringVal(key), prop.mModifierValue.Modifier, prop.mMaxValue));
                }
                else if (prop.mModifierValue.HasMultifierValue)
                {
                    list.Add(string.Format("<A=0><S={0}>{1} +{2}%</S></A>\n", style, prop.TranslateIDToShowName(), prop.mModifierValue.PercentMultifier));
                }
                else
                {
                    list.Add(string.Format("<A=0><S={0}>{1} +{2}</S></A>\n", style, prop.TranslateIDToShowName(), prop.mModifierValue.Modifier));
                }
            }
            return list;
        }

        /// <summary>
        /// One to five stars in the item's quality style, for the share of the maxima that the
        /// values reach; empty when no property has a maximum.
        /// </summary>
        public string GetStarsString(T3Sheets.ItemSheet sheet)
        {
            if (sheet == null)
            {
                return string.Empty;
            }
            long value = 0;
            long max = 0;
            foreach (ItemStaticPropertyModifierValue prop in mPropList)
            {
                // Attacks, and properties without a positive maximum, do not count toward the
                // rating.
                if (IsAtk(prop) || prop.mMaxValue <= 0)
                {
                    continue;
                }
                // A percent bonus is scaled by 100 before it is summed with the flat values.
                value += prop.mModifierValue.HasMultifierValue ? prop.mModifierValue.PercentMultifier * 100 : prop.mModifierValue.Modifier;
                max += prop.mMaxValue;
            }
            if (max == 0)
            {
                return string.Empty;
            }
            // The value is multiplied by five, divided by max and rounded up, then clamped to one
            // to five. For example, value 30 of max 100 gives (150 + 99) / 100 = 2 stars, and
            // value 0 still gives one star.
            int stars = (int)System.Math.Max(1, System.Math.Min(StarsMax, (value * StarsMax + max - 1) / max));
            // The star style follows the sheet's itemClassValue, as the additional property lines
            // do.
            return string.Format("<A=0><S=TipNameLv{0}>{1}</S></A>", sheet.itemClassValue, new string('★', stars));
        }
    }
}
