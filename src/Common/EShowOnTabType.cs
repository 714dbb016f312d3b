namespace Common
{
    /// <summary>
    /// The activity tab an activity sheet's ShowTab puts it on.
    /// </summary>
    public enum EShowOnTabType
    {
        en_FieldArea = 1,
        en_TeamPlay,
        en_WorldBoss,
        en_Special,
        en_DuobeiExp,
        en_GroupActivity,
    }
}
