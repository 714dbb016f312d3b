using Common;
using ZenraLix;

/// <summary>
/// A character in one of the friend lists, as the server sends it: full id (64 bits), role id,
/// name, level, role and sex (8 bits each), pvp and battle scores, online (1 bit), then the
/// energy the friend can still give and the energy the user can still give the friend.
/// </summary>
public class FriendInfo
{
    public ulong fullID;
    public uint roleID;
    public string name = string.Empty;
    public uint level;
    public ERole role;
    public ESex sex;
    public uint pvpScore;
    public uint battleScore;
    public bool isOnline;
    public uint friendGiveEnergyTimes;
    public uint giveEnergyToFriendTimes;

    public void Serial(ref BitMemStream stream)
    {
        byte roleValue = 0;
        byte sexValue = 0;
        stream.SerialUInt64(ref fullID);
        stream.Serial(ref roleID);
        stream.Serial(ref name);
        stream.Serial(ref level);
        stream.Serial(ref roleValue);
        stream.Serial(ref sexValue);
        stream.Serial(ref pvpScore);
        stream.Serial(ref battleScore);
        stream.Serial(ref isOnline);
        stream.Serial(ref friendGiveEnergyTimes);
        stream.Serial(ref giveEnergyToFriendTimes);
        role = (ERole)roleValue;
        sex = (ESex)sexValue;
    }
}
