/// <summary>
/// The favourable activities page of the pay award window; it shows the chosen activity
/// (ClientEventExManager.OthersActivityId) as the cumulative charge page does.
/// </summary>
internal class OthersActivityPanel : ChargeSumPanel
{
}
