/*
 * An action that reads one string on Unpack and returns it from GetValue. IsContinuous always
 * reports true.
 */
using System;

namespace ZenraLix
{
    public class ActionString : Action
    {
	    private string mValue;

	    public ActionString()
            : base((int)EActionType.AT_STRING)
	    { }

	    public override bool IsContinuous()
	    {
		    return true;
	    }

	    public override void Unpack(ref BitMemStream from)
	    {
		    from.Serial(ref mValue);
	    }

	    public string GetValue()
	    {
		    return mValue;
	    }
    }
}
