/*
 * Keeps an entity's buff visual effects in step with a 64-bit value holding four buff IDs.
 * UpdateBuffFX compares each of the four IDs with the previous value; for every slot that changed,
 * it removes the old buff's effects and adds the new one's. Adding builds a BuffFX from the
 * level-1 attack's end effect set when the entity is Ready. Otherwise the ID is queued until
 * RefreshAllFX replays it. OnUpdate must run each frame so delayed effects start and attached
 * effects follow the entity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// Effects for one buff: the attached effects created from its set, plus at most one special
    /// effect.
    /// </summary>
    public class BuffFX   // 用于特效播放排重
    {
        public short BuffID;
        public List<AttachedFX> FXList = new List<AttachedFX>();
        public short BuffIndex = -1;
        public SpecialEffect mPlayingEffcet;
        /// <summary>
        /// Clear uses this to stop the special effect; without it, the effect is stopped with
        /// dataset ID 0.
        /// </summary>
        CharacterEntity mAttachedEntity;
        public void SetAttachedEntity(CharacterEntity attachedEntity)
        {
            this.mAttachedEntity = attachedEntity;
        }

        /// <summary>
        /// The entity argument is not used. Each attached effect is cleared with 0.1f and then
        /// returned to CAttachedFxManager.
        /// </summary>
        public void Clear(CharacterEntity entity)
        {
            foreach (AttachedFX fx in FXList)
            {
                fx.Clear(0.1f);
                Singleton<CAttachedFxManager>.GetInstance().DestroyAttachedFx(fx);
            }
            FXList.Clear();
            BuffID = 0;
            BuffIndex = -1;
            if (mPlayingEffcet != null)
            {
                if (mAttachedEntity != null)
                {
                    mPlayingEffcet.Stop(mAttachedEntity.GetDatasetId());
                }
                else
                {
                    mPlayingEffcet.Stop(0);
                }
            }

            mPlayingEffcet = null;
        }
       
        public void AddFX(AttachedFX fx)
        {
            FXList.Add(fx);
        }

        /// <summary>
        /// Effects that have not started count mPlayDelay down by the frame time and play once it
        /// reaches zero. Every effect then updates against parent. Example: a delay of 0.04 at 60
        /// frames per second plays on the third frame.
        /// </summary>
        public void UpdateFX(CharacterEntity parent)
        {
            for (int ii = 0, size = FXList.Count; ii < size; ++ii)
            {
                if (!FXList[ii].IsPlayingOrPlayed())
                {
                    FXList[ii].mPlayDelay -= Time.deltaTime;
                    if (FXList[ii].mPlayDelay <= 0)
                    {
                        FXList[ii].Play();
                    }
                }

                FXList[ii].Update(parent);
            }
        }
    }

    /// <summary>
    /// mBuffList holds buffs whose effects are set up, mBuffIDList holds IDs that arrived while the
    /// entity was not Ready, and mOldBuff holds the last value seen by UpdateBuffFX.
    /// </summary>
    public class BuffFXList
    {
        const int mBuffFXCount = 4;
        List<BuffFX> mBuffList;
        List<int> mBuffIDList;
        UnionBuffFX mOldBuff;
        public BuffFXList()
        {
            Init();
        }
        public void Init()
        {
            mBuffList = new List<BuffFX>();
            mOldBuff = new UnionBuffFX();
            mBuffIDList = new List<int>();
        }

        /// <summary>
        /// Zeroing mOldBuff makes the next UpdateBuffFX treat every non-zero slot as new.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < mBuffList.Count; ++i)
            {
                mBuffList[i].Clear(null);
            }

            mBuffList.Clear();
            mOldBuff.FXValue = 0;
            mBuffIDList.Clear();
        }
        public void Clear()
        {
            Reset();
        }

        public void OnUpdate(CharacterEntity entity)
        {
            for (int i = 0; i < mBuffList.Count; ++i)
            {
                mBuffList[i].UpdateFX(entity);
            }
        }

        /// <summary>
        /// Returns true once effects are set up, even if no attached effect could be created.
        /// Returns false for a null entity, an unchanged or zero ID, or a missing attack or effect
        /// set.
        /// </summary>
        bool PlayBuffFX(CharacterEntity entity, Int16 buffID, BuffFX buff)
        {
            if (entity == null)
                return false;


            // A new BuffFX starts with BuffID 0, so this also turns away ID 0 before the zero
            // check.
            if (buffID == buff.BuffID)
                return false;

            if (buffID == 0)
            {
                buff.Clear(entity);
                return false;
            }

            buff.Clear(entity);
            buff.BuffID = buffID;
            CAttack attack = entity.GetAttack(buffID, 1);
            if (attack == null)
                return false;

            AnimationFxSet fxSet = attack.AttackEndFX;
            if (fxSet == null || fxSet.Sheet == null)
                return false;

            if (fxSet.Sheet.AttackAnims.Length > 0 && fxSet.Sheet.AttackAnims[0] != Common.TAnimStateStateId.UnknownState)
                entity.SetAnimation(fxSet.Sheet.AttackAnims[0], WrapMode.Default, Common.EAnimCrossFadeType.Default);

            // These infos are shared static scratch values, so they are reset before use rather
            // than keeping data from earlier calls.
            AttachedFX.msTmpBuildInfo.Reset();
            AttachedFX.msTmpTargeterInfo.Reset();
            for (int i = 0; fxSet.FX != null && i < fxSet.FX.Count; ++i)
            {
                AttachedFX pTmpFX = Singleton<CAttachedFxManager>.GetInstance().CreateAttachedFx();
                if (pTmpFX == null)
                {
                    continue;
                }
                AttachedFX.msTmpBuildInfo.Reset();
                AttachedFX.msTmpBuildInfo.Sheet = fxSet.FX[i];

                // With IsIgnoreUserFxLevel set, the weight comes from the entity type; otherwise a
                // fixed weight of 10 is used.
                if (UserController.IsIgnoreUserFxLevel)
                {
                    int weight = Singleton<FxManager>.GetInstance().GetEntityTypeFxWeight(entity.GetEntityType());
                    pTmpFX.Create((EntityCL)entity, ref AttachedFX.msTmpBuildInfo, ref AttachedFX.msTmpTargeterInfo, AttachedFX.TAttachedFxType.StaticFx, weight);
                }
                else
                {
                    pTmpFX.Create((EntityCL)entity, ref AttachedFX.msTmpBuildInfo, ref AttachedFX.msTmpTargeterInfo, AttachedFX.TAttachedFxType.StaticFx, 10);
                }

                if (pTmpFX.FX != null)
                {
                    // Effects on the slot-0 entity survive scene loads. Only effects whose FX
                    // object was created are kept.
                    if (entity.GetSlot() == 0)
                        GameObject.DontDestroyOnLoad(pTmpFX.FX.InstanceObject);
                    buff.FXList.Add(pTmpFX);
                }
            }

            //play audio
            entity.PlayAttachedAudio(fxSet.Sheet.Audio, Vector3.zero, entity.GetSlot());

            // The buff's previous special effect is stopped, and the new one is stopped and then
            // played, replacing any earlier run for this dataset ID.
            if (fxSet.SpecialEffect != null)
            {
                if (buff.mPlayingEffcet != null)
                {
                    buff.mPlayingEffcet.Stop(entity.GetDatasetId());
                }

                fxSet.SpecialEffect.Stop(entity.GetDatasetId());
                fxSet.SpecialEffect.Play(entity.GetDatasetId());
                buff.mPlayingEffcet = fxSet.SpecialEffect;
            }

            return true;
        }

        /// <summary>
        /// The static EntityCL.mUnionBF is shared, so FX1 to FX4 are read back within this call.
        /// Example: if only FX2 changes from 5 to 7, buff 5 is removed and buff 7 added, and the
        /// other slots stay as they are. A slot that changes to 0 only removes.
        /// </summary>
        public bool UpdateBuffFX(CharacterEntity entity, Int64 fxIds)
        {
            EntityCL.mUnionBF.FXValue = fxIds;
            for (int ii = 0; ii < mBuffFXCount; ++ii)
            {
                switch (ii)
                {
                    case 0:
                        if (EntityCL.mUnionBF.FX1 != mOldBuff.FX1)
                        {
                            RemoveBuffFx(entity, mOldBuff.FX1);
                            AddBuffFx(entity, EntityCL.mUnionBF.FX1);
                        }
                        break;
                    case 1:
                        if (EntityCL.mUnionBF.FX2 != mOldBuff.FX2)
                        {
                            RemoveBuffFx(entity, mOldBuff.FX2);
                            AddBuffFx(entity, EntityCL.mUnionBF.FX2);
                        }
                        break;
                    case 2:
                        if (EntityCL.mUnionBF.FX3 != mOldBuff.FX3)
                        {
                            RemoveBuffFx(entity, mOldBuff.FX3);
                            AddBuffFx(entity, EntityCL.mUnionBF.FX3);
                        }
                        break;
                    case 3:
                        if (EntityCL.mUnionBF.FX4 != mOldBuff.FX4)
                        {
                            RemoveBuffFx(entity, mOldBuff.FX4);
                            AddBuffFx(entity, EntityCL.mUnionBF.FX4);
                        }
                        break;
                    default:
                        break;
                }
            }
            // Saved after all four slots, so the next call compares against this value.
            mOldBuff.FXValue = EntityCL.mUnionBF.FXValue;
            return true;
        }

        /// <summary>
        /// On very low quality hardware, the two boss buffs are skipped for entities outside slot
        /// 0. Returns true when the ID is queued, and also after a play attempt whose buff was not
        /// kept.
        /// </summary>
        public bool AddBuffFx(CharacterEntity entity, int buffID)
        {
            if (buffID == 0) return false;
            if (entity == null) return false;

            if (entity.GetSlot()!=0 && HardWareQuality.IsVeryLowQuality())
            {
                if (buffID == Setting.mBossBuff1 || buffID == Setting.mBossBuff2)
                {
                    return false;
                }
            }

            //当前身体状态不适合播放特效
            if (entity.GetEntityStatus() != EntityCL.TEntityStatus.Ready)
            {
                // The ID waits here until RefreshAllFX replays it.
                mBuffIDList.Add(buffID);
                return true;
            }

            BuffFX buff = new BuffFX();
            buff.SetAttachedEntity(entity);
            if (PlayBuffFX(entity, (Int16)buffID, buff))
            {
                mBuffList.Add(buff);
            }
            return true;
        }

        /// <summary>
        /// Applies AddBuffFx's filters, so skipped IDs report success. A queued ID is removed
        /// first; otherwise the first matching buff is cleared and removed. One entry is removed
        /// per call, and false means the ID was in neither list.
        /// </summary>
        public bool RemoveBuffFx(CharacterEntity entity, int buffID)
        {
            if (buffID == 0) return true;
            if (entity == null) return true;

            if (entity.GetSlot()!=0 && HardWareQuality.IsVeryLowQuality())
            {
                if (buffID == Setting.mBossBuff1 || buffID == Setting.mBossBuff2)
                {
                    return true;
                }
            }

            {
                for (int ii = 0; ii < mBuffIDList.Count; ++ii)
                {
                    if (mBuffIDList[ii] == buffID)
                    {
                        mBuffIDList.RemoveAt(ii);
                        return true;
                    }
                }
            }
            {
                for (int ii = 0; ii < mBuffList.Count; ++ii)
                {
                    if (mBuffList[ii].BuffID == buffID)
                    {
                        mBuffList[ii].Clear(entity);

                        mBuffList.RemoveAt(ii);
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Empties the queue and replays its IDs through AddBuffFx, so calling it while the
        /// entity is still not Ready queues every ID again.
        /// </summary>
        public void RefreshAllFX(CharacterEntity entity)
        {
            // The copy is needed because AddBuffFx appends to mBuffIDList while the entity is not
            // Ready; looping over the live list would never end.
            List<int> queued = new List<int>(mBuffIDList);
            mBuffIDList.Clear();
            for (int ii = 0; ii < queued.Count; ++ii)
            {
                AddBuffFx(entity, queued[ii]);
            }
        }
    }
}
