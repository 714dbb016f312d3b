/// <summary>
/// One player of a rank list, read in the order the server writes it.
/// </summary>
public class TLeaderboardNode
{
    public ulong _CharEid;
    public string _CharName = string.Empty;
    public byte _CharRole;
    public byte _Sex;
    public int _Level;
    public int _RankValue;

    public void Serial(ref ZenraLix.BitMemStream stream)
    {
        stream.SerialUInt64(ref _CharEid);
        stream.Serial(ref _CharName);
        stream.Serial(ref _CharRole);
        stream.Serial(ref _Sex);
        stream.Serial(ref _Level);
        stream.Serial(ref _RankValue);
    }
}
