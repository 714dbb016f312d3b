/*
 * Forwards NGUI press and drag events from a content object to the nearest ExUIDraggablePanel.
 * When none is assigned, the panel is looked up in the parents on Awake. The public On_ methods
 * let other code forward events through the same enabled and null checks.
 */
using UnityEngine;

/*
 * 放在可拖动面板的内容上：把按下和拖动交给所在的ExUIDraggablePanel。
 */
[AddComponentMenu("NGUIEx/UI/DragPanelContents")]
public class ExUIDragPanelContents : MonoBehaviour
{
	public ExUIDraggablePanel draggablePanel;

	void Awake()
	{
		if (draggablePanel == null)
		{
			draggablePanel = NGUITools.FindInParents<ExUIDraggablePanel>(gameObject);
		}
	}

	void OnPress(bool pressed)
	{
		On_Press(gameObject, pressed);
	}

	void OnDrag(Vector2 delta)
	{
		On_Drag(gameObject, delta);
	}

	public void On_Press(GameObject go, bool pressed)
	{
		if (enabled && draggablePanel != null) draggablePanel.Press(pressed);
	}

	public void On_Drag(GameObject go, Vector2 delta)
	{
		if (enabled && draggablePanel != null) draggablePanel.Drag(delta);
	}
}
