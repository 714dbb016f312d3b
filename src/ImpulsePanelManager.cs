//界面间的通知（GEUIAction）："窗口名:消息"交给该窗口的OnImpulsePanelMsg
public class ImpulsePanelManager
{
	public void ImpulsePanelAction(string widgetName)
	{
		if (string.IsNullOrEmpty(widgetName))
		{
			return;
		}
		// Splits at the first colon only, so "bag:open:1" targets bag with "open:1", and a name
		// with no colon sends an empty message.
		string[] parts = widgetName.Split(new char[] { ':' }, 2);
		GameUIPanelBase panel = GameUIManager.instance.GetWindow(parts[0]);
		// Unknown windows are ignored.
		if (panel != null)
		{
			panel.OnImpulsePanelMsg(parts.Length > 1 ? parts[1] : string.Empty);
		}
	}
}
