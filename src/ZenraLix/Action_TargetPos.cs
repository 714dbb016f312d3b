/*
 * Defines a slot-and-coordinates value type and an action that carries the same data. setValue
 * copies an EntityPos into the action. The action's Pack and Unpack write and read _Slot, XPos and
 * YPos in one fixed order, which both sides must keep.
 */
namespace ZenraLix
{
    public struct EntityPos
    {
        public byte Slot;
        public int XPos;
        public int YPos;

        public void clear()
        {
            // After clear the slot is 255 and the position is (0, 0).
            Slot = 255;
            XPos = 0;
            YPos = 0;
        }

        public void setValue(byte tmpSlot, int tmpXPos, int tmpYPos)
        {
            Slot = tmpSlot;
            XPos = tmpXPos;
            YPos = tmpYPos;
        }
    }

    internal class ActionTargetPos : Action
    {
        public int XPos;
        public int YPos;

        public ActionTargetPos()
            : base((int)EActionType.AT_TARGETPOS)
        { }

        public override uint Size()
        {
            // 72 is two 32-bit coordinates plus 8 for the slot, matching the three fields that
            // Pack and Unpack serialize.
            return 32 + 32 + 8;
        }

        public override void Pack(ref BitMemStream to)
        {
            to.Serial(ref _Slot);
            to.Serial(ref XPos);                     //使用缺省的参数
            to.Serial(ref YPos);                     //使用缺省的参数
        }

        public override void Unpack(ref BitMemStream from)
        {
            from.Serial(ref _Slot);
            from.Serial(ref XPos);                     //使用缺省的参数
            from.Serial(ref YPos);                     //使用缺省的参数
        }


        private static Action Create()
        {
            return new ActionTargetPos();
        }


        public void setValue(ref EntityPos entityPos)
        {
            Slot = entityPos.Slot;
            XPos = entityPos.XPos;
            YPos = entityPos.YPos;
        }
    }
}
