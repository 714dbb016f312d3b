/*
 * Shows a random loading tip and copies loadingAsset's progress onto the bar every frame. OnShow
 * and OnClose both clear loadingAsset, so each showing starts from a fresh state.
 */
using T3TipsManager;

/*
 * 切换场景时的加载窗口（PLS_LoadScene）：一条小提示，进度条显示要等的界面资源的进度。
 */
public class UILoadSceneEx : GameUIPanelBase
{
	public UILoadingAsset loadingAsset = new UILoadingAsset();

	private ExUIRichLabel mTipLabel;
	private ExUIProgressBar mProgress;

	void Awake()
	{
		mTipLabel = ObjectCommon.GetChildRichLabel(FindWindow(), "rl1");
		mProgress = ObjectCommon.GetChildComponent<ExUIProgressBar>(FindWindow(), "pb1");
	}

	void Update()
	{
		// After OnRemove the bar is null, so nothing is copied.
		if (mProgress != null) mProgress.sliderValue = loadingAsset.progress;
	}

	public override void OnShow(object showParam = null)
	{
		loadingAsset.Clear();
		// Empty when no tips are loaded.
		if (mTipLabel != null) mTipLabel.text = TipsManager.getInstance().GetRandomLoadingTip();
	}

	public override void OnClose()
	{
		loadingAsset.Clear();
	}

	public override void OnRemove()
	{
		mTipLabel = null;
		mProgress = null;
	}
}
