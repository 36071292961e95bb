/*
 * Pivot to corner: width 200, height 100, pivot (0.5, 0.5), point (10, -20) becomes (110, 30), the
 * same frame as RandomPositionInsideRectTransform.
 */
using UnityEngine;

public class VectorUtilities
{
	public static Vector2 OffsetByPivot(RectTransform rt, Vector2 pos)
	{
		var xVal = rt.rect.width * rt.pivot.x;
		var yVal = rt.rect.height * rt.pivot.y;
		return new Vector2(pos.x + xVal, pos.y + yVal);
	}

	public static Vector2 RandomPositionInsideRectTransform(RectTransform r)
	{
		return new Vector2(Random.Range(0, r.rect.width), Random.Range(0, r.rect.height));
	}
}
