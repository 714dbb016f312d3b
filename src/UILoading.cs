/*
 * Shows the connecting or loading wait window, with a text looked up by the name of the static
 * S_LoadingWord, which callers set before the window opens.
 */
using Common;
using T3StringManager;

/*
 * 连接、加载中的等待窗口（PLd_Loading），显示打开前设置的S_LoadingWord。
 */
public class UILoading : GameUIPanelBase
{
	public static LoadingWord S_LoadingWord = LoadingWord.Loading;

	private ExUIRichLabel mWordLabel;

	void Awake()
	{
		mWordLabel = ObjectCommon.GetChildRichLabel(FindWindow(), "rl1");
	}

	public override void OnShow(object showParam = null)
	{
		if (mWordLabel != null)
		{
			// The enum value's name is the string key, so every LoadingWord value needs a static
			// string of the same name.
			mWordLabel.text = StringManagerParser.instance().GetStaticStringVal(S_LoadingWord.ToString());
		}
	}

	public override void OnClose()
	{
	}

	public override void OnRemove()
	{
		mWordLabel = null;
	}
}
