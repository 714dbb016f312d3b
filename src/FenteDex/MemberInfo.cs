using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// A member of the user's group: id (64 bits), name, title (32 bits), online (1 bit).
    /// </summary>
    public class MemberInfo
    {
        public ulong mId;
        public string name = string.Empty;
        public uint iuTitle;
        public bool isOnline;

        public void SerialInfo(ref BitMemStream stream)
        {
            stream.SerialUInt64(ref mId);
            stream.Serial(ref name);
            stream.Serial(ref iuTitle);
            stream.Serial(ref isOnline);
        }
    }
}
