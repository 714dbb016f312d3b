/*
 * Moves a panel toward a target each frame and shifts its clip range the opposite way. The visible
 * area stays in place while the content scrolls.
 */
using UnityEngine;

//滚动面板弹回某位置：移动面板并反向移动裁剪区域，内容在面板里滚动；smooth为false时立即到位
public class SpringExPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringExPanel Begin(GameObject go, Vector3 pos, float strength, bool smooth = true)
	{
		SpringExPanel sp = go.GetComponent<SpringExPanel>();
		if (sp == null) sp = go.AddComponent<SpringExPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = smooth;
		if (!smooth) sp.Move(pos - go.transform.localPosition);
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		// Each frame covers deltaTime × strength of the remaining gap; at strength 10 and 0.02 s
		// per frame, that is a fifth.
		Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(Time.deltaTime * strength));
		// Within 0.1 units it snaps to the target and stops updating.
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		Move(after - before);
	}

	private void Move(Vector3 delta)
	{
		transform.localPosition += delta;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= delta.x;
			cr.y -= delta.y;
			panel.clipRange = cr;
		}
	}
}
