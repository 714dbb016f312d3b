/// <summary>
/// A team member: the basic data, its hit and mana points and its position on the map.
/// </summary>
public class CTeamMemberDataEx : CTMBasicData
{
    public uint HP;
    public uint MP;
    public int PosX;
    public int PosY;

    public string Name
    {
        get { return name; }
    }
}
