/*
 * Drives a button's sprite from hover, press and the disabled flag, and turns each press into
 * either a click or one drag spring callback. OnPress zeroes the drag total and the sprung flag.
 * OnDrag adds up movement on the chosen axis until it reaches dragSpring. OnClick is skipped once
 * a spring has fired during that press.
 */
using UnityEngine;

/*
 * 按钮：点击时调用OnButtonClick，按状态切换图片；设置了方向时，按下后拖动超过dragSpring调用OnDragSpringTop或OnDragSpringBottom。
 */
[AddComponentMenu("NGUIEx/UI/Button")]
public class ExUIButton : ExUIWidget
{
	public enum Direction
	{
		None,
		Horizontal,
		Vertical,
	}

	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disableSprite;
	public ExUIRichLabel label;
	public Direction direction = Direction.None;
	//拖动多远触发（向上、向右为Top）
	public float dragSpring = 40f;

	public TmUiEvent OnButtonClick;
	public TmUiEvent OnDragSpringTop;
	public TmUiEvent OnDragSpringBottom;

	[SerializeField] private int mDepth;
	private bool isDisable = false;
	private Vector2 mDragDelta;
	private bool mSprung = false;

	void Awake()
	{
		if (target == null) target = GetComponentInChildren<UISprite>();
		if (label == null) label = GetComponentInChildren<ExUIRichLabel>();
		// An empty normalSprite takes the sprite shown at start, so leaving the disabled state or
		// a hover restores that image.
		if (target != null && string.IsNullOrEmpty(normalSprite)) normalSprite = target.spriteName;
	}

	protected override void OnExWidgetDestroy()
	{
		OnButtonClick = null;
		OnDragSpringTop = null;
		OnDragSpringBottom = null;
	}

	public string text
	{
		get { return label != null ? label.text : string.Empty; }
		set { if (label != null) label.text = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set
		{
			mDepth = value;
			if (target != null) target.depth = value;
		}
	}

	public bool disable
	{
		get { return isDisable; }
		set
		{
			// Setting the same value again does nothing, so the sprite and the label change only
			// on a real change.
			if (value == isDisable) return;
			isDisable = value;
			SetSprite(isDisable ? disableSprite : normalSprite);
			if (label != null) label.Disable = isDisable;
			if (isDisable) CancelEmphasize();
		}
	}

	private void SetSprite(string spriteName)
	{
		// An empty name keeps the current sprite, so unset hover or pressed names leave the image
		// as it is.
		if (target != null && !string.IsNullOrEmpty(spriteName))
		{
			target.spriteName = spriteName;
		}
	}

	void OnHover(bool isOver)
	{
		if (!isDisable) SetSprite(isOver ? hoverSprite : normalSprite);
	}

	void OnPress(bool isPressed)
	{
		if (isDisable) return;
		SetSprite(isPressed ? pressedSprite : normalSprite);
		if (isPressed)
		{
			mDragDelta = Vector2.zero;
			mSprung = false;
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (isDisable || mSprung || direction == Direction.None) return;
		mDragDelta += delta;
		float d = direction == Direction.Vertical ? mDragDelta.y : mDragDelta.x;
		// For example, with dragSpring 40 on a vertical button, a total of 45 picks
		// OnDragSpringTop and -45 picks OnDragSpringBottom. The sprung flag is set even when that
		// callback is null, so the press then gives no click.
		TmUiEvent spring = d >= dragSpring ? OnDragSpringTop : d <= -dragSpring ? OnDragSpringBottom : null;
		if (Mathf.Abs(d) >= dragSpring)
		{
			mSprung = true;
			if (spring != null) spring();
		}
	}

	void OnClick()
	{
		// 拖动已触发时不再算点击
		if (isDisable || mSprung) return;
		if (OnButtonClick != null) OnButtonClick();
	}
}
