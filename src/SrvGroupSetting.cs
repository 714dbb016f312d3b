/// <summary>
/// How the server list is grouped: servers per group and the sort order of groups and of the
/// servers in a group (config package, serGroupInfo, JSON).
/// </summary>
public class SrvGroupSetting
{
    public int GroupLength = 10;
    public bool GroupSortDegressive;
    public bool ShardSortDegressive;
}
