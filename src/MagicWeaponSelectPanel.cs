using System.Collections.Generic;

/// <summary>
/// The pet select window (PMS_MagicSelect): the ids of the pets chosen as food.
/// </summary>
class MagicWeaponSelectPanel
{
    public static List<ulong> mSelectedFoods = new List<ulong>();
}
