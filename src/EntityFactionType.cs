/// <summary>
/// Entity factions: monster is zero and player is one.
/// </summary>
public enum EntityFactionType
{
    eEntityFactionMonster = 0,
    eEntityFactionPlayer,
}
