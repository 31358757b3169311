// Stand-in for NGUI's text settings and measure (NGUIText): the scripts set the font settings, Update fixes them,
// CalculatePrintedSize measures a text as laid out in one line per line break: a letter is half the font size
// wide (a CJK letter the full size), a line the font size high.
using UnityEngine;

public static partial class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
	public enum SymbolStyle { None, Normal, Colored }

	public static UIFont bitmapFont;
	public static Font dynamicFont;
	public static int fontSize = 16;
	public static float fontScale = 1f;
	public static float pixelDensity = 1f;
	public static FontStyle fontStyle = FontStyle.Normal;
	public static Alignment alignment = Alignment.Left;
	public static int maxLines;
	public static int rectWidth = 1000000, rectHeight = 1000000;
	public static int regionWidth = 1000000, regionHeight = 1000000;
	public static bool gradient, premultiply;
	public static SymbolStyle symbolStyle;
	public static float spacingX, spacingY;
	static float s_finalSize = 16f;

	public static void Update() { s_finalSize = fontSize * fontScale * pixelDensity; }

	public static Vector2 CalculatePrintedSize(string text) {
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		string[] lines = text.Split('\n');
		float width = 0f;
		foreach (string line in lines) {
			float w = 0f;
			// NGUI takes glyph widths from the font; here any char from U+2E80 counts full size,
			// others half.
			foreach (char c in line) w += (c >= 0x2E80 ? s_finalSize : s_finalSize * 0.5f) + spacingX;
			width = Mathf.Max(width, Mathf.Min(w, rectWidth));
		}
		return new Vector2(width, lines.Length * (s_finalSize + spacingY) - spacingY);
	}
}
