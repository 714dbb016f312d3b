/*
 * Shows a confirm window built from a title and content. When a button is pressed, the string
 * callback for that button is turned into a scene object and a message sent to it.
 */
using UnityEngine;

/*
 * 系统提示框，用确认窗口（PAF_Affirm）显示。按钮的回调写成"物体名:方法名:参数"，点击时向该物体SendMessage(方法名, 参数)。
 * ShowCancel只有一个操作，两个按钮都执行它；ShowCancelAndOther的确认按钮执行other，取消按钮执行cancel。
 */
public static class SystemMessageBox
{
	public static void ShowCancel(string title, string content, string cancel, string cancelDele = null)
	{
		ShowCancelAndOther(title, content, cancel, null, cancelDele, cancelDele);
	}

	public static void ShowCancelAndOther(string title, string content, string cancel, string other, string cancelDele, string otherDele)
	{
		// With no title the content stands alone; otherwise the title sits on its own line above
		// the content.
		string text = string.IsNullOrEmpty(title) ? content : title + "\n" + content;
		FenteDex.Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(text, delegate { Call(otherDele); }, delegate { Call(cancelDele); });
	}

	private static void Call(string dele)
	{
		if (string.IsNullOrEmpty(dele))
		{
			return;
		}
		// The string is split into at most three parts, so the parameter may itself hold ':'. For
		// example "Panel:OnClose:a:b" sends OnClose with "a:b".
		string[] parts = dele.Split(new char[] { ':' }, 3);
		GameObject go = GameObject.Find(parts[0]);
		// If no object has that name, or there is no method part, nothing is sent and nothing is
		// reported.
		if (go != null && parts.Length > 1)
		{
			go.SendMessage(parts[1], parts.Length > 2 ? parts[2] : string.Empty, SendMessageOptions.DontRequireReceiver);
		}
	}
}
