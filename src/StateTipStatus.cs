//状态提示的状态
public enum StateTipStatus
{
	/// <summary>
	/// Unknown is the first member, so it is the value 0 and the default of any StateTipStatus
	/// field.
	/// </summary>
	Unknown,
	Open,
	Matching,
}
