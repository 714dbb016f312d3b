/*
 * Lays out child transforms in fixed-size cells. Horizontal fills rows and Vertical fills columns,
 * and the grid grows downward in negative y while each child keeps its z. The layout runs once on
 * Start and again on the first Update after repositionNow is set.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * 网格：把子物体按格子排列，每行（或每列）maxPerLine个；sorted时按名字排序。
 */
[AddComponentMenu("NGUIEx/UI/Grid")]
public class ExUIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
	public bool sorted = false;
	public bool hideInactive = true;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
			{
				list.Add(t);
			}
		}
		if (sorted)
		{
			list.Sort(delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
		}
		int x = 0, y = 0;
		for (int i = 0; i < list.Count; i++)
		{
			Transform t = list[i];
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			// With maxPerLine 0 the line never wraps. With maxPerLine 3 and Horizontal, the fourth
			// child lands at (0, -cellHeight).
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
