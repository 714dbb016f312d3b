/// <summary>
/// Plain record of one guide step's string fields, with mForce defaulting to true.
/// </summary>
internal class GuideEventTemplate
{
	public string mId = string.Empty;

	public string mActionObj = string.Empty;

	public string mTargetObj = string.Empty;

	public string mContent = string.Empty;

	public bool mForce = true;

	public string mLinkEvent = string.Empty;
}
