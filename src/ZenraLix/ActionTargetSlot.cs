/*
 * An action holding a slot and a target type. Pack and Unpack serialize _Slot and then TargetType
 * with width 2, in the same order. Size reports 8 + 2 to match those two fields.
 */
namespace ZenraLix
{
    internal class ActionTargetSlot : Action
    {
        public uint TargetType;

        public ActionTargetSlot()
            : base((int)EActionType.AT_TARGETSLOT)
        { }

        public override void Unpack(ref BitMemStream from)
        {
            from.Serial(ref _Slot);
            from.Serial(ref this.TargetType, 2);
        }

        public override uint Size()
        {
            return 8 + 2;
        }

        private static Action Create()
        {
            return new ActionTargetSlot();
        }

        public override void Pack(ref BitMemStream to)
        {
            to.Serial(ref _Slot);
            to.Serial(ref this.TargetType, 2);
        }
    }
}
