// The StringTable key of a text from the settings files: the md5 of the text (the table's first column holds it).
public static class StringCodeTool
{
	public static string GetStringCode(string text)
	{
		if (string.IsNullOrEmpty(text))
			return string.Empty;
		return MD5Tool.GetMD5(text);
	}
}
