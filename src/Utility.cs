using UnityEngine;

/// <summary>
/// Colour helpers. Hue is in degrees from 0 to 360; saturation and value run from 0 to 1.
/// </summary>
public static class Utility {

	public static void ColorToHSV (Color color, out float H, out float S, out float V) {
		float max = Mathf.Max (color.r, Mathf.Max (color.g, color.b));
		float min = Mathf.Min (color.r, Mathf.Min (color.g, color.b));
		float delta = max - min;
		V = max;
		S = max > 0 ? delta / max : 0f;
		// Greys have no hue and report 0.
		H = 0f;
		if (delta > 0) {
			if (max == color.r)
				H = 60f * ((color.g - color.b) / delta);
			else if (max == color.g)
				H = 60f * ((color.b - color.r) / delta + 2f);
			else
				H = 60f * ((color.r - color.g) / delta + 4f);
			if (H < 0)
				H += 360f;
		}
	}

	public static Color ColorFromHSV (float H, float S, float V, float alpha) {
		// Any hue wraps into 0..360, e.g. 370 becomes 10 and -30 becomes 330.
		H = H % 360f;
		if (H < 0)
			H += 360f;
		float c = V * S;
		float h = H / 60f;
		float x = c * (1f - Mathf.Abs (h % 2f - 1f));
		float m = V - c;
		float r = 0, g = 0, b = 0;
		if (h < 1) { r = c; g = x; }
		else if (h < 2) { r = x; g = c; }
		else if (h < 3) { g = c; b = x; }
		else if (h < 4) { g = x; b = c; }
		else if (h < 5) { r = x; b = c; }
		else { r = c; b = x; }
		return new Color (r + m, g + m, b + m, alpha);
	}
}
