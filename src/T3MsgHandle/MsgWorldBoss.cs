/*
 * Forwards the four world-boss dungeon messages (damage list, result, start and multi-activity
 * end) to WorldBossManager. Each handler passes the stream unread, so the manager's OnRecvDamage,
 * OnRecvResult, OnRecvStart and OnEnd methods read the fields.
 */
using FenteDex;

namespace T3MsgHandle
{
    class MsgWorldBoss: MsgSuperFather
    {
        public MsgWorldBoss()
        {
        }

        public override void RegisterMessageHandler()
        {
            AddMessageHandler("DUNGN:DMG_LIST", ImpulseWBDamage);
            AddMessageHandler("DUNGN:WB_RESULT", ImpulseWBResult);
            AddMessageHandler("DUNGN:WB_START", ImpulseWBStart);
            // MULTI_ACTIVITY_END also goes to WorldBossManager, but through OnEnd rather than an
            // OnRecv method.
            AddMessageHandler("DUNGN:MULTI_ACTIVITY_END", ImpulseMultiActivityEnd);
        }

        public void ImpulseWBDamage(ref ZenraLix.BitMemStream impulse)
        {
            WorldBossManager wbMgr = Singleton<WorldBossManager>.GetInstance();
            wbMgr.OnRecvDamage(ref impulse);
        }

        public void ImpulseWBResult(ref ZenraLix.BitMemStream impulse)
        {
            WorldBossManager wbMgr = Singleton<WorldBossManager>.GetInstance();
            wbMgr.OnRecvResult(ref impulse);
        }

        public void ImpulseWBStart(ref ZenraLix.BitMemStream impulse)
        {
            WorldBossManager wbMgr = Singleton<WorldBossManager>.GetInstance();
            wbMgr.OnRecvStart(ref impulse);
        }
        public void ImpulseMultiActivityEnd(ref ZenraLix.BitMemStream impulse)
        {
            WorldBossManager wbMgr = Singleton<WorldBossManager>.GetInstance();
            wbMgr.OnEnd(ref impulse);
        }
    }

}
