/// <summary>
/// Which enchant reply a view refresh comes from.
/// </summary>
public enum EchType
{
    UnKnown,
    enEchInfo,
    enEnchant,
    enReplace,
}
