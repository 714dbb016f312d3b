using Common;

namespace T3Sheets
{
    /// <summary>
    /// The factors whose product is the price of passing an item's properties on to another item:
    /// by the old item's type, the new item's quality and the old item's enchant level, each list
    /// indexed by that value. A value past the end of its list has no factor.
    /// </summary>
    public class LegacyCostSheet : EntitySheet
    {
        int[] TypeFactors;
        int[] ClassFactors;
        int[] SoulFactors;

        public bool GetTypeFactor(TItemType type, ref int factor)
        {
            return GetFactor(TypeFactors, (int)type, ref factor);
        }

        public bool GetClassFactor(TItemClass itemClass, ref int factor)
        {
            return GetFactor(ClassFactors, (int)itemClass, ref factor);
        }

        public bool GetSoulFactor(int enchantLv, ref int factor)
        {
            return GetFactor(SoulFactors, enchantLv, ref factor);
        }

        static bool GetFactor(int[] factors, int index, ref int factor)
        {
            if (factors == null || index < 0 || index >= factors.Length)
            {
                return false;
            }
            factor = factors[index];
            return true;
        }
    }
}
