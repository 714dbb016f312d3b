using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// A player who asks to join the user's group: id (64 bits) and name.
    /// </summary>
    public class ApproveMemberInfo
    {
        public ulong mId;
        public string name = string.Empty;

        public void SerialInfo(ref BitMemStream stream)
        {
            stream.SerialUInt64(ref mId);
            stream.Serial(ref name);
        }
    }
}
