/// <summary>
/// Unknow is 0, so a default SkillsType reads as Unknow.
/// </summary>
public enum SkillsType
{
    Unknow = 0,
    EnabelStudy,
    Upgrade,
}
