/*
 * Scrolls content by moving this transform while shifting the UIPanel clip range the opposite way,
 * so the visible window stays put on screen. Drag scales the delta per axis, and releasing snaps
 * the content back inside the clip area through ExNGUIMath.ConstrainRect. The positioning methods
 * compute a target clip centre from the content bounds. mOriginePos records the last placement
 * made in code, so IsOriginePos can tell whether the user has dragged since.
 */
using UnityEngine;

/*
 * 可拖动面板：移动自身（内容随之移动），裁剪区域反向移动，所见区域不动；松开后内容回到裁剪区域内。
 */
[AddComponentMenu("NGUIEx/UI/DraggablePanel")]
public class ExUIDraggablePanel : MonoBehaviour
{
	//可拖动的方向
	public Vector3 scale = new Vector3(0f, 1f, 0f);
	public bool restrictWithinPanel = true;
	//ResetPosition的位置：0,0为左上，1,1为右下
	public Vector2 relativePositionOnReset = Vector2.zero;

	private UIPanel mPanel;
	private Vector3 mOriginePos;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform); }
	}

	void Awake()
	{
		mOriginePos = transform.localPosition;
	}

	//是否还在上次定位后的位置（没被拖动过）
	public bool IsOriginePos()
	{
		return transform.localPosition == mOriginePos;
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			// The clip centre moves by the negated offset. For example, moving the content up 10
			// lowers clip y by 10, so the same screen area stays clipped.
			Vector4 cr = panel.clipRange;
			cr.x -= relative.x;
			cr.y -= relative.y;
			panel.clipRange = cr;
		}
	}

	public void Press(bool pressed)
	{
		if (!pressed && restrictWithinPanel)
		{
			RestrictWithinBounds();
		}
	}

	public void Drag(Vector2 delta)
	{
		MoveRelative(new Vector3(delta.x * scale.x, delta.y * scale.y, 0f));
	}

	public void RestrictWithinBounds()
	{
		if (panel == null) return;
		Vector4 cr = panel.clipRange;
		Bounds b = bounds;
		Vector2 offset = ExNGUIMath.ConstrainRect(b.min, b.max, new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f), new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f));
		// The correction is masked by scale, so an axis that cannot be dragged is never corrected
		// either.
		MoveRelative(new Vector3(offset.x * scale.x, offset.y * scale.y, 0f));
	}

	public void ResetPosition()
	{
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, scale.x != 0f);
	}

	public void MoveToTop()
	{
		SetDragAmount(0f, 0f, false);
	}

	public void MoveToBottom()
	{
		SetDragAmount(0f, 1f, false);
	}

	//第index行（行高取面板下列表的Size）移到顶端，不超出内容
	public void MoveToIndex(int index)
	{
		ExUIListViewTest list = GetComponentInChildren<ExUIListViewTest>();
		if (panel == null || list == null) return;
		// First aligns the top of the content bounds with the top of the clip area, then moves the
		// content up by index row heights so that row reaches the top. RestrictWithinBounds then
		// pulls it back if this scrolled past the end.
		MoveRelative(new Vector3(0f, panel.clipRange.y + panel.clipRange.w * 0.5f - bounds.max.y + index * list.Size, 0f));
		RestrictWithinBounds();
		mOriginePos = transform.localPosition;
	}

	//x、y为0到1，裁剪区域在内容中的相对位置；内容比区域小时停在左上
	private void SetDragAmount(float x, float y, bool moveX)
	{
		if (panel == null) return;
		Vector4 cr = panel.clipRange;
		Bounds b = bounds;
		float hw = cr.z * 0.5f, hh = cr.w * 0.5f;
		// Right and bottom are clamped so that, when the content is smaller than the clip area,
		// they equal left and top. For example, with clip height 100 and bounds y from -300 to 0,
		// top is -50 and bottom is -250, so y=1 centres the clip at -250.
		float left = b.min.x + hw, right = Mathf.Max(left, b.max.x - hw);
		float top = b.max.y - hh, bottom = Mathf.Min(top, b.min.y + hh);
		float cx = moveX ? Mathf.Lerp(left, right, x) : cr.x;
		float cy = Mathf.Lerp(top, bottom, y);
		// Moving by the old centre minus the target leaves the clip centre exactly at cx, cy,
		// because MoveRelative subtracts the same offset from it.
		MoveRelative(new Vector3(cr.x - cx, cr.y - cy, 0f));
		mOriginePos = transform.localPosition;
	}
}
