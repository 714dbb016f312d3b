/*
 * Provides one lazily created BuffsManager for the player, bound to the "MODIFIERS:BONUS" branch.
 */
using Common;
namespace FenteDex
{
    /// <summary>
    /// 玩家奖励管理类
    /// </summary>
    public class PlayerBuffManager : BuffsManager
    {
        private static PlayerBuffManager mInstance = null;

        public bool mIsInit = false;
        public static PlayerBuffManager GetInstance()
        {
            if (mInstance == null)
            {
                mInstance = new PlayerBuffManager();
            }
            return mInstance;
        }

        /// <summary>
        /// Clear runs first because OnInit only appends. Without it, a second Init would duplicate
        /// every slot.
        /// </summary>
        public void Init()
        {
            Clear();

            Load();
        }


        private void Load()
        {
            OnInit("MODIFIERS");
        }

        public override void Clear()
        {
            base.Clear();
        }    
    }
}
