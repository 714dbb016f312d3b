/// <summary>
/// Attack target kinds: AttactPlayers is 0, and AttactMonster is 1.
/// </summary>
public enum TAttactTargetType
{
    AttactPlayers = 0,
    AttactMonster,
}
