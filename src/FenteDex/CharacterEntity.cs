/*
 * Extends the client entity with character state set by visual properties: mode, hit points and
 * title, name, guild, target slot and buff effects. ApplyVisualProperty is the entry point. It
 * decodes each property into fields, fires side effects such as damage popups and head bar
 * refreshes, and passes unknown properties to the base class. Animations play through AnimManager
 * using names from the animation sheet for the current mode. Per-race character sheets live in a
 * static table that AddRaceSheet fills and GetAnimationSheet reads.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using T3Sheets;

namespace FenteDex
{
    /// <summary>
    /// An entity with a body: mode (alive or dead), bars, name, guild, animations, buffs and the
    /// distance to the user.
    /// </summary>
    public class CharacterEntity : EntityCL
    {
        public class Bars
        {
            public int HpCurrent;
            public int HpMax;
            public string mTiltle = string.Empty;
        }

        /// <summary>
        /// The table is shared by all entities; a later AddRaceSheet for the same race replaces the
        /// earlier sheet.
        /// </summary>
        private static Dictionary<ERace, CharacterSheet> msRaceSheets = new Dictionary<ERace, CharacterSheet>();

        protected MBEHAV.EMode mMode = MBEHAV.EMode.NORMAL;
        protected Bars mBars = new Bars();
        protected string mName = string.Empty;
        protected uint mGuildId;
        protected byte mTargetSlot = 255;
        protected AnimManager mAnimManager = new AnimManager();
        protected CAnimationSheet mAnimationSheet;
        protected VisualPropertyInfo mVpInfo = new VisualPropertyInfo();
        protected ExCharacterStaticWeapon mWeapon;
        protected BuffFXList mBuffFXList = new BuffFXList();

        public SpawnData EntitySpawn;
        public float UserDistance;

        public uint GuildId
        {
            get { return mGuildId; }
        }

        public static ERace GetRace(ERole role)
        {
            // Role and race values must stay offset by exactly one for this cast to match.
            return (ERace)((int)role - 1);
        }

        /// <summary>
        /// The animations of a role and sex, from the race sheet that a player of that race was
        /// built with.
        /// </summary>
        public static CAnimationSheet GetAnimationSheet(ERole role, ESex sex)
        {
            CharacterSheet sheet;
            // A race with no registered sheet gives null.
            if (!msRaceSheets.TryGetValue(GetRace(role), out sheet))
            {
                return null;
            }
            // Female uses the female animation, and every other sex uses the male one.
            uint id = sex == ESex.Female ? sheet.FemaleAnimation : sheet.MaleAnimation;
            // The cast gives null when the id resolves to a sheet of another kind.
            return Singleton<SheetManager>.GetInstance().GetSheetByID(id) as CAnimationSheet;
        }

        protected static void AddRaceSheet(ERace race, CharacterSheet sheet)
        {
            msRaceSheets[race] = sheet;
        }

        private void UpdateEffects()
        {
            mBuffFXList.OnUpdate(this);
        }

        private void RefreshEffects()
        {
            mBuffFXList.RefreshAllFX(this);
        }

        private void ClearEffects()
        {
            mBuffFXList.Clear();
        }

        private void SetBuffFX(long fxIds)
        {
            mBuffFXList.UpdateBuffFX(this, fxIds);
        }

        public EntitySheet GetEntitySheet() { return mSheet; }
        public uint GetNpcAlias() { return mNpcAlias; }
        public MBEHAV.EMode GetMode() { return mMode; }
        public Bars GetBars() { return mBars; }
        public VisualPropertyInfo GetVpInfo() { return mVpInfo; }
        public ExCharacterStaticWeapon GetWeapon() { return mWeapon; }
        public bool IsCharacter() { return true; }

        public virtual void SetMode(MBEHAV.EMode mode)
        {
            mMode = mode;
        }

        public bool EntityIsDead()
        {
            return mMode == MBEHAV.EMode.DEATH;
        }

        public bool CanBeAttack()
        {
            // Only living monsters or players can be attacked.
            return !EntityIsDead() && (IsMonster() || IsPlayer());
        }

        /// <summary>A copy of the character's model (AvatarManager moves it below the scene and destroys it), null without one.</summary>
        public GameObject GetAvatarInstance()
        {
            // Each call makes a new clone that the caller must manage.
            return mInstance == null || mInstance.InstanceObject == null ? null : (GameObject)Object.Instantiate(mInstance.InstanceObject);
        }

        public CAnimationNameSheet GetAnimationNameSheet(MBEHAV.EMode mode, TAnimStateStateId state)
        {
            return mAnimationSheet == null ? null : mAnimationSheet.GetAnimation(mode, state);
        }

        public void SetAnimation(TAnimStateStateId state, WrapMode wrapMode = WrapMode.Default, EAnimCrossFadeType fadeType = EAnimCrossFadeType.Default)
        {
            CAnimationNameSheet anim = GetAnimationNameSheet(mMode, state);
            // When there is no animation name, no model, or AnimManager declines to play, the
            // state is still recorded in both the move and action slots and OnAnimationChanged
            // gets the previous move state. When the animation does play, neither slot is updated
            // here.
            if (anim == null || mInstance == null || !mAnimManager.playAnim(anim, state, 1.0f, wrapMode, fadeType))
            {
                TAnimStateStateId old = GetAnimState(TAnimationType.MOVE);
                SetAnimState(TAnimationType.MOVE, state);
                SetAnimState(TAnimationType.ACTION, state);
                OnAnimationChanged(old, state);
            }
        }

        public bool IsAnimationPlaying()
        {
            return mAnimManager.IsAnimationPlaying();
        }

        public void EndAnimTransition()
        {
            mAnimManager.PlayNextAnim();
        }

        public void ChangeEquipmentInfo(string partName, string modelName, string[] colorName)
        {
            mVpInfo.SetEquipment(partName, modelName, colorName);
        }

        public float UpdateEntityDistance()
        {
            EntityCL user = Singleton<EntityManager>.GetInstance().GetUserEntity();
            // The distance is 0 when there is no user entity.
            UserDistance = user == null ? 0 : Vector3.Distance(user.GetPosition(), GetPosition());
            return UserDistance;
        }

        public void OnHideObj()
        {
            // The hidden flag is set even when there is no model yet.
            IsHided = true;
            if (mInstance != null && mInstance.InstanceObject != null)
            {
                mInstance.InstanceObject.SetActive(false);
            }
        }

        public void OnShowObj()
        {
            IsHided = false;
            if (mInstance != null && mInstance.InstanceObject != null)
            {
                mInstance.InstanceObject.SetActive(true);
            }
            // Buff effects are refreshed every time the object is shown.
            RefreshEffects();
        }

        /// <summary>
        /// Makes the head bar read the entity's name again.
        /// </summary>
        public void OnUpdateHeadInfo()
        {
            // This only bumps the counter; nothing is redrawn here.
            mRefurbishTick++;
        }

        public override string GetHeadBarInfo()
        {
            // Gives the name alone, or the name and title on two lines.
            return string.IsNullOrEmpty(mBars.mTiltle) ? mName : mName + "\n" + mBars.mTiltle;
        }

        public override void OnUpdate(float deltaTime)
        {
            // Animation advances before effects update each frame.
            mAnimManager.OnUpdate();
            UpdateEffects();
        }

        public override void OnRemoveOldEntity()
        {
            // Effects and animation state are cleared before the base removal runs.
            ClearEffects();
            mAnimManager.Reset();
            base.OnRemoveOldEntity();
        }

        protected override void ApplyVisualProperty(uint gameCycle, ushort prop, long value, string strValue)
        {
            switch ((SpeedGameRT_VProperty)prop)
            {
                case SpeedGameRT_VProperty.RTVP_Mode:
                    SetMode((MBEHAV.EMode)value);
                    break;
                case SpeedGameRT_VProperty.RTVP_Bars:
                    UnionBars bars = new UnionBars();
                    // The packed value is read through UnionBars. Damage is the drop in current
                    // HP: going from 100 to 70 calls OnHurt(30). A rise, or the first update from
                    // 0, shows nothing.
                    bars.BarsValue = value;
                    int lost = mBars.HpCurrent - bars.ValueCurrent;
                    mBars.HpMax = bars.ValueMax;
                    mBars.HpCurrent = bars.ValueCurrent;
                    if (lost > 0)
                    {
                        OnHurt(lost);
                    }
                    break;
                case SpeedGameRT_VProperty.RTVP_Name:
                    // Null strings become empty so the head bar text joins cleanly.
                    mName = strValue ?? string.Empty;
                    OnUpdateHeadInfo();
                    break;
                case SpeedGameRT_VProperty.RTVP_Title:
                    mBars.mTiltle = strValue ?? string.Empty;
                    OnUpdateHeadInfo();
                    break;
                case SpeedGameRT_VProperty.RTVP_GuildId:
                    mGuildId = (uint)value;
                    break;
                case SpeedGameRT_VProperty.RTVP_Target:
                    // The value is truncated to a byte.
                    mTargetSlot = (byte)value;
                    break;
                case SpeedGameRT_VProperty.RTVP_BuffFX:
                    SetBuffFX(value);
                    break;
                default:
                    base.ApplyVisualProperty(gameCycle, prop, value, strValue);
                    break;
            }
        }

        /// <summary>
        /// The damage floats over the entity; a blow on the user's target counts in its hits in a
        /// row.
        /// </summary>
        private void OnHurt(int damage)
        {
            // The popup event carries the entity slot, the damage text and "AttackDamage". It is
            // skipped when AddEvent returns null.
            ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIAddHeadDynamicPanel);
            if (e != null)
            {
                e.AddParameter(mSlot);
                e.AddParameter(damage.ToString());
                e.AddParameter("AttackDamage");
            }
            UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
            // A hit is counted only when the user has this entity selected and this entity is not
            // the user.
            if (user != null && user != this && user.Selection == mSlot)
            {
                user.AddCombatHit();
            }
        }

        public CAttack GetAttack(int id, int level)
        {
            // Both ids are narrowed to short for the lookup.
            return Singleton<CAttackListManager>.GetInstance().GetAttackFromID((short)id, (short)level);
        }

        public void PlayAttachedAudio(string audio, Vector3 offset, byte slot)
        {
            // The audio is created at the current position plus the offset. With a model transform
            // it then follows that transform, otherwise it stays where it was created.
            AudioManager.AudioInof info = Singleton<AudioManager>.GetInstance().CreateAudioInfo(audio, GetPosition() + offset);
            if (info != null)
            {
                if (mInstance != null && mInstance.GetTransform() != null)
                {
                    info.Follow(mInstance.GetTransform(), offset);
                }
                info.PlayAudio();
            }
        }

        public void PlayCharacterEventFx(TCharacterStaticFXType type, float time)
        {
            // The effect is looked up by the enum value's name and placed at the entity's current
            // position.
            Singleton<FxManager>.GetInstance().InstantFx(type.ToString(), GetPosition(), time);
        }

        public void UpdateFX()
        {
            RefreshEffects();
        }

        public void RemoveAllAttachedFX()
        {
            // This clears the buff effect list directly, the same step taken when the entity is
            // removed.
            mBuffFXList.Clear();
        }
    }
}
