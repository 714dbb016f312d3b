using UnityEngine;
using Common;

namespace FenteDex
{
    /// <summary>
    /// The effects of a character: its buffs' effects, its attacks' effects, its sounds.
    /// </summary>
    public partial class CharacterEntity
    {
        protected BuffFXList mBuffFXList = new BuffFXList();

        partial void UpdateEffects()
        {
            mBuffFXList.OnUpdate(this);
        }

        partial void RefreshEffects()
        {
            mBuffFXList.RefreshAllFX(this);
        }

        partial void ClearEffects()
        {
            mBuffFXList.Clear();
        }

        partial void SetBuffFX(long fxIds)
        {
            mBuffFXList.UpdateBuffFX(this, fxIds);
        }

        public CAttack GetAttack(int id, int level)
        {
            return Singleton<CAttackListManager>.GetInstance().GetAttackFromID((short)id, (short)level);
        }

        public void PlayAttachedAudio(string audio, Vector3 offset, byte slot)
        {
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
            Singleton<FxManager>.GetInstance().InstantFx(type.ToString(), GetPosition(), time);
        }

        public void UpdateFX()
        {
            RefreshEffects();
        }

        public void RemoveAllAttachedFX()
        {
            mBuffFXList.Clear();
        }
    }
}
