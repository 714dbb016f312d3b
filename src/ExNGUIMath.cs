/*
 * Geometry helpers for keeping scrolled content inside a view. ConstrainRect gives the offset that
 * pulls a rectangle back into an area, and ConstrainHeight keeps only its vertical part. The
 * bounds helper measures the child box colliders in the root's local space.
 */
using UnityEngine;

public static class ExNGUIMath
{
	//内容[minRect,maxRect]要留在区域[minArea,maxArea]内需移动的量；内容比区域大时，区域不能露出内容之外
	public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		Vector2 offset = Vector2.zero;
		float diffX = (maxRect.x - minRect.x) - (maxArea.x - minArea.x);
		float diffY = (maxRect.y - minRect.y) - (maxArea.y - minArea.y);
		// When the content is wider than the area, the area grows by the excess on both sides. For
		// example, content 0 to 300 in area 0 to 200 widens the area to -100 to 300, so the offset
		// is zero; content at 150 to 450 gets -150.
		if (diffX > 0f) { minArea.x -= diffX; maxArea.x += diffX; }
		if (diffY > 0f) { minArea.y -= diffY; maxArea.y += diffY; }
		if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
		if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
		if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
		if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
		return offset;
	}

	//只算竖直方向
	public static Vector2 ConstrainHeight(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		Vector2 offset = ConstrainRect(minRect, maxRect, minArea, maxArea);
		offset.x = 0f;
		return offset;
	}

	//root下所有BoxCollider在root本地坐标中的包围盒，没有时大小为0
	public static Bounds NewCalculateRelativeBoxColliderBounds(Transform root)
	{
		BoxCollider[] boxes = root.GetComponentsInChildren<BoxCollider>();
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		for (int i = 0; i < boxes.Length; i++)
		{
			Transform t = boxes[i].transform;
			Vector3 min = root.InverseTransformPoint(t.TransformPoint(boxes[i].center - boxes[i].size * 0.5f));
			Vector3 max = root.InverseTransformPoint(t.TransformPoint(boxes[i].center + boxes[i].size * 0.5f));
			// The first box replaces the starting bounds, so the zero-size box at the origin is
			// not included.
			if (i == 0) b = new Bounds(min, Vector3.zero);
			b.Encapsulate(min);
			b.Encapsulate(max);
		}
		return b;
	}
}
