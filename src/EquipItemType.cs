/*
 * Lists three equipment item kinds; UnityEngine is imported but unused here.
 */
using UnityEngine;

public enum EquipItemType
{
	/// <summary>
	/// Underlying values follow declaration order: 0, 1, 2.
	/// </summary>
	purple_equip,
	orange_equip,
	god_equip,
}
