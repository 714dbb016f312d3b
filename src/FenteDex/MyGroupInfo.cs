using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// A group of the group list: whether the user applied to it (8 bits, 1 = applied).
    /// </summary>
    public class MyGroupInfo
    {
        public byte hadAppliedFor;

        public void SerialInfo(ref BitMemStream stream)
        {
            stream.Serial(ref hadAppliedFor);
        }
    }
}
