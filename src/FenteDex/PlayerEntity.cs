/*
 * Receives server visual properties through ApplyVisualProperty: VPA goes to the visual info, VPB
 * sets role and animation sheet, and VPC sets sex and race and may start a new model load through
 * PlayerSpawn.CreateWithConfig. When loading ends the spawn calls OnCharacterCreated, which wraps
 * the model, sets up animation and weapon and marks the entity Ready. EngineRemove saves the
 * position and drops the model; EngineBuild reloads it or takes one that is already loaded.
 */
using UnityEngine;
using Common;
using T3Sheets;

namespace FenteDex
{
    /// <summary>
    /// A player: role, sex and race from its visual properties B and C; its model is loaded by a
    /// PlayerSpawn once race and sex are known, and the entity takes it in OnCharacterCreated.
    /// </summary>
    public class PlayerEntity : CharacterEntity
    {
        /// <summary>
        /// Loading starts only while mPlayerSex is below ESex.nbSex, which EngineBuild and
        /// OnVPCChanged both test.
        /// </summary>
        public ERole mPlayerRole = ERole.unknown;
        public ESex mPlayerSex = ESex.NoSex;
        public ERace mPlayerRace;
        /// <summary>
        /// Passed through unchanged to every CreateWithConfig call.
        /// </summary>
        public bool LoadAllAnim;

        public PlayerEntity()
        {
            mEntityType = EntityType.Player;
        }

        /// <summary>
        /// Does not call the base build: it sets the slot, sheet and spawn itself and only marks
        /// the entity Loading; the model load waits for VPC data or EngineBuild.
        /// </summary>
        public override bool BuildEntity(byte slot, EntitySheet sheet)
        {
            if (sheet == null)
            {
                return false;
            }
            mSlot = slot;
            mSheet = sheet;
            EntitySpawn = new PlayerSpawn();
            // Registered before any load starts, so a finished load always reaches
            // OnCharacterCreated.
            EntitySpawn.RegisterLoadCompleteEvent(OnCharacterCreated);
            mStatus = TEntityStatus.Loading;
            if (Singleton<EntityManager>.GetInstance().GetEntity(slot) == this)
            {
                Singleton<EntityVisibilityManager>.GetInstance().OnAddPlayerEntity(this);
            }
            return true;
        }

        public override void EngineBuild()
        {
            PlayerSpawn spawn = EntitySpawn as PlayerSpawn;
            // A READY spawn whose Generate gives no object is destroyed before the load check
            // below.
            if (spawn != null && spawn.Status == SpawnData.SpawnStatus.READY && spawn.Generate() == null)
            {
                // The model went with the scene that was left.
                spawn.Destroy();
            }
            if (spawn != null && spawn.Status == SpawnData.SpawnStatus.NONE && mPlayerSex < ESex.nbSex)
            {
                spawn.CreateWithConfig(mPlayerSex, mPlayerRace, mVpInfo, mEntityType, LoadAllAnim);
            }
            // Called directly as well, to take a model that is already loaded; its guards make
            // extra calls do nothing.
            OnCharacterCreated();
        }

        /// <summary>
        /// The model belongs to the spawn, which destroys it.
        /// </summary>
        public override void EngineRemove()
        {
            if (mInstance != null)
            {
                // Saved so the next model is placed where this one stood.
                mPosition = mInstance.Pos;
            }
            mInstance = null;
            if (EntitySpawn != null)
            {
                EntitySpawn.Destroy();
            }
            mStatus = TEntityStatus.Init;
            IsVisible = false;
        }

        /// <summary>
        /// Takes the loaded model as the entity's object.
        /// </summary>
        public void OnCharacterCreated()
        {
            // Returns when there is no spawn, loading is not done, or a live model is already
            // held, so the call from the spawn event and from EngineBuild can both happen.
            if (EntitySpawn == null || EntitySpawn.Status != SpawnData.SpawnStatus.READY || (mInstance != null && mInstance.InstanceObject != null))
            {
                return;
            }
            GameObject obj = EntitySpawn.Generate();
            if (obj == null)
            {
                return;
            }
            mInstance = new EntityInstance(obj);
            mInstance.Pos = mPosition;
            obj.transform.rotation = mWantRotation;
            // A hidden player keeps its model inactive.
            obj.SetActive(!IsHided);
            mAnimManager.OnInit(this, obj);
            mWeapon = new ExCharacterStaticWeapon(obj.transform);
            if (mVpInfo.DefaultWeapon != null)
            {
                mWeapon.EquipInstance(mVpInfo.DefaultWeapon, obj.transform, true);
            }
            mStatus = TEntityStatus.Ready;
            IsVisible = true;
            // A dead player gets UnknownState instead of Stand.
            SetAnimation(EntityIsDead() ? TAnimStateStateId.UnknownState : TAnimStateStateId.Stand);
        }

        public void SetActive(bool active)
        {
            if (mInstance != null && mInstance.InstanceObject != null)
            {
                mInstance.InstanceObject.SetActive(active);
            }
        }

        public void UpdateVisualPropertyVpa(uint gameCycle, long value, int pI)
        {
            // VPA is always passed on with its current value, with no change test here.
            mVpInfo.UpdateVPA(new VisualPropertyInfo.UnionVPA { VProperty64 = (ulong)value }, mVpInfo.VPA);
        }

        public void UpdateVisualPropertyVpb(uint gameCycle, long value, int pI)
        {
            // The test is made before the overwrite, so OnVPBChanged runs only when the 64-bit
            // value differs.
            bool changed = mVpInfo.VPB.VProperty64 != (ulong)value;
            mVpInfo.VPB.VProperty64 = (ulong)value;
            if (changed)
            {
                OnVPBChanged(mVpInfo.VPB);
            }
        }

        public void UpdateVisualPropertyVpc(uint gameCycle, long value, int pI)
        {
            // The value held before the update is kept so the changed flag compares the incoming
            // value against it.
            VisualPropertyInfo.UnionVPC old = mVpInfo.VPC;
            mVpInfo.UpdateVPC(new VisualPropertyInfo.UnionVPC { VProperty64 = (ulong)value }, old, false);
            OnVPCChanged(mVpInfo.VPC, old.VProperty64 != (ulong)value);
        }

        public void OnVPBChanged(VisualPropertyInfo.UnionVPB vpb)
        {
            mPlayerRole = (ERole)vpb.Role;
            // The animation sheet depends on role and sex, so both VPB and VPC recompute it.
            mAnimationSheet = GetAnimationSheet(mPlayerRole, mPlayerSex);
        }

        /// <summary>
        /// A new race or sex loads a new model; the old one goes.
        /// </summary>
        public void OnVPCChanged(VisualPropertyInfo.UnionVPC vpc, bool changed)
        {
            ESex sex = (ESex)vpc.Sex;
            ERace race = (ERace)vpc.Race;
            // Example: same sex but another race gives true and a reload below.
            bool newModel = sex != mPlayerSex || race != mPlayerRace;
            mPlayerSex = sex;
            mPlayerRace = race;
            CharacterSheet sheet = mSheet as CharacterSheet;
            if (sheet != null)
            {
                AddRaceSheet(race, sheet);
            }
            mAnimationSheet = GetAnimationSheet(mPlayerRole, mPlayerSex);
            PlayerSpawn spawn = EntitySpawn as PlayerSpawn;
            // No reload without a PlayerSpawn, with a sex not below nbSex, or with unchanged race
            // and sex while the spawn is past NONE; unchanged values with a spawn in NONE still
            // start the first load.
            if (spawn == null || sex >= ESex.nbSex || (!newModel && spawn.Status != SpawnData.SpawnStatus.NONE))
            {
                return;
            }
            // EngineRemove saves the position and destroys the current model before the new load
            // begins.
            EngineRemove();
            spawn.CreateWithConfig(sex, race, mVpInfo, mEntityType, LoadAllAnim);
        }

        protected override void ApplyVisualProperty(uint gameCycle, ushort prop, long value, string strValue)
        {
            // Only VPA, VPB and VPC are handled here, each with pI 0; all other properties go to
            // the base.
            switch ((SpeedGameRT_VProperty)prop)
            {
                case SpeedGameRT_VProperty.RTVP_VPA:
                    UpdateVisualPropertyVpa(gameCycle, value, 0);
                    break;
                case SpeedGameRT_VProperty.RTVP_VPB:
                    UpdateVisualPropertyVpb(gameCycle, value, 0);
                    break;
                case SpeedGameRT_VProperty.RTVP_VPC:
                    UpdateVisualPropertyVpc(gameCycle, value, 0);
                    break;
                default:
                    base.ApplyVisualProperty(gameCycle, prop, value, strValue);
                    break;
            }
        }

        public override void OnRemoveOldEntity()
        {
            // Unregisters first, then runs the base removal, and only then resets the spawn.
            Singleton<EntityVisibilityManager>.GetInstance().OnRemovePlayerEntity(this, UserController.ScenceChanging);
            base.OnRemoveOldEntity();
            if (EntitySpawn != null)
            {
                EntitySpawn.Reset();
            }
        }
    }
}
