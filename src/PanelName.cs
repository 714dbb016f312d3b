//窗口名（遮罩配置中的一项）
public class PanelName
{
	/// <summary>
	/// The window name as listed in the mask config.
	/// </summary>
	public string mName;
}
