//GM回复的状态，存在PlayerPrefs的T3.GMReply里
public enum TGMReplyState
{
	Read = 0,
	/// <summary>
	/// Value 1 is skipped, so the defined states are 0 and 2.
	/// </summary>
	HaveReply = 2,
}
