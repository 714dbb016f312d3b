using FenteDex;
using ZenraLix;

/// <summary>
/// Giving flowers: whether the count window was opened to give them to a friend, the bag
/// location and count it chose, and the request that gives them.
/// </summary>
public class FlowerManager : Singleton<FlowerManager>
{
    public bool IsGiveFriend;
    public INVENTORY.TInvLocation FlowerInvLoc;
    public int FlowerNumber;

    /// <summary>
    /// "ITEM:GIVE_FLOWER": the bag slot (16 bits), the count (16 bits) and the receiver's short id
    /// (32 bits).
    /// </summary>
    public void SendGiveFlowerMsg(ushort slot, short count, ulong receiverShortId)
    {
        BitMemStream msg = T3MsgHandle.MsgClient.Begin("ITEM:GIVE_FLOWER");
        if (msg != null)
        {
            uint receiver = (uint)receiverShortId;
            msg.Serial(ref slot);
            msg.Serial(ref count);
            msg.Serial(ref receiver);
            FenteDex.Singleton<GameClient>.GetInstance().GetNetManager().SendActionGeneric(msg);
        }
    }
}
