/*
 * Keeps a value between 0 and 1 and shows it as the foreground's width and the thumb's x.
 * Horizontal drags change the value by delta over width, and releasing fires the finished
 * callback.
 */
using UnityEngine;

/*
 * 可拖动的进度条：横向拖动改变value（0到1），前景宽度为width*value；拖动时调用onDragSlider，松开时调用onDragFinished。
 */
[AddComponentMenu("NGUIEx/UI/SlicedProgress")]
public class ExUISlicedProgress : ExUIWidget
{
	public delegate void FloatDelegate(float value);
	public delegate void VoidDelegate();

	public UIWidget foreground;
	public Transform thumb;
	public FloatDelegate onDragSlider;
	public VoidDelegate onDragFinished;

	[SerializeField] private float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			mValue = Mathf.Clamp01(value);
			if (foreground != null) foreground.width = Mathf.RoundToInt(width * mValue);
			if (thumb != null) thumb.localPosition = new Vector3(width * mValue, thumb.localPosition.y, thumb.localPosition.z);
		}
	}

	void Awake()
	{
		if (width == 0 && foreground != null) width = foreground.width;
	}

	void OnDrag(Vector2 delta)
	{
		if (width <= 0) return;
		// For example, with width 200 a 50-pixel drag adds 0.25. The callback receives the value
		// after it was clamped to 0..1.
		value = mValue + delta.x / width;
		if (onDragSlider != null) onDragSlider(mValue);
	}

	void OnPress(bool pressed)
	{
		if (!pressed && onDragFinished != null) onDragFinished();
	}
}
