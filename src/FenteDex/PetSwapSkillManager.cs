namespace FenteDex
{
    /// <summary>
    /// Pet skill swapping; the swap itself is the server's (MsgMagicWeapon.SendSwapSkill), so
    /// there is no state to set up or clear.
    /// </summary>
    class PetSwapSkillManager : Singleton<PetSwapSkillManager>
    {
        public void Init()
        {
        }

        public void Clear()
        {
        }
    }
}
