using T3Sheets;

namespace FenteDex
{
    /// <summary>
    /// The weapon part of VisualPropertyInfo: its listeners hear of the weapon the player holds.
    /// </summary>
    public partial class VisualPropertyInfo
    {
        public delegate void ChangeWeaponInfo(ItemSheet itemSheet, ItemSheet.S_StaticFX fx);

        public ChangeWeaponInfo OnChangeWeaponInfo;

        public void SetDefaultWeapon(ItemSheet weapon)
        {
            DefaultWeapon = weapon;
            if (weapon != null && OnChangeWeaponInfo != null)
            {
                OnChangeWeaponInfo(weapon, default(ItemSheet.S_StaticFX));
            }
        }
    }
}
