/*
 * Activity kinds numbered from Unknown at zero; each member takes the next value, ending with
 * HellJudge at 16.
 */
namespace Common
{
    public enum EActivityType
    {
        Unknown = 0,
        Multi,
        PVE,
        SinglePve,
        Challenge,
        Guide,
        ImmortalMission,
        IMBattle,
        UnionBoss,
        unionBossH,
        unionBossJ,
        Meet,
        KunLun,
        KunLunJing,
        Battlefield,
        Treasure,
        HellJudge,
    }
}
