using Common;
using ZenraLix;

/// <summary>
/// A character in a team slot (member or applicant): full id (64 bits), name, level, honour,
/// role and sex (8 bits each). DataSetIndex is the slot; Present tells whether it is taken.
/// </summary>
public class CTMBasicData
{
    public uint DataSetIndex;
    public bool Present;
    public ulong FullId;
    public string name = string.Empty;
    public uint Level;
    public uint Hornor;
    public ERole Role;
    public ESex Sex;

    public void Serial(ref BitMemStream stream)
    {
        byte roleValue = 0;
        byte sexValue = 0;
        stream.SerialUInt64(ref FullId);
        stream.Serial(ref name);
        stream.Serial(ref Level);
        stream.Serial(ref Hornor);
        stream.Serial(ref roleValue);
        stream.Serial(ref sexValue);
        Role = (ERole)roleValue;
        Sex = (ESex)sexValue;
    }
}
