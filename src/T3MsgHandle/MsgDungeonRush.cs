/*
 * Routes the rush progress messages to the DungeonRushManager singleton and sends the three rush
 * requests. Every request goes through one helper that writes a single optional 32-bit value after
 * the message name. The field layouts are listed in the summary.
 */
using FenteDex;
using ZenraLix;

namespace T3MsgHandle
{
    /// <summary>
    /// 副本扫荡的消息（开始、终止、插队在MsgDungeon）。
    /// 发：RUSH_REQUIRE 副本表id(32)；RUSH_ADD_TASK 增加的次数(32，可为负)；RUSH_CLEAR。
    /// 收：RUSH_SETTING 表id、单次铜钱、体力、时间、预约次数(各32)、是否在扫荡(bool)；RUSH_ORDER_CONFIRM 预约次数；
    /// RUSH_BEGIN 预约次数；RUSH_TASK_START 第几次(16)、耗时秒(32)；RUSH_TASK_FINISH 第几次(16)、铜钱、真气、经验(各32)、
    /// 物品数(8)和每个物品的表id、数量(各32)；RUSH_END；RUSH_STOP 原因码(32，0为手动)。
    /// </summary>
    public class MsgDungeonRush : MsgSuperFather
    {
        public override void RegisterMessageHandler()
        {
            // One manager instance is fetched once, and all seven handlers are bound to it.
            DungeonRushManager mgr = Singleton<DungeonRushManager>.GetInstance();
            AddMessageHandler("DUNGN:RUSH_SETTING", mgr.OnRecvSetting);
            AddMessageHandler("DUNGN:RUSH_ORDER_CONFIRM", mgr.OnRecvOrderConfirm);
            AddMessageHandler("DUNGN:RUSH_BEGIN", mgr.OnRecvBegin);
            AddMessageHandler("DUNGN:RUSH_TASK_START", mgr.OnRecvTaskStart);
            AddMessageHandler("DUNGN:RUSH_TASK_FINISH", mgr.OnRecvTaskFinish);
            AddMessageHandler("DUNGN:RUSH_END", mgr.OnRecvEnd);
            AddMessageHandler("DUNGN:RUSH_STOP", mgr.OnRecvStop);
        }

        private static void Send(string name, uint value, bool withValue)
        {
            BitMemStream msg = MsgClient.Begin(name);
            if (msg == null) return;
            // When withValue is false, only the name is sent and the value argument is ignored.
            if (withValue) msg.Serial(ref value);
            PushToServer(msg);
        }

        public static void SendRequire(uint sheetId) { Send("DUNGN:RUSH_REQUIRE", sheetId, true); }

        /// <summary>
        /// The cast keeps the bits, so -2 goes out as 0xFFFFFFFE and reads back as -2 when treated
        /// as a signed 32-bit value.
        /// </summary>
        public static void SendAddTask(int count) { Send("DUNGN:RUSH_ADD_TASK", (uint)count, true); }

        /// <summary>
        /// The 0 is a placeholder only; with withValue false it is never written.
        /// </summary>
        public static void SendClear() { Send("DUNGN:RUSH_CLEAR", 0, false); }
    }
}
