/// <summary>
/// A row of the group upgrade config (configiu): the level and what upgrading to it costs.
/// </summary>
public class GroupUpdateInfo
{
    public string level = string.Empty;
    public string upgrade_cost = string.Empty;
}
