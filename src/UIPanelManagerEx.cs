/// <summary>
/// The shop panels that a shop change is reported to.
/// </summary>
public class UIPanelManagerEx
{
    public enum Panel
    {
        SuperTrade,
        Mystery,
    }
}
