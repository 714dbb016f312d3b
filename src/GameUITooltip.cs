/*
 * Shows a one-label tooltip window whose text lives in a static field. The static methods set
 * mTipText and open or close the window by name, and OnShow copies the text into the label.
 */
using Common;
using UnityEngine;

/*
 * 简单文字提示窗（PTo_Tooltips）：静态方法设置要显示的文字并打开或关闭窗口。
 */
public class GameUITooltip : GameUIPanelBase
{
	public const string WindowName = "PTo_Tooltips";

	private static string mTipText = string.Empty;
	private ExUIRichLabel mLabel;

	public static void ShowELabelTooltip(string text)
	{
		// This is set before ShowWindow because OnShow reads mTipText.
		mTipText = text;
		GameUIManager.instance.ShowWindow(WindowName, true);
	}

	public static void ShowTextSimple(string text, bool show)
	{
		if (show) ShowELabelTooltip(text);
		else HideUITooltip();
	}

	//标题按品质着色，放在文字上面
	public static void ShowTextEx(string text, string title, TItemClass itemClass)
	{
		// An empty or null title skips this step and shows the text alone.
		if (!string.IsNullOrEmpty(title))
		{
			ClientCommon.DrawStrWithColor(ref title, itemClass);
			text = title + "\n" + text;
		}
		ShowELabelTooltip(text);
	}

	public static void HideUITooltip()
	{
		mTipText = string.Empty;
		GameUIManager.instance.ShowWindow(WindowName, false);
	}

	void Awake()
	{
		mLabel = ObjectCommon.GetChildRichLabel(FindWindow(), "rl1");
	}

	public override void OnShow(object showParam = null)
	{
		if (mLabel != null) mLabel.text = mTipText;
	}

	public override void OnClose()
	{
		if (mLabel != null) mLabel.text = string.Empty;
	}

	public override void OnRemove()
	{
		mLabel = null;
	}
}
