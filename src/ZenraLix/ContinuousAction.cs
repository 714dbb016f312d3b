/*
 * Base for actions whose IsContinuous is true; GetValue returns 0 unless overridden.
 */
using System;

namespace ZenraLix
{
public class ContinuousAction : Action
{
    public ContinuousAction(byte typeCode)
      : base(typeCode)
  {
  }

    public override bool IsContinuous()
    {
        return true;
    }

    public virtual long GetValue()
    {
        return 0;
    }
}
}
