/*
 * Resizes a texture by sampling the source at the centres of the new pixels.
 */
using UnityEngine;

public class TextureScale
{
	/// <summary>
	/// Resizes the texture in place, each new pixel blended from the four old pixels around it.
	/// </summary>
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		Color[] source = tex.GetPixels();
		int width = tex.width;
		int height = tex.height;
		Color[] result = new Color[newWidth * newHeight];

		for (int y = 0; y < newHeight; y++)
		{
			// Maps the new pixel centre back to source rows. With height 4 and newHeight 2, y 0
			// gives v 0.5, a half-and-half blend of rows 0 and 1.
			float v = Mathf.Clamp((y + 0.5f) * height / newHeight - 0.5f, 0, height - 1);
			int y0 = (int)v;
			// At the top edge y1 equals y0, so the blend repeats the last row.
			int y1 = Mathf.Min(y0 + 1, height - 1);

			for (int x = 0; x < newWidth; x++)
			{
				float u = Mathf.Clamp((x + 0.5f) * width / newWidth - 0.5f, 0, width - 1);
				int x0 = (int)u;
				int x1 = Mathf.Min(x0 + 1, width - 1);

				Color bottom = Color.Lerp(source[y0 * width + x0], source[y0 * width + x1], u - x0);
				Color top = Color.Lerp(source[y1 * width + x0], source[y1 * width + x1], u - x0);
				result[y * newWidth + x] = Color.Lerp(bottom, top, v - y0);
			}
		}

		// Reinitialize drops the old pixels, so the source must be read first, as it is above.
		tex.Reinitialize(newWidth, newHeight);
		tex.SetPixels(result);
		tex.Apply();
	}
}
