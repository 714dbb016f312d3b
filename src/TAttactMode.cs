/// <summary>
/// Attack modes: AllKill is 0, and UnionExcept follows as 1.
/// </summary>
public enum TAttactMode
{
    AllKill = 0,
    UnionExcept,
}
