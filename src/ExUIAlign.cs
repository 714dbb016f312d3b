//富文本行的对齐方式，<A=n>中的n
public enum ExUIAlign
{
	/// <summary>
	/// Values count from zero, so the &lt;A=0&gt; used in tooltip lines is AtLeft.
	/// </summary>
	ExUIAlign_AtLeft,
	ExUIAlign_AtCenter,
	ExUIAlign_AtRight,
	ExUIAlign_AtDefault,
}
