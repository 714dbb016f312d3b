/*
 * Wraps one pooled particle instance that is spawned for an entity from an animation fx sheet and
 * then kept positioned relative to that entity. Create settles on a stick mode, picks a spawn
 * point from the entity position, a named bone, a weapon or the top of its collider, asks the
 * FxManager singleton for the particle, and records mode, offset and timeout in public fields.
 * Update then moves the particle on each call according to the recorded StickMode. Clear stops the
 * particle and hands it back to FxManager. mPlayDelay doubles as a play flag: Play writes the -1
 * sentinel that IsPlayingOrPlayed looks for.
 */
#region

using System;
using T3Sheets;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

namespace FenteDex
{
    #region Attached Fx

    public class AttachedFX : IPooledObjSupporter
    {
        /// <summary>
        /// Create branches on this value: StaticFx resets local rotation and may be hidden when
        /// scene fx are off, SkillFx takes the parent's wanted rotation and may be hidden when sync
        /// fx are off, and None gets neither treatment.
        /// </summary>
        public enum TAttachedFxType
        {
            SkillFx,
            StaticFx,
            None,
        } ;

        /// <summary>
        /// Slot 0xff marks an unset record; Reset writes it and IsValid tests against it. Create
        /// copies the whole struct into TgterInfo, and Clear resets that copy, not the caller's.
        /// </summary>
        public struct TargeterInfo
        {
            public byte Slot;
            public FxStickMode StickMode;
            public Vector3 StickOffset;
            public Vector3 DefaultPos;


            public int TargeterBoneId;
            public Vector3 TargeterPos;

            public void Reset()
            {
                Slot = 0xff;
                StickMode.Reset();
                StickOffset.Set(0, 0, 0);
                DefaultPos.Set(0, 0, 0);
                TargeterPos.Set(0, 0, 0);
                TargeterBoneId = -1;
            }

            public bool IsValid()
            {
                return (Slot != 0xff);
            }
        } ;

        /// <summary>
        /// Create reads Sheet, StickMode, TimeOut and MaxNumAnimCount, and writes the resolved
        /// mode's offsets back into StickOffset, so the caller's struct changes after the call.
        /// </summary>
        public struct BuildInfo
        {
            public AnimationFxSheet Sheet;
            public FxStickMode StickMode;
            public Vector3 StickOffset;
            public Matrix4x4 StaticMatrix;
            public uint MaxNumAnimCount;
            public float TimeOut;
            public double StartTime;
            // 该动画fx延时多久才创建
            public float DelayBeforeStart;

            /// <summary>
            /// Leaves StaticMatrix and MaxNumAnimCount untouched. TimeOut falls back to 5.0, which
            /// Create keeps only when the particle reports no positive Duration plus LifeTime.
            /// </summary>
            public void Reset()
            {
                Sheet = null;
                StickMode.Reset();
                StickOffset.Set(0, 0, 0);
                TimeOut = 5.0f;
                StartTime = 0;
                DelayBeforeStart = 0;
            }
        } ;

        /// <summary>
        /// These static members are single instances shared by every AttachedFX object.
        /// </summary>
        public static TargeterInfo msTmpTargeterInfo = new TargeterInfo();

        public static BuildInfo msTmpBuildInfo = new BuildInfo();

        public static AnimationFxSet msAnimationFxSet = new AnimationFxSet();
        public static System.Text.StringBuilderEx mTempString = new System.Text.StringBuilderEx();

        public AttachedFX()
        {
            Clear();
        }

        ~AttachedFX()
        {
        }

        /// <summary>
        /// Sentinel stored in mPlayDelay by Play. Any other value, such as the sheet delay copied
        /// by Create or 0 from Reset, reads as not yet played; a sheet delay of exactly -1.0 would
        /// also read as played.
        /// </summary>
        static float PlayedConstVar = -1.0f;

        public bool IsPlayingOrPlayed()
        {
            return mPlayDelay == PlayedConstVar;
        }

        /// <summary>
        /// Writes the sentinel even when FX is null, so IsPlayingOrPlayed turns true whether or not
        /// a particle exists.
        /// </summary>
        public void Play()
        {
            if (FX != null)
            {
                FX.Play();
            }

            mPlayDelay = PlayedConstVar;
        }


        /// <summary>
        /// Clear first returns any live particle to FxManager with zero delay. The steps after it
        /// zero spawn and timing data and put both bone ids back to USER_BONE_UNKNOWN and StickMode
        /// back to Unknown.
        /// </summary>
        public virtual void Reset()
        {
            Clear();

            SpawnPos.Set(0, 0, 0);
            SpawnTime = 0;
            MaxAnimCount = 0;
            TimeOutDate = 0;
            StickMode = FxStickMode.TStickMode.Unknown;
            UserBoneID = T3Sheets.NpcSheet.VisualBones.USER_BONE_UNKNOWN;
            Offset.Set(0, 0, 0);
            TgterInfo.Reset();
            TargeterUserBoneID = T3Sheets.NpcSheet.VisualBones.USER_BONE_UNKNOWN;
            mPlayDelay = 0;
        }

        /// <summary>
        /// Calls Clear before delegating, so a particle the object already holds is released first.
        /// A null Sheet leaves the object cleared with no FX.
        /// </summary>
        public void Create(EntityCL parent, ref BuildInfo buildInfo, ref TargeterInfo targeterInfo,
                           TAttachedFxType fxType, int fxWeight = 10)
        {
            Clear();

            if (buildInfo.Sheet == null)
            {
                return;
            }

            Create(parent, null, ref buildInfo, ref targeterInfo, fxType, fxWeight);
        }


        /// <summary>
        /// Does not call Clear itself; the other overload does that before calling here.
        /// </summary>
        public void Create(EntityCL parent, ParticleInstance instance, ref BuildInfo buildInfo,
                           ref TargeterInfo targeterInfo, TAttachedFxType type, int fxWeight = 10)
        {
            if (buildInfo.Sheet == null)
            {
                return;
            }

            // Starting timeout; it is replaced further down when the created particle reports a
            // positive Duration plus LifeTime.
            TimeOutDate = buildInfo.TimeOut;

            // The caller's stick mode wins when valid, otherwise the sheet's default is used.
            FxStickMode stickMode = buildInfo.StickMode.IsValid() ? buildInfo.StickMode : buildInfo.Sheet.StickMode;


            AniFX = buildInfo.Sheet;
            // Copies the sheet's delay, so IsPlayingOrPlayed stays false until Play is called.
            mPlayDelay = buildInfo.Sheet.mPlayDelay;
            StickMode = stickMode.Mode;
            SpawnTime = Time.time;
            MaxAnimCount = buildInfo.MaxNumAnimCount;
            TgterInfo = targeterInfo;


            // The resolved mode's offsets overwrite the caller's StickOffset through the ref
            // parameter. Every spawn branch adds this value; for example offsets (0,1.5,0) with
            // the parent at (10,0,5) give a Spawn position of (10,1.5,5).
            buildInfo.StickOffset.Set(stickMode.OffsetX, stickMode.OffsetY, stickMode.OffsetZ);
            Offset = buildInfo.StickOffset;

            // Set to true only when FxManager reports IsLQDeviceToShutDownFx and the sheet sets
            // mHideOnLQDevice. It is passed as the last argument of each CreateParticleInstance
            // call below.
            bool enableAttachedFx = false;
            if (AniFX != null && Singleton<FxManager>.GetInstance().IsLQDeviceToShutDownFx() && AniFX.mHideOnLQDevice)
            {
                enableAttachedFx = true;
            }

            switch (StickMode)
            {
                // Fixed world point; Update pins FX.Pos back to SpawnPos on every call.
                case FxStickMode.TStickMode.Spawn:
                    SpawnPos = parent.GetPosition() + buildInfo.StickOffset;

                    FX = Singleton<FxManager>.GetInstance()
                                             .CreateParticleInstance(AniFX.PSName, SpawnPos, fxWeight, enableAttachedFx);

                    break;

                // When the entity has no instance object, the particle goes to the entity position
                // plus offset and no bone is recorded.
                case FxStickMode.TStickMode.UserBone:
                case FxStickMode.TStickMode.Follow:
                case FxStickMode.TStickMode.VisualBone:
                {
                    Transform boneTransform = null;
                    if (parent.GetInstance() == null || parent.GetInstance().InstanceObject == null)
                    {
                        SpawnPos = buildInfo.StickOffset + parent.GetPosition();
                        FX = Singleton<FxManager>.GetInstance()
                                                 .CreateParticleInstance(AniFX.PSName, SpawnPos, fxWeight,
                                                                         enableAttachedFx);
                    }
                    else
                    {
                        int boneID = parent.GetBoneIDByName(stickMode.UserBoneName);
                        // The id is narrowed to a byte, and Follow mode in Update looks the bone
                        // up again with this stored value.
                        UserBoneID = (byte)boneID;

                        if (boneID != NpcSheet.VisualBones.USER_BONE_UNKNOWN)
                        {
                            boneTransform = parent.GetInstance().GetBoneByID(boneID);
                            if (boneTransform != null)
                            {
                                SpawnPos = buildInfo.StickOffset + boneTransform.position;


                                FX = Singleton<FxManager>.GetInstance().CreateParticleInstance(AniFX.PSName, SpawnPos,
                                                                                               fxWeight, enableAttachedFx);
                                if (FX != null)
                                {
                                    if (StickMode == FxStickMode.TStickMode.UserBone ||
                                        StickMode == FxStickMode.TStickMode.VisualBone)
                                    {
                                        // Parenting makes the particle ride the bone, so Update
                                        // leaves UserBone and VisualBone alone. Follow stays
                                        // unparented and is moved by Update. VisualBone then
                                        // shifts the local position by the entity's visual bone
                                        // offset.
                                        FX.Parent(boneTransform);
                                        if (StickMode == FxStickMode.TStickMode.VisualBone)
                                        {
                                            FX.LocalPos += parent.GetVisualBoneOffset(stickMode.UserBoneName,
                                                                                      NpcSheet.VisualBones.VisualBoneType
                                                                                              .FxStickBone);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The bone id resolved but no transform was found. The particle is
                                // created under the name "tempFxObject" instead of the sheet's
                                // PSName, and the mode is downgraded to Follow with no bone, so
                                // Update tracks the entity position.
                                SpawnPos = buildInfo.StickOffset + parent.GetPosition();
                                FX = Singleton<FxManager>.GetInstance().CreateParticleInstance("tempFxObject", SpawnPos,
                                                                                               fxWeight, enableAttachedFx);
                                StickMode = FxStickMode.TStickMode.Follow;
                                UserBoneID = NpcSheet.VisualBones.USER_BONE_UNKNOWN;
                            }
                        }
                        else
                        {
                            SpawnPos = buildInfo.StickOffset + parent.GetPosition();
                            FX = Singleton<FxManager>.GetInstance().CreateParticleInstance(AniFX.PSName, SpawnPos, fxWeight,
                                                                                           enableAttachedFx);
                        }
                    }
                }

                    break;

                case FxStickMode.TStickMode.AttachWeapon:
                {
                    // Only a CharacterEntity gets a particle here; other parents leave FX null and
                    // Create returns early. A weapon object is preferred, otherwise the
                    // "HP_weaponR" bone is used.
                    CharacterEntity characterEntity = parent as CharacterEntity;
                    if (characterEntity != null)
                    {
                        ExCharacterStaticWeapon extChaStaiWea = characterEntity.GetWeapon();
                        if (extChaStaiWea != null)
                        {
                            SpawnPos = buildInfo.StickOffset + extChaStaiWea.Pos;

                            FX = Singleton<FxManager>.GetInstance()
                                                     .CreateParticleInstance(AniFX.PSName, SpawnPos, fxWeight,
                                                                             enableAttachedFx);
                            if (FX != null)
                            {
                                FX.AttachToWeapon(extChaStaiWea, buildInfo.StickOffset);
                            }
                        }
                        else
                        {
                            if (characterEntity.GetInstance() != null)
                            {
                                int boneID = characterEntity.GetInstance().GetBoneIDByName("HP_weaponR");
                                if (boneID != NpcSheet.VisualBones.USER_BONE_UNKNOWN)
                                {
                                    Transform boneTransform = parent.GetInstance().GetBoneByID(boneID);
                                    if (boneTransform != null)
                                    {
                                        SpawnPos = buildInfo.StickOffset + boneTransform.position;
                                        FX = Singleton<FxManager>.GetInstance()
                                                                 .CreateParticleInstance(AniFX.PSName, SpawnPos,
                                                                                         fxWeight, enableAttachedFx);
                                        if (FX != null)
                                        {
                                            FX.AttachToWeapon(boneTransform, buildInfo.StickOffset);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                    break;

                // The offset is built in the entity's local space: controller center plus stick
                // offset, raised by half the height, or else box center raised by half its y size.
                // With neither collider, Offset keeps the stick offset set earlier.
                case FxStickMode.TStickMode.BoxColiderTop:
                {
                    if (parent.GetInstance() == null || parent.GetInstance().InstanceObject == null)
                    {
                        SpawnPos = buildInfo.StickOffset + parent.GetPosition();
                        FX = Singleton<FxManager>.GetInstance()
                                                 .CreateParticleInstance(AniFX.PSName, SpawnPos, fxWeight,
                                                                         enableAttachedFx);
                    }
                    else
                    {
                        Transform transform = parent.GetInstance().InstanceObject.transform;
                        CharacterController controller = parent.GetInstance().CharacterController;
                        BoxCollider boxCollider = parent.GetInstance().Boxcollider;
                        if (controller != null && controller.height != 0)
                        {
                            // Example: controller center (0,1,0), height 2 and a zero stick offset
                            // give local (0,2,0), the top of the capsule.
                            Offset = controller.center + buildInfo.StickOffset;
                            Offset.y += controller.height / 2.0f;
                        }
                        else if (boxCollider != null)
                        {
                            Offset = boxCollider.center + buildInfo.StickOffset;
                            Offset.y += boxCollider.size.y / 2.0f;
                        }
                        SpawnPos = transform.TransformPoint(Offset);
                        // Converts Offset into a world-space delta from the transform, so Update
                        // can add it to parent.GetPosition(). The delta includes the rotation and
                        // scale at creation time and is not recomputed later.
                        Offset = SpawnPos - transform.position;
                        FX = Singleton<FxManager>.GetInstance()
                                                 .CreateParticleInstance(AniFX.PSName, SpawnPos, fxWeight, enableAttachedFx);
                    }
                }
                    break;

                default:
                    break;
            }

            // With no particle, rotation, timeout and visibility are skipped, and TimeOutDate
            // keeps buildInfo.TimeOut.
            if (FX == null)
            {
                return;
            }

            if (type == TAttachedFxType.StaticFx)
            {
                FX.LocalRotate = Quaternion.identity;
            }

            if (type == TAttachedFxType.SkillFx)
            {
                if (parent != null)
                {
                    FX.Rotate = parent.GetWantRotation();
                }
            }

            // Example: Duration 2 and LifeTime 1.5 replace the timeout with 3.5; a sum of 0 or
            // less keeps the build value.
            float currentTimeOut = FX.Duration + FX.LifeTime;
            if (currentTimeOut > 0)
            {
                TimeOutDate = currentTimeOut;
            }

            if (type == TAttachedFxType.SkillFx)
            {
                // Skill particles are deactivated, not released, when FxManager reports that sync
                // fx are off.
                if (!Singleton<FxManager>.GetInstance().IsSyncFxUp())
                {
                    if (FX.InstanceObject != null)
                    {
                        FX.InstanceObject.SetActive(false);
                    }
                }
            }

            // Static particles on anything but a SimpleNpc are deactivated when scene fx are off.
            if (parent.GetEntityType() != EntityType.SimpleNpc && type == TAttachedFxType.StaticFx)
            {
                if (!Singleton<FxManager>.GetInstance().IsSceneFxUp())
                {
                    if (FX.InstanceObject != null)
                    {
                        FX.InstanceObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the pooled object from any bone or weapon parent before it goes back to
        /// FxManager with zero delay. Only AniFX and TgterInfo are reset; the other fields keep
        /// their values until Reset.
        /// </summary>
        public void Clear()
        {
            if (FX != null && !FX.Empty())
            {
                if (FX.InstanceObject != null)
                {
                    // 解除PooledObject's Parent
                    FX.InstanceObject.transform.parent = null; // 解除PooledObject's Parent
                }
                FX.Stop();
                Singleton<FxManager>.GetInstance().AddFX(FX, 0.0f);
                FX = null;
            }

            AniFX = null;
            TgterInfo.Reset();
        }

        /// <summary>
        /// Same release path, but it passes the caller's timeout and false on to AddFX instead of a
        /// zero delay.
        /// </summary>
        public void Clear(float timeOut)
        {
            if (FX != null && !FX.Empty())
            {
                if (FX.InstanceObject != null)
                {
                    FX.InstanceObject.transform.parent = null; // 解除PooledObject's Parent
                }
                FX.Stop();
                Singleton<FxManager>.GetInstance().AddFX(FX, timeOut, false);
                FX = null;
            }

            AniFX = null;
            TgterInfo.Reset();
        }


        /// <summary>
        /// Does nothing unless both AniFX and FX are set. Parented modes, including VisualBone
        /// under default, need no per-call update.
        /// </summary>
        public void Update(EntityCL parent)
        {
            if (parent == null)
            {
                return;
            }

            if (AniFX != null && FX != null)
            {
                switch (StickMode)
                {
                    case FxStickMode.TStickMode.UserBone:
                    case FxStickMode.TStickMode.AttachWeapon:
                        break;

                    // Looks the stored bone up again on each call and falls back to the entity
                    // position when it is gone. Example: bone at (1,2,3) with Offset (0,0.5,0)
                    // gives (1,2.5,3).
                    case FxStickMode.TStickMode.Follow:
                    {
                        //将挂在骨骼上的特效修改为挂在目标点上
                        if (UserBoneID != NpcSheet.VisualBones.USER_BONE_UNKNOWN)
                        {
                            Transform defaultBone = parent.GetInstance().GetBoneByID(UserBoneID);
                            if (defaultBone != null)
                            {
                                FX.Pos = defaultBone.position + Offset;
                            }
                            else
                            {
                                FX.Pos = parent.GetPosition() + Offset;
                            }
                        }
                        else
                        {
                            FX.Pos = parent.GetPosition() + Offset;
                        }

                        break;
                    }
                    // Re-pins the particle to its recorded spawn point on each call.
                    case FxStickMode.TStickMode.Spawn:
                    case FxStickMode.TStickMode.SpawnPermanent:
                        FX.Pos = SpawnPos;
                        break;

                    // Offset here is the world-space delta computed in Create, so the particle
                    // keeps its height above the moving entity.
                    case FxStickMode.TStickMode.BoxColiderTop:
                    {
                        if (parent != null && FX != null)
                        {
                            FX.Pos = parent.GetPosition() + Offset;
                        }
                    }
                        break;

                    default:
                        break;
                }
            }
        }

        public TargeterInfo TgterInfo;

        /// <summary>
        /// Byte bone id from Create's bone lookup; USER_BONE_UNKNOWN makes Follow track the entity
        /// position.
        /// </summary>
        public byte UserBoneID = T3Sheets.NpcSheet.VisualBones.USER_BONE_UNKNOWN;
        public byte TargeterUserBoneID;


        public ParticleInstance FX;
        public AnimationFxSheet AniFX;
        public Vector3 SpawnPos;
        public double SpawnTime;
        public uint MaxAnimCount;
        /// <summary>
        /// Create stores a span here, either the build TimeOut or the particle's Duration plus
        /// LifeTime, rather than an absolute time. SpawnTime holds Time.time at creation.
        /// </summary>
        public double TimeOutDate;
        public FxStickMode.TStickMode StickMode;
        /// <summary>
        /// Added to a bone or entity position by Update. For BoxColiderTop it is a world-space
        /// delta; for the other modes it is the resolved stick offset.
        /// </summary>
        public Vector3 Offset;

        /// <summary>
        /// Sheet delay after Create, 0 after Reset, and -1 once Play has run.
        /// </summary>
        public float mPlayDelay;
    } ;

    #endregion
}
