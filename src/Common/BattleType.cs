/*
 * Battle kinds by scope, from banned to entire map, with Unknown first.
 */
namespace Common
{
    public enum BattleType
    {
        Unknown = 0,
        BanBattle,
        ScopeBattle,
        EntireMapBattle,
    }
}
