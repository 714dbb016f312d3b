/// <summary>
/// The group a character property belongs to.
/// </summary>
public enum CharacterPropertyType
{
    BattleProperty,
}
