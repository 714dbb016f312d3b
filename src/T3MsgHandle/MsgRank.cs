using FenteDex;
using ZenraLix;

namespace T3MsgHandle
{
    /// <summary>
    /// Rank lists: the top list and the list around the player come to RankManager, which reads
    /// them; a list is asked for by its type byte.
    /// </summary>
    class MsgRank : MsgSuperFather
    {
        public override void RegisterMessageHandler()
        {
            AddMessageHandler("RANK:LIST", ImpulseRankList);
            AddMessageHandler("RANK:PEER_LIST", ImpulsePeerRankList);
        }

        public void ImpulseRankList(ref BitMemStream impulse)
        {
            Singleton<RankManager>.GetInstance().RecievedNewRankList(ref impulse);
        }

        public void ImpulsePeerRankList(ref BitMemStream impulse)
        {
            Singleton<RankManager>.GetInstance().ReceivedPeerRankList(ref impulse);
        }

        public static void RequireRankList(RankManager.TRankType rankType)
        {
            BitMemStream msg = MsgClient.Begin("RANK:REQUIRE");
            if (msg != null)
            {
                byte type = (byte)rankType;
                msg.Serial(ref type);
                PushToServer(msg);
            }
        }
    }
}
