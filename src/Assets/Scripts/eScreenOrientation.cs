// The screen's orientation as GameUtils.GetScreenOrientation and 01-09 give it.
public enum eScreenOrientation
{
	/// <summary>
	/// Explicit values keep 0 and 1 stable even if members are reordered.
	/// </summary>
	PORTRAIT = 0,
	LANDSCAPE = 1,
}
