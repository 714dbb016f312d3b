//状态提示的种类
public enum StateTipType
{
	/// <summary>
	/// The members take the values 0 to 6 in declaration order, so inserting or reordering members
	/// changes the stored values.
	/// </summary>
	MultiActivity,
	MultiPveActivity,
	GroupBoss,
	BattlefieldActivity,
	FestivalActivity,
	ExtraExp,
	Mail,
}
