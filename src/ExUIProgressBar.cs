using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUIEx/UI/ProgressBar")]
public class ExUIProgressBar : ExUIWidget
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

    public Transform foreground;
    public Transform background;
    public Transform effectTran;
	public Direction direction = Direction.Horizontal;
	public bool  mIsCliping=false;
	public UnityEngine.Vector2 fullSize = Vector2.zero;
    [HideInInspector]
    [SerializeField]
	// 更新进度条进度
	private float rawValue = 1f;
    private UIRoot mRoot = null;
    private UIWidget    mFGWidget=null;
	// 进度条进度修改动态效果
	//动态效果进度值显示
    private float mStepValue = 1f;
    private float mWantValue = 1f;
    private float mDeltaStep = 0.01f;
    public UILabel topLabel = null; // 顶端显示
    public UILabel rightLabel = null; // 右边文本
    public UILabel centerLabel = null; // 中间文本
    private bool mInitDone = false;

    private bool mPlayEffect = false;
    public bool PlayEffect
    {
        set { mPlayEffect = value; }
        get { return mPlayEffect; }
    }
	// 进度条进度属性
	public float sliderValue
	{
		get
        {
            // Returns the current animated value, not the target just assigned.
            return mStepValue;
		}
		set
        {
            mWantValue = value;                                     // 目标值
            // One hundredth of the distance per frame, so a full animation takes 100 Updates. From
            // 0 to 0.5 the step is 0.005.
            mDeltaStep = (mWantValue-mStepValue) / 100;             // 步数
            if (!mPlayEffect) 
                Set (mWantValue, false);   
		}
	}
	protected override void OnExWidgetDestroy ()
	{
		foreground = null;
		background = null;
		effectTran = null;
		mFGWidget = null;
		topLabel = null;
		rightLabel = null;
		centerLabel = null;
	}

    /// <summary>
    /// 只在自己觉得好玩的时候
    /// </summary>
    private void Update()
    {
        if (!mPlayEffect)                                   // 不播放动态效果
            return;
        if (mStepValue == mWantValue)                       // 到目标值，就不继续了
            return;
        float tempValue = mStepValue;
        tempValue += mDeltaStep;
        if (mDeltaStep > 0 ? tempValue > mWantValue : tempValue < mWantValue)
            tempValue = mWantValue;
        if (mStepValue != tempValue)
        {
            Set(tempValue, false);   
        }
    }

	/// <summary>
	/// Initialize the cached values on start.
	/// </summary>
	private void Init()
	{
		mInitDone = true;
        if (foreground == null)
        {
            return;
        }

        mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
        mFGWidget = foreground.GetComponent<UIWidget>();               // 加载组件
		// A zero fullSize is taken from the foreground widget size, or its scale without a widget. An assigned fullSize is kept.
		if (fullSize == Vector2.zero) 
		{
			fullSize = mFGWidget != null ? new Vector2(mFGWidget.width, mFGWidget.height) : (Vector2) foreground.localScale;
		}
        else 
		{
			Debug.LogWarning("UIProgressBar expected to find a foreground object or a box collider to work with", this);
		}
	}

    private void Awake()
    {
        // Starting at 0 makes Start draw an empty bar, so with PlayEffect on the bar rises from 0.
        mStepValue = 0;         // 解决，Start中，不是马上设置进度，而是动态的， 效果。
    }
	private void Start()
	{     
        Init();
        Set(mStepValue, true);
	}

	/// <summary>
	/// Update the visible state of the progress bar.
	/// </summary>

	void Set (float input, bool force)
	{
		// Initialize the values first
		if (!mInitDone) Init();

        // Stored before clamping, so sliderValue can report values outside 0..1.
        mStepValue = input;
        float raw = input;
		// Clamp the input
        if (raw < 0.001f)
			raw = 0.0f;
        else if (raw > 1.0f)
            raw = 1.0f;

		
        {
            if (mFGWidget != null)
            {
                if ( direction == Direction.Horizontal )
                {
                    // Width is truncated to int. fullSize.x 200 at 0.5 gives 100.
                    mFGWidget.SetDimensions((int)(fullSize.x * raw), (int)fullSize.y);
                    //特效
                    if (null != effectTran)
                    {
                        // Puts the effect at the end of the fill in world space, scaled by the
                        // UIRoot scale. This needs a UIRoot above the bar.
                        effectTran.transform.position = mFGWidget.gameObject.transform.position + new Vector3(fullSize.x * raw * mRoot.transform.localScale.x, 0, 0);
                    }
                }
                else
                {
                    mFGWidget.SetDimensions((int)fullSize.x, (int)(fullSize.y * raw));
                }
                
            }
        }
	}

	/// <summary>
	/// Set the value of the progress bar instantly, without tweening it.
	/// </summary>
    public void ForceUpdate()        // 在外部调用
    {
        // Uses the target set through sliderValue.
        Set(mWantValue, true);
    }
}
