using T3Sheets;

namespace FenteDex
{
    /// <summary>
    /// The parts of VisualPropertyInfo that reach the player: the weapon it holds, and the
    /// updates of its role (B) and race, sex and hair (C) that reload its model.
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

        public void UpdateVPB(PlayerEntity entity, ulong value, int pI, bool force)
        {
            UnionVPB old = VPB;
            VPB.VProperty64 = value;
            if (entity != null && (force || old.VProperty64 != value))
            {
                entity.OnVPBChanged(VPB);
            }
        }

        public void UpdateVPC(PlayerEntity entity, ulong value, int pI, bool force)
        {
            UnionVPC old = VPC;
            UpdateVPC(new UnionVPC { VProperty64 = value }, old, force);
            if (entity != null)
            {
                entity.OnVPCChanged(VPC, force || old.VProperty64 != value);
            }
        }
    }
}
