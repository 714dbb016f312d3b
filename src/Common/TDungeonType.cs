namespace Common
{
    /// <summary>
    /// The kind of the dungeon being played (DungeonManager.GetDunType).
    /// </summary>
    public enum TDungeonType
    {
        Unknown = 0,
        SinglePvP,
        ChallengePvP,
        TeamPvP,
        WildPvP,
        HLWildPvP,
        CangQiongPK,
        Battlefield,
        Meet,
        PetHouse,
        SingleGameble,
        UnionBoss,
        UnionBossH,
        UnionBossJ,
    }
}
