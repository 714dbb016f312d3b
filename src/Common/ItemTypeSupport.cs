/*
 * Classifies an item type by where it falls in TItemType's order: weapons, equipment and fashions
 * are each one inclusive range, so each group's values must stay contiguous.
 */
namespace Common
{
    /// <summary>
    /// Groups of item types, by their ranges in TItemType.
    /// </summary>
    public static class ItemTypeSupport
    {
        public static bool IsWeapon(TItemType type)
        {
            // Both ends count, so Sword and Pestle are weapons.
            return type >= TItemType.Sword && type <= TItemType.Pestle;
        }

        public static bool IsEquipment(TItemType type)
        {
            return type >= TItemType.Sword && type <= TItemType.Ring;
        }

        public static bool isFashion(TItemType type)
        {
            return type >= TItemType.Fashion_Headgear && type <= TItemType.Fashion_Wing;
        }
    }
}
