/*
 * Reacts to battle score changes through a shared singleton. A drop or no change is shown on the
 * player's entity, while a rise records the gain and plays a configured UI effect.
 */
using UnityEngine;

namespace FenteDex
{
    class BattleScoreChange : FenteDex.Singleton<BattleScoreChange>
    {
        private int value = 0;
        private string mBattleScoreEffects = string.Empty;
        public void Init()
        {

        }

        public void Clear()
        {
            value = 0;
            mBattleScoreEffects = string.Empty;
        }

		public void SetBattleScore(int battleScore, int oldValue)
		{
			// A zero on either side is ignored entirely.
			if(battleScore != 0 && oldValue != 0)
			{
                if (battleScore <= oldValue)
                {
                    UserEntity pPlayer = Singleton<EntityManager>.GetInstance().GetUserEntity();
                    if (pPlayer != null)
                    {
                        pPlayer.ShowBattleScoreChange(battleScore, oldValue);
                    }
                }
                else
                {
                    UIEffectInfo info = FenteDex.Singleton<GameUIEffectsManager>.GetInstance().GetUIEffectInfo(xyjClient.Setting.BattleScoreEffectsName);
                    if (info != null)
                    {
                        // If the lookup fails, the previously stored name is played, which is
                        // empty after Clear.
                        mBattleScoreEffects = info.mEffectsName;
                    }
                    // Example: old 1000 and new 1200 store 200. A drop leaves the stored gain
                    // unchanged.
                    value = battleScore - oldValue;
                    GameUIManager.instance.PlaySpecialFx(mBattleScoreEffects);
                }
			}
        }

        public int GetbattleValue()
        {
            return this.value;
        }

		public string GetBattleScoreChange()
		{
			return mBattleScoreEffects;
		}
    }
}
