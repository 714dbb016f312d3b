/*
 * Auto battle setting kinds; HPScale, zero, is the only member.
 */
namespace Common
{
    public enum AutoBattleType
    {
        HPScale = 0,
    }
}
